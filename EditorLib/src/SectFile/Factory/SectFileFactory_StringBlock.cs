/*
 * Single shared factory that pairs a list-of-sections table with sections that keep each raw line
 * as text, passing the parent and the name through.
 */
using Editor.Conditions;
using Editor.SectFile;
using Editor.SectFile.Section;
using Editor.SectFile.Table;

namespace Editor.SectFile.Factory {
    public class SectFileFactory_StringBlock : ISectFileFactory {
        public static readonly SectFileFactory_StringBlock Instance = new SectFileFactory_StringBlock();
		private SectFileFactory_StringBlock() { }
		
        public ISectionTable CreateSectionTable() {
            return new SectFileTable_SectList();
        }

        public ISection CreateSection(ISectFile parent, string name) {
            return new SectFileSection_StringBlock(parent, name);
        }
    }
}
