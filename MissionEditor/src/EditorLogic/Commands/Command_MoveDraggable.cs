/*
 * Undoable move of one draggable object. The constructor captures the object's current world
 * point, Do applies the new point and Undo applies the old one. Each step marks the mission
 * modified and recentres the selection formation when the object belongs to it.
 */
using Editor.Commands;
using MissionEditor.Objects;
using System;

using System.Drawing;

namespace MissionEditor.EditorLogic.Commands
{
	public class Command_MoveDraggable : ICommand
	{
		private IViewDraggable _iDraggable;
		private Mission _mission;
		private PointF _newPos;
		private PointF _oldPos;

		public Command_MoveDraggable(Mission mission, IViewDraggable iDraggable, PointF newPos)
		{
			this._mission = mission;
			this._iDraggable = iDraggable;
			this._newPos = newPos;
			// The old position is read at construction, so the command must be built before the
			// object moves.
			this._oldPos = iDraggable.GetWorldPoint();
		}

		#region ICommand Members

		public object Do(bool notifyUI)
		{
			SetDragPos(_iDraggable, _newPos);

			_mission.SetModified();

			if (Selection.Instance.Formation.Contains(_iDraggable))
			{
				Selection.Instance.Formation.UpdateCenter();
			}

			return true;
		}

		private static void SetDragPos(IViewDraggable draggable, PointF pos)
		{
			var options = Selection.Instance.Options;
			// A handler set in the selection options replaces the direct SetWorldPoint call, for
			// both Do and Undo.
			if (options.onChangeDraggablePos != null)
			{
				options.onChangeDraggablePos(draggable, pos.X, pos.Y);
			}
			else
			{
				draggable.SetWorldPoint(pos);
			}
		}

		public void Undo(bool notifyUI)
		{
			SetDragPos(_iDraggable, _oldPos);
			_mission.SetModified();

			if (Selection.Instance.Formation.Contains(_iDraggable))
			{
				Selection.Instance.Formation.UpdateCenter();
			}
		}

		#endregion
	}
}
