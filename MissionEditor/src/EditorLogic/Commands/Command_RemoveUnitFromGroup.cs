/*
 * Undoable command that takes a unit out of its owner group. Undo puts it back together with its
 * crew, passenger, attachment and tractor links. The constructor captures the group and those
 * links when the command is built. The command must therefore be created while the unit is still
 * in its group and still linked. Do and Undo mark the unit's mission as modified and, when asked,
 * refresh the views of the group.
 */
using System.Collections.Generic;
using Editor.Commands;
using MissionEditor.Objects;
using Editor;

namespace MissionEditor.EditorLogic.Commands
{
	public class Command_RemoveUnitFromGroup : Editor.Commands.ICommand
	{
		private readonly MissionUnit _unit;
		private readonly MissionGroup _group;
		private readonly MissionGroup _crew;
		private readonly MissionGroup _passengers;
		private readonly MissionUnit _unitToAttach;
		private readonly MissionUnit _tractor;

		/// <summary>
		/// Takes a snapshot of the unit's links at construction time; Undo restores exactly these
		/// values, not whatever they are later.
		/// </summary>
		public Command_RemoveUnitFromGroup( MissionUnit unit )
		{
			_unit = unit;
			_group = unit.OwnerGroup;
			_crew = unit.CrewGroup;
			_passengers = unit.PassengerGroup;
			_unitToAttach = unit.GetUnitToAttach();
			_tractor = unit.Tractor;
		}

		#region ICommand Members

		public object Do( bool notifyUI )
		{
			// A unit with no owner group makes Do do nothing, though it still reports true.
			if( _group != null )
			{
                _group.RemoveUnit( _unit );
				// Removes the unit from the selection so the selection keeps no reference to a
				// unit that is no longer in the group.
				Selection.Instance.Remove( _unit );
                if (_unit.Mission != null)
                {
                    _unit.Mission.SetModified();
                }
				if( notifyUI )
				{
                    DocumentManager.Instance.UpdateViews(_group, UpdateViewArgs.UpdateAll);
				}
			}
			return true;
		}

		public void Undo( bool notifyUI )
		{
			// Reapplies the links captured in the constructor, including the tractor's attachment
			// back to this unit, before the unit rejoins its group.
			_unit.CrewGroup = _crew;
			_unit.PassengerGroup = _passengers;
			_unit.SetUnitToAttach( _unitToAttach );
			if( _tractor != null )
			{
				_tractor.SetUnitToAttach( _unit );
			}

            if (_unit.Mission != null)
            {
                _unit.Mission.SetModified();
            }

            _group.AddUnit(_unit);
			if( notifyUI )
			{
				DocumentManager.Instance.UpdateViews( _group, UpdateViewArgs.UpdateAll );
			}
		}

		#endregion
	}
}
