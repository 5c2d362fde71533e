/*
 * A section condition that matches when the section's value for one key equals a fixed text,
 * ignoring case unless told otherwise. A missing key reads as the empty string, so an expected
 * value of "" also matches sections that lack the key.
 */
using Editor.Conditions;
using Editor.SectFile;

namespace Editor.SectFile.Conditions {
	public class SectionKeyEquals : ISectionCondition {
        private string m_keyName;
        private string m_keyValue;
		private bool m_bIgnoreCase;

        public SectionKeyEquals(string keyName, string keyValue) : this(keyName, keyValue, true) { }
		public SectionKeyEquals(string keyName, string keyValue, bool bIgnoreCase ) {
			m_keyName = keyName;
			m_keyValue = keyValue;
			m_bIgnoreCase = bIgnoreCase;
		}

        #region ISectionCondition Members
		
		public bool ItemMatchesCondition(ISection section) {
			string value = section.GetValue(m_keyName, string.Empty);
			// string.Compare returns 0 only on equality; with ignoreCase it compares using the
			// current culture.
			return( string.Compare(m_keyValue, value, m_bIgnoreCase)==0 );
        }

        #endregion
    }
}
