/*
 * Adds a unit to a group as an undoable editor command, where Do calls AddUnit and Undo calls
 * RemoveUnit. Both steps then mark the group's mission as modified and reset the selection.
 */
using Editor.ComponentModel.Property;

using MissionEditor.Objects;

namespace MissionEditor.EditorLogic.Commands
{
	/// <summary>
	/// Command for adding the unit to the group.
	/// </summary>
	public class Command_AddUnitToGroup : Editor.Commands.ICommand
	{
		private readonly MissionUnit _unit;
		private readonly MissionGroup _group;

		public Command_AddUnitToGroup(MissionGroup group, MissionUnit unit)
		{
			_group = group;
			_unit = unit;
		}

		#region ICommand Members

		public object Do(bool notifyUI)
		{
			_group.AddUnit(_unit);
			_group.Mission.SetModified();

			// The selection is cleared first, so afterwards it holds only the group, and the
			// forced update redraws views with the changed member list.
			Selection.Instance.ClearSelection();
			Selection.Instance.Add(_group);
			Selection.Instance.NotifySelectionChanged(Editor.eUpdateViewAction.UpdateForced);

			return true;
		}

		public void Undo(bool notifyUI)
		{
			_group.RemoveUnit(_unit);
			_group.Mission.SetModified();

			Selection.Instance.ClearSelection();
			Selection.Instance.Add(_group);
			Selection.Instance.NotifySelectionChanged(Editor.eUpdateViewAction.UpdateForced);
		}

		#endregion
	}
}
