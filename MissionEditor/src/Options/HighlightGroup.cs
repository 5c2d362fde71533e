/*
 * Describes one syntax-highlighting group for the editor options: a highlight type, a font and
 * colour, and the keywords drawn in that style. Keywords are added one at a time or in bulk with a
 * shared prefix and postfix. Clone makes a copy with its own font and keyword list, and CompareTo
 * orders groups by their highlight type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml.Serialization;
using System.Windows.Forms;



namespace MissionEditor.Options
{
    public class HighlightGroup : ICloneable, IComparable
    {
        #region private variables
        /// <summary>
        /// Defaults come from the WinForms control defaults, so a new group draws like ordinary
        /// control text.
        /// </summary>
        Font font = Control.DefaultFont;
        Color color = Control.DefaultForeColor;
        #endregion

        public enum eHighlightType
        {
            Normal = 1,
            Keyword = 2,
            String = 3,
            LineComment = 4,
            Error = 5
        }

        private eHighlightType highlightType;
        private IList<string> _keywords;


        public HighlightGroup()
        {
            _keywords = new List<string>();
        }

        #region public methods
        public void ClearKeywords()
        {
            _keywords.Clear();
        }

        public void AddKeyword(string keyword)
        {
            _keywords.Add(keyword);
        }


        /// <summary>
        /// One static builder is shared by every instance and reused for each keyword, so
        /// AddKeywords must not run on two threads at once.
        /// </summary>
        private static readonly StringBuilder tmpKeywordBuilder = new StringBuilder();

        public void AddKeywords(ICollection<string> keywords, string prefix, string postfix)
        {
            foreach (string keyword in keywords)
            {
                // Setting Length to 0 clears the previous keyword. Example: prefix "#", keyword
                // "if" and postfix "" add "#if".
                tmpKeywordBuilder.Length = 0;
                tmpKeywordBuilder.Append(prefix);
                tmpKeywordBuilder.Append(keyword);
                tmpKeywordBuilder.Append(postfix);
                AddKeyword(tmpKeywordBuilder.ToString());
            }
        }
        #endregion

        #region public properties
        public eHighlightType HighlightType
        {
            get { return highlightType; }
            set { highlightType = value; }
        }

        [XmlAttribute("color")]
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        [XmlAttribute("font")]
        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        public IList<string> Keywords
        {
            get { return _keywords; }
        }

        #endregion


        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone shares the font and keyword list with the original, so both are
            // replaced below; Color is a struct and is copied as it is.
            HighlightGroup _clone = (HighlightGroup)this.MemberwiseClone();
            if (this.Font != null)
            {
                _clone.Font = (Font)this.Font.Clone();
            }
            _clone._keywords = new List<string>();
            // Empty prefix and postfix copy each keyword unchanged into the clone's new list.
            _clone.AddKeywords(_keywords, "", "");
            return _clone;
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            if (obj is HighlightGroup)
            {
                // Subtracting the enums yields an int difference of their values, e.g. Keyword (2)
                // against Error (5) gives -3, so Keyword sorts first.
                return highlightType - ((HighlightGroup)obj).highlightType;
            }
            // Objects that are not groups, including null, compare as equal.
            return 0;
        }
        #endregion
    }
}
