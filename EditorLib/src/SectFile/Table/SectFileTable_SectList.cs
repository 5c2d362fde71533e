/*
 * Keeps sections in a plain list in insertion order and finds them by linear search on each
 * section's Name, using a case-insensitive comparer unless another is set.
 */
using System.Collections;

namespace Editor.SectFile.Table
{
	#region class SectFileTable_SectList
	public class SectFileTable_SectList : ISectionTable
	{
        #region ISectFileTable Members

        ArrayList m_sections = new ArrayList( 256 );
		IComparer sectionKeyComparer = CaseInsensitiveComparer.Default;

		public ISection AddSection( ISection section )
		{
            return AddSection( section.Name, section );
		}

		/// <summary>
		/// Only the section is stored, appended even if one with the same name exists; name lookups
		/// later use section.Name and return the first match.
		/// </summary>
		public ISection AddSection( object Key, ISection section )
		{
		    m_sections.Add( section );
			return section;
		}

		public ISection GetSection( object Key )
		{
			ISection result = null;
            foreach( ISection section in m_sections ) {
                if( sectionKeyComparer.Compare( section.Name, Key ) == 0 ) {
                    result = section;
                    break;
                }
		    }
		    return result; // null if no section found with this key
		}

		/// <summary>
		/// An index at or beyond Count yields null instead of throwing.
		/// </summary>
		public ISection GetSection( int index )
		{
			ISection result = null;
			if( index < m_sections.Count )
				result = m_sections[index] as ISection;
		    return result;
        }

		/// <summary>
		/// Returns the live internal list, so changes made through it affect the table.
		/// </summary>
		public IList GetSections()
		{
            return m_sections;
        }

		/// <summary>
		/// A null condition matches every section; the result is a new list.
		/// </summary>
		IList ISectionTable.GetSectionsByName( Editor.Conditions.IStringCondition condition )
        {
            var result = new ArrayList();
            foreach( ISection section in m_sections ) {
                if( condition == null || condition.ItemMatchesCondition( section.Name ) )
                    result.Add( section );
            }
            return result;
        }

		IList ISectionTable.GetSectionsByCondition( ISectionCondition condition )
		{
			ArrayList result = new ArrayList();
			foreach( ISection section in m_sections )
			{
				if( condition == null || condition.ItemMatchesCondition( section ) )
					result.Add( section );
			}
			return result;
		}

		public void SetSectionKeyComparer( IComparer sectionKeyComparer )
		{
            this.sectionKeyComparer = sectionKeyComparer;
		}

        #endregion
	}
	#endregion
}
