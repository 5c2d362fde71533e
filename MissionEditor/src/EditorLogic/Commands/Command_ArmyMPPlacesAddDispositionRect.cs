/*
 * An undoable editor command that appends one multiplayer disposition rectangle to a list and
 * marks the owning mission modified. Undo removes it and, if it was selected, passes the selection
 * to a neighbouring rectangle or to the list itself.
 */
using System;
using Editor.Commands;
using Editor;

using MissionEditor.Objects;

namespace MissionEditor.EditorLogic.Commands
{
    public class Command_ArmyMPPlacesAddDispositionRect : ICommandSymmetric
    {
        private readonly MPDispositionRects _rects;
        private readonly MPDispositionRect _dispositionRect;

        public Command_ArmyMPPlacesAddDispositionRect(MPDispositionRects rects, MPDispositionRect dispositionRect)
        {
            _rects = rects;
            _dispositionRect = dispositionRect;
        }

        public object Do(bool notifyUI)
        {
            _rects.DispositionRects.Add(_dispositionRect);
            _rects.Mission.SetModified();

            if (notifyUI)
            {
                Selection.Instance.Set(_dispositionRect);
                Selection.Instance.NotifySelectionChanged(eUpdateViewAction.All);

                DocumentManager.Instance.UpdateViews(_rects.Mission, UpdateViewArgs.UpdateAll);
            }

            // Returns the added rectangle to the caller.
            return _dispositionRect;

        }

        public void Undo(bool notifyUI)
        {
            int ind = _rects.DispositionRects.IndexOf(_dispositionRect);
            // If the rectangle is no longer in the list, undo does nothing at all, not even
            // marking the mission modified.
            if (ind == -1)
                return;

            // Checked before removal, because the removed index can no longer be looked up
            // afterwards.
            bool bSel = Selection.Instance.Contains(_rects.DispositionRects[ind]);

            _rects.DispositionRects.RemoveAt(ind);
            _rects.Mission.SetModified();

            if (notifyUI)
            {
                int cnt = _rects.DispositionRects.Count;

                if (bSel)
                {
                    // With three rectangles, undoing index 1 selects the former index 2, now at 1.
                    // Undoing index 2 leaves a count of 2, so index 1 is selected. Undoing the
                    // only rectangle selects the list.
                    if(cnt > ind)
                        Selection.Instance.Set(_rects.DispositionRects[ind]);
                    else
                        if(cnt > 0)
                            Selection.Instance.Set(_rects.DispositionRects[cnt-1]);
                        else
                            Selection.Instance.Set(_rects);

                    Selection.Instance.NotifySelectionChanged(eUpdateViewAction.All);
                }

                DocumentManager.Instance.UpdateViews(_rects.Mission, UpdateViewArgs.UpdateAll);
            }

        }
    }
}
