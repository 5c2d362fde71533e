/*
 * One named section of a section file, holding key/value items and its owning ISectFile; lines are
 * read in with ParseLine and emitted with Write to a TextWriter.
 */
using System.Collections;
using System.IO;

namespace Editor.SectFile
{
	/// <summary>
	/// Summary description for ISection.
	/// </summary>
	public interface ISection
	{
		string Name { get;}
		ICollection Items { get; }
		ISectFile Parent { get; }
		void AddValue( string KeyName, string Value);
		void RemoveKey( string KeyName );
		string GetValue( string KeyName, string defaultValue );
		string[] GetValues( Editor.Conditions.IStringCondition condition, string[] defaultValue);
		void Write( TextWriter sw );
		void ParseLine( string line );
	}
}
