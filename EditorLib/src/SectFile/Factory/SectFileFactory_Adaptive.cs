/*
 * A section-file factory that creates its table and section objects by reflection from configured
 * Type values. Each setter silently ignores a type that does not implement the required interface
 * and keeps the earlier setting. A later call for the same name or condition replaces the earlier
 * type.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Editor.Conditions;
using Editor.SectFile;
using Editor.SectFile.Section;
using Editor.SectFile.Table;

namespace Editor.SectFile.Factory {
    /// <summary>
    /// Picks the section class per name: an exact name match first, then the first matching
    /// condition, then the default type. The name lookup is case-insensitive.
    /// </summary>
    public class SectFileFactory_Adaptive : ISectFileFactory {
        private Type sectionTableType;
        private Type defaultSectionType;
        /// <summary>
        /// HybridDictionary(true) makes the name keys case-insensitive.
        /// </summary>
        private IDictionary nameToSectionType = new HybridDictionary(true);
        /// <summary>
        /// Iterates in insertion order only while it stays small; above eight entries it becomes a
        /// hashtable, and "first matching condition" then follows hashtable order.
        /// </summary>
        private IDictionary conditionToSectionType = new HybridDictionary();
		
        public SectFileFactory_Adaptive(Type sectionTableType, Type defaultSectionType) {
			SetSectionTableType(sectionTableType);
            this.defaultSectionType = defaultSectionType;
        }
		
		public void SetSectionTableType(Type sectionTableType) {
			// The interface test uses the full type name. If the constructor is given an
			// unsuitable type, sectionTableType stays null and CreateSectionTable throws.
			if (sectionTableType != null && sectionTableType.GetInterface(typeof(ISectionTable).FullName) != null) {
				this.sectionTableType = sectionTableType;
			}
		}

        public void SetSectionType(string sectionName, Type sectionType) {
            if (sectionType != null && sectionType.GetInterface(typeof(ISection).FullName) != null) {
				this.nameToSectionType[sectionName] = sectionType;
			}
        }

        public void SetSectionType(IStringCondition condition, Type sectionType) {
            if (sectionType != null && sectionType.GetInterface(typeof(ISection).FullName) != null) {
				conditionToSectionType[condition] = sectionType;
			}
        }

        public ISectionTable CreateSectionTable() {
			// Uses the type's public parameterless constructor.
			return (ISectionTable)Activator.CreateInstance(sectionTableType);
        }

        public ISection CreateSection(ISectFile Parent, string Key) {
			Type type = null;
			type = (Type)nameToSectionType[Key];
			if (type == null) {
				foreach (DictionaryEntry e in this.conditionToSectionType) {
					IStringCondition c = (IStringCondition)e.Key;
					if (c.ItemMatchesCondition(Key)) {
						type = (Type)e.Value;
						break;
					}
				}

				if (type == null) {
					type = this.defaultSectionType;
				}
			}
            // Built with the parameterless constructor; Parent and Key are used only to choose the
            // type and are not passed on.
            return (ISection)Activator.CreateInstance(type);
        }
    }
}
