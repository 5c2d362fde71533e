/*
 * Undoable command that moves a group into an army. Do detaches the group, adds it to the army,
 * marks the army's document modified and refreshes its views. Undo removes the group again, marks
 * the document modified and clears the selection before refreshing.
 */
using Editor;
using Editor.Commands;
using Editor.Data;
using Editor.Utils;
using MissionEditor.Objects;

namespace MissionEditor.EditorLogic.Commands
{
    public class Command_ArmyAddGroup : ICommandSymmetric
    {
        MissionArmy _army;
        MissionGroup _group;

        public Command_ArmyAddGroup(MissionArmy army, MissionGroup group)
        {
            _army = army;
            _group = group;
        }

        public object Do(bool notifyUI)
        {
            _group.UnLink();
            _army.AddGroup(_group);

            _army.GetDocument().Modified = true;
            DocumentManager.Instance.UpdateViews(_army.GetDocument());

            return _group;
        }

        public void Undo(bool notifyUI)
        {
           _army.RemoveGroup(_group);
 
           _army.GetDocument().Modified = true;
           Selection.Instance.Set(null);

           DocumentManager.Instance.UpdateViews(_army.GetDocument());
        }
    }
}
