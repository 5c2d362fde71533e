namespace Editor.Configuration.WW2Project
{
	using Editor.Configuration;

	/// <summary>
	/// The options of the game installation, under the category "WW2Project". Created on first
	/// use, so Root must have its options by then.
	/// </summary>
	public class WW2Options : OptionsData
	{
		#region Data

		private static WW2Options s_instance;

		private WW2Options_Path m_Path;

		#endregion Data

		private WW2Options() : base(null, "WW2Project")
		{
			m_Path = new WW2Options_Path(this, "Path");
		}

		#region Properties

		public static WW2Options Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new WW2Options();
				return s_instance;
			}
		}

		public WW2Options_Path Path
		{
			get { return m_Path; }
		}

		#endregion Properties
	}
}
