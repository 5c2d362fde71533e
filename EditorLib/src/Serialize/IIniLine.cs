namespace Editor.Serialize
{
	/// <summary>
	/// Summary description for IIniLine.
	/// </summary>
	public interface IIniLine
	{
		/// <summary>
		/// One key and value pair, along with the section it is written to.
		/// </summary>
		string SectionName { get; }
		string KeyName { get; }
		string Value { get; }
	}
}
