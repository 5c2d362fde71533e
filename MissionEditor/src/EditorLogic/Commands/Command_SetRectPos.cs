/*
 * Moves or resizes a mission rectangle as an undoable command that holds both the old and the new
 * bounds. Both are copied when the command is built, so it has to be created before the rectangle
 * changes. The second constructor derives the new bounds by offsetting a copy of the current ones;
 * moveX 5 and moveY -3 shift that copy by those amounts.
 */
using System.Windows.Forms;

using Editor.Commands;
using Editor.Utils;
using Editor.Windows.Forms;

using MissionEditor.Objects;
using MissionEditor.EditorLogic;

namespace MissionEditor.EditorLogic.Commands
{
	public class Command_SetRectPos : ICommandSymmetric
	{
		readonly MissionRect rect;
		
		readonly Mission mission;
		readonly Rect oldRect		= new Rect();
		readonly Rect newRect		= new Rect();

        public Command_SetRectPos(MissionRect rect, Mission mission, Rect newRect)
		{
			this.rect		= rect;
			this.mission	= mission;
			this.newRect.Set(newRect );

			oldRect.Set(rect);
        }

        public Command_SetRectPos(MissionRect rect, Mission mission, float moveX, float moveY)
		{
			this.rect		= rect;
			this.mission	= mission;

			oldRect.Set(rect);
			newRect.Set(rect);
			newRect.Offset(moveX, moveY);
		}

		public object Do(bool notifyUI)
		{
            // When the selection options supply an OnChangeMissionRect handler, applying the
            // bounds is left entirely to it, and the rectangle is not set here.
            if (Selection.Instance.Options.OnChangeMissionRect != null)
            {
                Selection.Instance.Options.OnChangeMissionRect(rect, newRect);
            }
            else
            {
                rect.Set(newRect);
            }

            mission.SetModified();

            if (notifyUI)
            {
                PropertyGridEx.RefreshIfSelected(rect);
            }

            return rect;
		}
		public void Undo(bool notifyUI)
		{
            if (Selection.Instance.Options.OnChangeMissionRect != null)
            {
                Selection.Instance.Options.OnChangeMissionRect(rect, oldRect);
            }
            else
            {
                rect.Set(oldRect);
            }

            mission.SetModified();

			if (notifyUI)
			{
				PropertyGridEx.RefreshIfSelected(rect);
			}
		}
	}
}
