namespace Editor.SectFile
{
	/// <summary>
	/// Summary description for ISectFile.
	/// </summary>
	public interface ISectFile
	{
		ISectionTable Data { get; }
		string FileName { get; }
		/// <summary>
		/// Line tests used while parsing, to skip comments and find section headers.
		/// </summary>
		bool IsComment( string line );
		bool IsSection( string line );
	}
}
