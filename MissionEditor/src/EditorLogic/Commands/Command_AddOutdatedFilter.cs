/*
 * Undoable command that appends a filter to an army composition's Outdated list, points the filter
 * back at that composition, marks the mission modified, selects the filter and refreshes every
 * view of the mission. Undo removes the filter from the list and from the selection, and refreshes
 * the views again.
 */
using System.Collections.Generic;

using Editor.Commands;
using MissionEditor.Objects;
using MissionEditor.Objects.AC;
using Editor;

namespace MissionEditor.EditorLogic.Commands
{
    public class Command_AddOutdatedFilter : Editor.Commands.ICommandSymmetric
    {
        ArmyComposition _ac;
        Filter _filter;

        public Command_AddOutdatedFilter(ArmyComposition ac, Filter filter)
        {
            _ac = ac;
            _filter = filter;
        }

        #region ICommand Members

        public object Do(bool notifyUI)
        {
            _ac.Outdated.Add(_filter);
            // The back-reference is set on each Do, so the filter always reports _ac as its owner
            // after the add.
            _filter.ArmyComposition = _ac;
            _ac.Mission.Modified = true;
            Selection.Instance.Set(_filter);
            
            Editor.DocumentManager.Instance.UpdateViews(_ac.Mission, Editor.UpdateViewArgs.UpdateAll);

            return null;
        }

        public void Undo(bool notifyUI)
        {
            this._ac.Outdated.Remove(_filter);
            this._ac.Mission.Modified = true;
            Selection.Instance.Remove(_filter);

            Editor.DocumentManager.Instance.UpdateViews(_ac.Mission, Editor.UpdateViewArgs.UpdateAll);
        }

        #endregion
    }
}
