/*
 * Profile table addressed by integer section IDs: sections are added and found by name, keys and
 * values are read per section, optionally filtered by an IProfileCondition, and the table is
 * written to a file.
 */
namespace Editor.Serialize {
/// <summary>
/// Summary description for IProfileTable.
/// </summary>
public interface IProfileTable
{
	// work with sections
	int AddSection( string SectionName );
	int GetSectionID( string SectionName );
	string GetSectionName( int SectionID );
	int SectionCount { get; }
	string[] GetSections();
	int[] GetSections( IProfileCondition condition );

	void AddValue( int SectionID, string KeyName, string Value);
	string GetValue( int SectionID, string KeyName, string defaultValue );
	/// <summary>
	/// Object overload beside the string one; a string default argument selects the string version,
	/// since it is the more specific match.
	/// </summary>
	object GetValue( int SectionID, string KeyName, object defaultValue );
	string[] GetKeys( int SectionID );
	string[] GetKeys(int SectionID, IProfileCondition condition, string[] defaultValue );
	string[] GetValues( int SectionID, string KeyName, string[] defaultValue );
	string[] GetValues( int SectionID, IProfileCondition condition, string[] defaultValue );

	bool Write( string FileName);

	System.Globalization.CultureInfo Culture { get; set; }
}

}
