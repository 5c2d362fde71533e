using Editor;
using Editor.Commands;
using MissionEditor.Objects;

namespace MissionEditor.EditorLogic.Commands
{
	/// <summary>
	/// Removes the selected objects as one undoable step: the removal commands of the items are
	/// added to it, run without refreshing the views, and the views are refreshed once at the end.
	/// </summary>
	public class Command_SelectionRemoveAll : MacroCommand
	{
		private readonly Mission _mission;

		public Command_SelectionRemoveAll(Mission mission, int count)
			: base(count)
		{
			_mission = mission;
		}

		public override object Do(bool notifyUI)
		{
			base.Do(false);
			Selection.Instance.ClearSelection();
			_mission.SetModified();
			if (notifyUI)
				UpdateViews();
			return true;
		}

		public override void Undo(bool notifyUI)
		{
			base.Undo(false);
			_mission.SetModified();
			if (notifyUI)
				UpdateViews();
		}

		private void UpdateViews()
		{
			Selection.Instance.NotifySelectionChanged(eUpdateViewAction.All);
			DocumentManager.Instance.UpdateViews(_mission, UpdateViewArgs.UpdateAll);
			DocumentManager2.Instance.UpdateViews(_mission.Rects, System.EventArgs.Empty);
		}
	}
}
