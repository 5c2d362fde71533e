/*
 * Holds path settings for the WW2 project options: a relative data directory and a map statics
 * file string option, created under the parent's prefix when the object is built.
 */
namespace Editor.Configuration.WW2Project
{
	using System.ComponentModel;

	using Editor.Configuration;

	public class WW2Options_Path : OptionsData
	{
		#region Data
		
		public readonly string WW2_DATA = @"..\";
		
		private StringOption m_MapStaticsFile;
		
		#endregion Data
		internal WW2Options_Path(OptionsData parent, string prefix) : base(parent, prefix)
		{
			// Registers the string option through the base class, with "actors.static" as its
			// default.
			m_MapStaticsFile = GetStringOption("MapStaticsFile", "actors.static");
		}
		
		#region Properties
		public string MapStaticsFile 
		{
			get { return "actors.static";}
		}
		
		#endregion Properties
	}
}
