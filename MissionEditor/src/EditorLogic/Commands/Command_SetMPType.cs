/*
 * Undoable switch of a mission's multiplayer type. Moving to eMPType.none turns the mission into a
 * single-player one. That means a player army (created if needed), support groups put back,
 * multi-unit or passenger-carrying groups put to sleep, and stored reserves restored. Moving away
 * from none reverses these steps. Switching between two non-none types changes only the type
 * value. State lives in the command's own lists and flag, so Do and Undo must alternate on the
 * same instance.
 */
using System;
using System.Collections.Generic;
using Editor.Commands;
using MissionEditor.Objects;

namespace MissionEditor.EditorLogic.Commands
{
	public class Command_SetMPType : Editor.Commands.ICommandSymmetric
	{
		private readonly Mission.eMPType _oldValue;
		private readonly Mission.eMPType _newValue;

		private readonly Mission _mission;
		private MissionArmy _playerArmy;
		/// <summary>
		/// Set by ToSPMission when it had to create the player army; ToMPMission then removes that
		/// army instead of keeping it.
		/// </summary>
		private bool _armyWasAdded;

		/// <summary>
		/// Groups this command put to sleep; ToMPMission wakes only these.
		/// </summary>
		private readonly IList<MissionGroup> _sleepingGroups = new List<MissionGroup>();
		/// <summary>
		/// Reserve groups taken out by ToMPMission and put back by ToSPMission.
		/// </summary>
		private readonly IList<MissionGroup> _restoredReserves = new List<MissionGroup>();
		/// <summary>
		/// Support groups taken out of the player army by ToMPMission, kept in their original
		/// order.
		/// </summary>
		private readonly IList<MissionGroup> _removedSupportGroups = new List<MissionGroup>();

		public Command_SetMPType( Mission mission, MissionEditor.Objects.Mission.eMPType oldValue, 
			Mission.eMPType newValue)
		{
			// Equal values are rejected because Do and Undo choose their direction by comparing
			// the two types.
			if( oldValue == newValue )
			{
				throw new ArgumentException( "oldValue must not be equal to newValue" );
			}

			_mission = mission;
			_oldValue = oldValue;
			_newValue = newValue;
			_playerArmy = mission.PlayerArmy;
		}

		#region ICommand Members
		public object Do( bool notifyUI )
		{
			// The direction is judged from the mission's current type, not from the value passed
			// to the constructor.
			Mission.eMPType oldValue = _mission.MPType;

			_mission.SetCmdMPType( _newValue );
			if( _newValue == Mission.eMPType.none )
			{
				ToSPMission();
			}
			else if( oldValue == Mission.eMPType.none )
			{
				ToMPMission();
			}

			_mission.SetModified();

			if( notifyUI )
			{
				Editor.DocumentManager.Instance.UpdateViews( _mission, Editor.UpdateViewArgs.UpdateAll );
			}
			return _mission;
		}

		public void Undo( bool notifyUI )
		{
			_mission.SetCmdMPType( _oldValue );
			// Mirrors Do. Undoing a switch from none goes back to single-player, and undoing a
			// switch to none goes back to multiplayer.
			if( _oldValue == Mission.eMPType.none )
			{
				ToSPMission();
			}
			else if( _newValue == Mission.eMPType.none )
			{
				ToMPMission();
			}

			_mission.SetModified();

			if( notifyUI )
			{
				Editor.DocumentManager.Instance.UpdateViews( _mission, Editor.UpdateViewArgs.UpdateAll );
			}
		}
		#endregion

		#region private
		private void ToSPMission()
		{
			// A stored army that is no longer in the mission's army list counts as missing, so a
			// new one is created and registered without a command.
			if( _playerArmy == null || !_mission.Armies.Contains( _playerArmy ) )
			{
				_playerArmy = _mission.NewArmy();
				_mission.Armies.AddArmyWoCmd( _playerArmy, false );
				_armyWasAdded = true;
			}
			else
			{
				_armyWasAdded = false;
			}

			_mission.PlayerArmy = _playerArmy;

			// The support groups taken out by an earlier MP switch go back to the player army.
			foreach( MissionGroup group in _removedSupportGroups )
			{
				_playerArmy.AddGroup( group );
			}
			_removedSupportGroups.Clear();

			_sleepingGroups.Clear();
			foreach( MissionGroup group in _playerArmy.Groups )
			{
				// A group sleeps if it has more than one unit, or if its single unit carries a
				// passenger group.
				if( group.Units.Count > 1 )
				{
					_sleepingGroups.Add( group );
					group.SetSleep( true );
				}
				else
				{
					foreach( MissionUnit unit in group.Units )
					{
						if( unit.PassengerGroup != null )
						{
							_sleepingGroups.Add( group );
							group.SetSleep( true );
							break;
						}
					}
				}
			}


			foreach( MissionGroup group in _restoredReserves )
			{
				// Restored reserves go into the mission-level ArmyComposition, whichever branch
				// collected them.
				_mission.ArmyComposition.Reserves.Army.AddGroup( group );
			}
			_restoredReserves.Clear();
		}

		private void ToMPMission()
		{
			// Removes the army only if ToSPMission created it. Otherwise the mission's current
			// player army is used, which may be null.
			if( _armyWasAdded )
			{
				_mission.Armies.RemoveArmyWoCmd( _playerArmy );
				_mission.PlayerArmy = null;
				_playerArmy = null;
			}
			else
			{
				_playerArmy = _mission.PlayerArmy;
			}


			_restoredReserves.Clear();
			_removedSupportGroups.Clear();

			if( _playerArmy != null )
			for( int i = _playerArmy.Groups.Count - 1; i >= 0; --i )
			{
				MissionGroup group = (MissionGroup)_playerArmy.Groups[ i ];
				if( group.SupportGroup )
				{
					_removedSupportGroups.Insert( 0, group );
					group.Remove();
				}
			}

			// Without per-army composition, the single mission reserve army is emptied. Otherwise
			// the reserves of each army's MP composition are collected and cleared.
			if( !Mission.ALLOW_NET_ARMY_COMPOSITION )
			{
				foreach( MissionGroup group in _mission.ArmyComposition.Reserves.Army.Groups )
				{
					_restoredReserves.Add( group );
				}
				_mission.ArmyComposition.Reserves.Army.Clear();
			}
			else
			{
				foreach( MissionArmy army in _mission.Armies )
				{
					if( army != null )
					{
						if( army.getMPArmyComposition() != null
							&& army.getMPArmyComposition().Reserves != null )
						{
							foreach( MissionGroup group in army.getMPArmyComposition().Reserves.Army.Groups )
							{
								_restoredReserves.Add( group );
							}
							army.getMPArmyComposition().Reserves.Army.Clear();
						}
					}
				}
			}

			foreach( MissionGroup group in _sleepingGroups )
			{
				group.SetSleep( false );
			}
			_sleepingGroups.Clear();
		}

		#endregion
	}
}
