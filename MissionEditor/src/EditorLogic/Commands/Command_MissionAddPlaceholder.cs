/*
 * Adds a placeholder to a mission as an undoable command, and Do and Undo pick the container by
 * the same rules. The container is the placeholder's support group if it has one. Otherwise, for a
 * multiplayer mission with net army composition allowed, it is the reserves of the selected army's
 * multiplayer composition; in all other cases it is the mission's own composition reserves. Undo
 * also drops the placeholder from the selection, and for a detachment each of its human children
 * too.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Editor.Commands;
using MissionEditor.Objects;
using MissionEditor.Objects.AC;


namespace MissionEditor.EditorLogic.Commands
{
	public class Command_MissionAddPlaceholder : ICommandSymmetric
	{
		readonly Mission _mission;
		readonly Placeholder _placeholder;

		public Command_MissionAddPlaceholder(Mission mission, Placeholder placeholder)
		{
			_mission	= mission;
			_placeholder= placeholder;
		}

		public object Do(bool notifyUI)
		{
			if (_placeholder.getSupportGroup() != null)
			{
				_placeholder.getSupportGroup().GroupPlaceholders.AddPlaceholder(_placeholder);
			}
			else
			{
				if ((Mission.eMPType.none != _mission.MPType) && Mission.ALLOW_NET_ARMY_COMPOSITION)
				{
					MissionArmy army = _mission.getMPSelectedArmy();
					// With no selected army, or no multiplayer composition on it, nothing is
					// added, yet the mission is still marked modified below.
					if (army != null)
					{
						ArmyComposition ac = army.getMPArmyComposition();
						if (ac != null)
						{
							ac.Reserves.Placeholders.AddPlaceholder(_placeholder);
						}
					}
				}
				else
				{
					_mission.ArmyComposition.Reserves.Placeholders.AddPlaceholder(_placeholder);
				}
			}
			
			_mission.SetModified();

			if (notifyUI)
			{
				Editor.DocumentManager.Instance.UpdateViews(_mission, Editor.UpdateViewArgs.UpdateAll);
			}

			return _placeholder;
		}
		public void Undo(bool notifyUI)
		{
			if (_placeholder.getSupportGroup() != null)
			{
				_placeholder.getSupportGroup().GroupPlaceholders.RemovePlaceholder(_placeholder);
			}
			else
			{
				if ((Mission.eMPType.none != _mission.MPType) && Mission.ALLOW_NET_ARMY_COMPOSITION)
				{
					// Undo finds the army by SelectedArmyID after a range check, rather than
					// through getMPSelectedArmy as Do does.
					if ((_mission.SelectedArmyID >= 0) && (_mission.SelectedArmyID < _mission.Armies.Count))
					{
						MissionArmy army = _mission.Armies.GetArmy(_mission.SelectedArmyID);
						if (army != null)
						{
							ArmyComposition ac = army.getMPArmyComposition();
							if (ac != null)
							{
								ac.Reserves.Placeholders.RemovePlaceholder(_placeholder);
							}
						}
					}
				}
				else
				{
					_mission.ArmyComposition.Reserves.Placeholders.RemovePlaceholder(_placeholder);
				}
			}

			_mission.SetModified();
			
			// The selection is cleaned even when notifyUI is false, so it does not keep the
			// removed placeholder or its children.
			Selection.Instance.Remove(_placeholder);

			if (_placeholder is PlaceholderDetachment)
			{
				foreach (PlaceholderHuman phh in ((PlaceholderDetachment) _placeholder).Children)
				{
					Selection.Instance.Remove(phh);
				}
			}

			if (notifyUI)
			{
				Editor.DocumentManager.Instance.UpdateViews(_mission, Editor.UpdateViewArgs.UpdateAll);
			}
		}
	}
}
