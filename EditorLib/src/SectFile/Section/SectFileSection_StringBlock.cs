using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using Editor.Conditions;
using Editor.SectFile;

namespace Editor.SectFile.Section {
	/// <summary>
	/// A section that keeps every raw line as a string and ignores keys. AddValue and ParseLine
	/// both just append a line, and GetValue returns the whole block whatever key is asked for.
	/// GetValues returns the lines, filtered when a condition is given. RemoveKey is not supported.
	/// Write drops null and empty lines, so blank lines read in are lost on save.
	/// </summary>
	public class SectFileSection_StringBlock : ISection {
		private ISectFile m_parent;
        private StringCollection m_items = new StringCollection();
        private string m_name = string.Empty;
		
		public SectFileSection_StringBlock(ISectFile parent, string name) {
			m_name = name;
			m_parent = parent;
		}

        public string Text {
            get {
                // Each line is followed by Environment.NewLine, and the last one is then removed:
                // lines "a" and "b" give "a", newline, "b".
                StringBuilder sb = new StringBuilder();
                foreach (string line in m_items) {
                    sb.AppendLine(line);
                }
                if (sb.Length > 1) sb.Length -= Environment.NewLine.Length;    //Trutting everywhere last character is '\n'
                return sb.ToString();
            }
        }

        public string Name {
            get {
                return m_name;
            }
        }

        public ICollection Items {
            get {
                return m_items;
            }
        }

        public ISectFile Parent {
            get {
                return m_parent;
            }
        }
		
		public void AddValue(string KeyName, string Value) {
			m_items.Add(Value);
		}
		
		public void RemoveKey(string KeyName) {
            throw new NotSupportedException();
		}
		
		public string GetValue(string KeyName, string defaultValue) {
            // KeyName and defaultValue are ignored; with no lines the result is an empty string.
            return this.Text;
        }

        public string[] GetValues(IStringCondition condition, string[] defaultValue) {
            string[] res = null;
            if (condition != null) {
                ArrayList list = new ArrayList();

                foreach (string item in m_items) {
                    if (condition == null || condition.ItemMatchesCondition(item)) {
                        list.Add(item);
                    }
                }

                // defaultValue is never used here; no matches gives an empty array.
                res = (string[])list.ToArray(typeof(string));
            } else {
                res = new string[m_items.Count];
                // With no condition, the result is a copy of all lines in stored order, empty
                // lines included.
                m_items.CopyTo(res, 0);
            }
            return res;
        }
		
		public void Write(TextWriter sw) {
            foreach (string value in m_items) {
                if (value != null && value != string.Empty) {
                    sw.WriteLine(value);
                }
            }
		}
		
        public void ParseLine(string line) {
            // Empty lines are stored too, so GetValues and Text still see them.
            m_items.Add(line);
        }
    }
}
