/*
 * Pairs a trigger with the rectangle it occupies in the trigger diagram; the rectangle is a struct
 * copy, changed only through Rect or SetPos.
 */
using System.Drawing;

namespace MissionEditor.TriggerEditor
{
    public class TriggerDiagrammNode
    {
        
        private readonly Trigger m_trigger;
        private RectangleF m_rect;

        
        public TriggerDiagrammNode(Trigger trigger, ref RectangleF rect)
        {
            m_trigger = trigger;
            // The ref argument is copied, so later changes to the caller's rectangle are not seen.
            m_rect = rect;
        }

        
        public RectangleF Rect
        {
            get { return m_rect; }
            set { m_rect = value; }
        }

        
        public Trigger Trigger
        {
            get { return m_trigger; }
        }

        
        internal void SetPos(float x, float y)
        {
            m_rect.X = x;
            m_rect.Y = y;
        }
    }
}
