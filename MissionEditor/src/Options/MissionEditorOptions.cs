/*
 * Root options set named MissionEditor. The constructor builds the Drawing and Highlight groups,
 * reads the type-map alpha option and then calls SaveIfModified.
 */
using Editor.Configuration;

namespace MissionEditor.Options
{
    public class MissionEditorOptions : OptionsData
    {
        private Options_Drawing  m_Drawing;
        private Options_Highlight m_Highlight;

        private IntOption m_TypeMapsAlpha;

        public MissionEditorOptions() : base(null, "MissionEditor")        
        {
            m_Drawing = new Options_Drawing(this, "Drawing");
            m_Highlight = new Options_Highlight();

            // 50 is passed as the default for this option.
            m_TypeMapsAlpha = GetIntOption("TypeMapsAlpha255", 50);


            this.SaveIfModified();
        }

        public int TypeMapsAlpha
        {
            get { return m_TypeMapsAlpha.Value; }
        }
        
        public Options_Drawing Drawing
        {
            get { return m_Drawing; }
        }

        public Options_Highlight Highlight
        {
            get 
            {
                return m_Highlight;
            }
        }
    }

}
