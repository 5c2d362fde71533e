/*
 * Do adds the array to the mission's array collection and marks the mission modified, and Undo
 * removes it the same way. With notifyUI, Do also selects the array, and both refresh the
 * selection and the collection's views.
 */
using System;
using Editor;
using Editor.Commands;
using MissionEditor.Objects;

namespace MissionEditor.EditorLogic.Commands
{
	/// <summary>
	/// Undoable add of a mission array; run inversed it removes the array.
	/// </summary>
	public class Command_MissionAddArray : ICommandSymmetric
	{
		private readonly Mission _mission;
		private readonly MissionArray _array;

		public Command_MissionAddArray(Mission mission, MissionArray array)
		{
			_mission = mission;
			_array = array;
		}

		public object Do(bool notifyUI)
		{
			_mission.MissionArrayCollection.Add(_array);
			_mission.SetModified();
			if (notifyUI)
			{
				Selection.Instance.Set(_array);
				Selection.Instance.NotifySelectionChanged(eUpdateViewAction.NEED_CHANGE_OBJECT);
				DocumentManager2.Instance.UpdateViews(_mission.MissionArrayCollection, EventArgs.Empty);
			}
			return _array;
		}

		public void Undo(bool notifyUI)
		{
			_mission.MissionArrayCollection.Remove(_array);
			_mission.SetModified();
			// Deselects the array whether or not notifyUI is set, so the selection does not keep a
			// removed array.
			Selection.Instance.Remove(_array);
			if (notifyUI)
			{
				Selection.Instance.NotifySelectionChanged(eUpdateViewAction.NEED_CHANGE_OBJECT);
				DocumentManager2.Instance.UpdateViews(_mission.MissionArrayCollection, EventArgs.Empty);
			}
		}
	}
}
