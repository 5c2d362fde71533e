namespace Editor.Serialize
{
	/// <summary>
	/// Summary description for IExportCommented.
	/// </summary>
	public interface IExportCommented :IIniLine
	{
		/// <summary>
		/// Text written as a comment next to this line.
		/// </summary>
		string Comment { get; }
	}
}
