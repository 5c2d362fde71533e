namespace Editor.SectFile {
/// <summary>
/// Summary description for ISectFileFactory.
/// </summary>
public interface ISectFileFactory
{
	/// <summary>
	/// Lets callers change the table and section types used by the parser.
	/// </summary>
	ISectionTable CreateSectionTable();
	ISection CreateSection( ISectFile Parent, string Key );
}

}
