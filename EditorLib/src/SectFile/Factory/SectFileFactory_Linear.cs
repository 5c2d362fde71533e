/*
 * Single shared factory that pairs a list-of-sections table with key/value sections, passing the
 * parent file and the section name straight to the new section.
 */
using Editor.Conditions;
using Editor.SectFile;
using Editor.SectFile.Section;
using Editor.SectFile.Table;

namespace Editor.SectFile.Factory {
    public class SectFileFactory_Linear : ISectFileFactory {
        public static readonly SectFileFactory_Linear Instance = new SectFileFactory_Linear();

        /// <summary>
        /// Private, so Instance is the only object of this class.
        /// </summary>
        private SectFileFactory_Linear() {
        }

        public ISectionTable CreateSectionTable() {
            return new SectFileTable_SectList();
        }

        public ISection CreateSection(ISectFile Parent, string Name) {
            return new SectFileSection_KeyValueList(Parent, Name);
        }
    }
}
