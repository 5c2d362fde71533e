using System;
using System.Collections;
using Editor.Conditions;

namespace Editor.SectFile {

/// <summary>
/// Summary description for ISectionTable.
/// </summary>
public interface ISectionTable
{
	// add without key
	ISection AddSection( ISection section);
	// add with key
	ISection AddSection( Object Key, ISection section);
	/// <summary>
	/// Looks up by key or by position; sections added without a key are found by index.
	/// </summary>
	ISection GetSection( Object Key );
	ISection GetSection( int index );

	IList GetSections();
	/// <summary>
	/// Matches section names against the condition.
	/// </summary>
	IList GetSectionsByName( IStringCondition condition );
	IList GetSectionsByCondition( ISectionCondition condition );
}

}
