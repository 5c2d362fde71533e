/*
 * A section that keeps key/value lines in file order. ParseLine splits each raw line at its first
 * whitespace. Lookups and removals compare keys without regard to case, using
 * CaseInsensitiveComparer.Default. Duplicate keys are kept: GetValue returns the first match and
 * RemoveKey removes only the first. Write prints each line as key, tab, value, and skips lines
 * whose value is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Editor.Conditions;
using System.IO;
using Editor.SectFile;

namespace Editor.SectFile.Section {
	public class SectFileSection_KeyValueList : ISection, IGetKeys {
		private ISectFile m_parent;
		private string m_name = string.Empty;
		private List<SingleLine> m_items = new List<SingleLine>();
		
		public SectFileSection_KeyValueList(ISectFile parent, string name) {
			m_name = name;
			m_parent = parent;
		}

        public string Name {
            get {
                return m_name;
            }
        }

        public ICollection Items {
            get {
                // Returns the live list of SingleLine values; SingleLine is a struct, so changing
                // an item taken from it does not change the list.
                return m_items;
            }
        }

        public ISectFile Parent {
            get {
                return m_parent;
            }
        }
		
		public void AddValue(string KeyName, string Value) {
			// Every field of the struct is assigned before it is added, which the compiler
			// requires for a local struct.
			SingleLine c;
            c.Key = KeyName;
            c.Value = Value;
			m_items.Add(c);
		}

        public void RemoveKey(string KeyName) {
            for (int i=0; i<m_items.Count; i++) {
                SingleLine c = m_items[i];
                if(keyNameComparer.Compare(c.Key, KeyName)==0) {
                    // Stops after the first match; later duplicates of the key stay in the list.
                    m_items.RemoveAt(i);
                    break;
                }
            }
		}

        public void RemoveKeyStartWith(string startKeyName) {
            startKeyName = startKeyName.ToLower();
            // Walks backwards so that RemoveAt does not shift items that have not yet been
            // checked.
            for (int i = m_items.Count-1; i >= 0; i--) {
                SingleLine c = m_items[i];
                if(c.Key.ToLower().StartsWith(startKeyName)) {
                    m_items.RemoveAt(i);
                }
            }
        }
		
		public string GetValue(string KeyName, string defaultValue) {
            foreach(SingleLine keyValue in m_items) {
                // The first match in stored order wins, so Sort can change which of several
                // duplicates is returned.
                if(keyNameComparer.Compare(keyValue.Key, KeyName)==0) {
                    return keyValue.Value;
                }
            }
            return defaultValue;
        }

        public string[] GetValues(IStringCondition condition, string[] defaultValue) {
			ArrayList list = new ArrayList();
            foreach(SingleLine idNameValue in m_items) {
                if(condition == null || condition.ItemMatchesCondition(idNameValue.Key)) {
                    list.Add(idNameValue.Value);
                }
            }
			// With no match, the caller's default is returned as given (which may be null), never
			// an empty array.
			if( list.Count <= 0 ) return defaultValue;
			return (string[])list.ToArray(typeof(string));
        }
		
		public void Write(TextWriter writer) {
            foreach (SingleLine d in m_items) {
                // Null and empty values are not written, so an AddValue with "" does not survive a
                // save.
                if (string.IsNullOrEmpty(d.Value)) {
                    continue;
                }

                writer.WriteLine("{0}\t{1}", d.Key, d.Value);
            }
		}

        public void ParseLine(string line) {
            // A line with no whitespace at all, such as "Flag", adds nothing.
            for(int i=0; i<line.Length; i++) {
                if( char.IsWhiteSpace(line, i) ) {
                    bool bValue = false;
                    // The key is everything before the first whitespace. With leading whitespace,
                    // such as " x", the key is "" and the value is "x".
                    string key = line.Substring(0, i);
                    for(;i<line.Length;i++) {
                        if( !char.IsWhiteSpace(line, i) ) {
                            bValue = true;
                            break;
                        }
                    }
                    string val;
                    if( bValue ) {
                        // The value is the rest of the line from the first non-blank character,
                        // keeping inner spaces: "Hooks  a b" gives the value "a b".
                        val = line.Substring(i);
                    } else {
                        // A key followed only by whitespace, such as "Vertical ", stores the key
                        // itself as its value.
                        val = key;
                    }
                    this.AddValue(key, val);
                    break;
                }
            }
        }

        public string[] GetKeys() {
            string[] keys = new string[m_items.Count];
            int i=0;
            foreach(SingleLine d in m_items) {
                // Keys come out in stored order, duplicates included.
                keys[i++] = d.Key;
            }
            return keys;
        }

        public void Sort() {
            // List.Sort is not stable, so entries with equal keys may change their relative order.
            m_items.Sort(new ItemComparer());
        }

        private static IComparer keyNameComparer = CaseInsensitiveComparer.Default;

        private struct ItemComparer : IComparer<SingleLine> {
            public int Compare(SingleLine x, SingleLine y) {
                return keyNameComparer.Compare(x.Key, y.Key);
            }
        }

        public struct SingleLine {
            public string Key;
            public string Value;
        }
	}
}
