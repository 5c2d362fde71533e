/*
 * Undoable command that adds an army to a mission and, on redo, rebuilds the relations that Undo
 * took apart. Undo removes the army and its network spawn link, then records every other army that
 * listed it as an ally or enemy and strips those entries. Do re-adds the army and replays the
 * recorded lists and the saved link. The first army in an empty mission becomes the player army.
 */
using System;
using System.Collections.Generic;
using Editor;
using Editor.Commands;
using MissionEditor.Objects;

namespace MissionEditor.EditorLogic.Commands
{
	public class Command_MissionAddArmy : ICommandSymmetric
	{
		/// <summary>
		/// Filled only by Undo, so on the first Do these lists are empty and the new army gets no
		/// ally or enemy entries.
		/// </summary>
		private readonly IList<MissionArmy> _allies = new List<MissionArmy>();
		private readonly IList<MissionArmy> _enemies = new List<MissionArmy>();
		private readonly MissionArmy _army;
		private readonly Mission _mission;
		private MPArmyLink _restoredArmyLink;

		public Command_MissionAddArmy(Mission mission, MissionArmy army)
		{
			_mission = mission;
			_army = army;
		}

		#region ICommand Members

		public object Do(bool notifyUI)
		{
			_mission.Armies.AddArmyWoCmd(_army, true);

			// Count is read after the add, so 1 means the mission had no armies before this
			// command.
			if (_mission.Armies.Count == 1)
			{
				_mission.PlayerArmy = _army;
			}
			foreach (MissionArmy otherArmy in _enemies)
			{
				if (!otherArmy.Enemies.Contains(_army))
				{
					otherArmy.Enemies.Add(_army);
				}
			}
			foreach (MissionArmy otherArmy in _allies)
			{
				if (!otherArmy.Allies.Contains(_army))
				{
					otherArmy.Allies.Add(_army);
				}
			}

			// Set only by Undo; it is cleared after reinsertion so the link is restored once per
			// Undo.
			if (_restoredArmyLink != null)
			{
				if (!_restoredArmyLink.Owner.PlayableArmies.Contains(_restoredArmyLink))
				{
					_restoredArmyLink.Owner.PlayableArmies.Add(_restoredArmyLink);
				}
				_restoredArmyLink = null;
			}

			Selection.Instance.Set(_army);
			DocumentManager.Instance.UpdateViews(_mission, UpdateViewArgs.UpdateAll);

			return true;
		}

		public void Undo(bool notifyUI)
		{
			_mission.Armies.RemoveArmyWoCmd(_army);
			_restoredArmyLink = _mission.NetSpawn.RemoveLinksToArmy(_army);

			_allies.Clear();
			_enemies.Clear();
			foreach (MissionArmy army in _mission.Armies)
			{
				if (army.Allies.Contains(_army))
				{
					_allies.Add(army);
					army.Allies.Remove(_army);
				}
				if (army.Enemies.Contains(_army))
				{
					_enemies.Add(army);
					army.Enemies.Remove(_army);
				}
			}

			if (_army.IsPlayerArmy())
			{
				_mission.PlayerArmy = null;
			}
			Selection.Instance.Set(null);
			DocumentManager.Instance.UpdateViews(_mission, UpdateViewArgs.UpdateAll);
		}

		#endregion
	}
}
