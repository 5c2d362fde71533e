/*
 * Removes a mission group from its army as an undoable command, first recording the links that tie
 * the group to other units: the unit it crews, the vehicle carrying it as passengers, and the tow
 * attachments of its units. Do clears those links, removes the group, drops it from the selection
 * and refreshes the views. Undo re-adds the group and writes the recorded links back.
 */
using System.Collections.Generic;
using Editor;
using Editor.Commands;
using MissionEditor.Objects;
using Editor.CommonInterfaces;

namespace MissionEditor.EditorLogic.Commands
{
  public class Command_ArmyRemoveGroup : ICommand
  {
    private readonly MissionGroup _group;
    private readonly MissionArmy _army;
    private readonly Mission _mission;
    private bool _passengerGroup;
    private bool _wasRemoved;
    private bool _crewGroup;
    private MissionUnit _crewGroupOwner;
    private MissionUnit _autobus;
    /// <summary>
    /// Maps each towing unit to the unit it tows, so Undo can call SetUnitToAttach on each key with
    /// its value.
    /// </summary>
    private readonly IDictionary<MissionUnit, MissionUnit> _unitAttachToTractor = new Dictionary<MissionUnit, MissionUnit>();

    public Command_ArmyRemoveGroup(MissionGroup group)
    {
      _group = group;
      _army = group.Army;
      // Undo uses these values captured at construction rather than reading them from the group
      // again.
      _mission = _army != null ? _army.Mission : null;
    }

	#region ICommand Members

	public object Do(bool notifyUI)
    {
      if (_group.isCrewGroup())
      {
        _crewGroup = true;
        _crewGroupOwner = _group.CrewOwner;
        _crewGroupOwner.CrewGroup = null;
      }
      if (_group.isPassengerGroup())
      {
        _passengerGroup = true;
        _autobus = _group.Autobus;
        _group.Autobus.PassengerGroup = null;
      }
      else
      {
        _autobus = null;
        _passengerGroup = false;
      }
      _unitAttachToTractor.Clear();
      foreach (MissionUnit unit in _group.Units)
      {
        // Both branches store the pair as tower to towed: a unit with an attachment is the key,
        // while a towed unit is stored under its Tractor.
        if (unit.GetUnitToAttach() != null)
        {
          _unitAttachToTractor[unit] = unit.GetUnitToAttach();
        }
        else if (unit.Tractor != null)
        {
          _unitAttachToTractor[unit.Tractor] = unit;
        }
      }
      // Records whether RemoveGroup reported success, so Undo re-adds the group only in that case.
      _wasRemoved = _group.Army != null ? _group.Army.RemoveGroup(_group) : false;
      if (_group.Mission != null)
      {
        _group.Mission.SetModified();
      }
      Selection.Instance.Remove(_group);
      DocumentManager.Instance.UpdateViews(_mission, UpdateViewArgs.UpdateAll);
      return true;
    }

    public void Undo(bool notifyUI)
    {
      if (_wasRemoved)
      {
        _army.AddGroup(_group);
      }
      if (_crewGroup)
      {
        _crewGroupOwner.CrewGroup = _group;
      }
      if (_passengerGroup)
      {
        _autobus.PassengerGroup = _group;
      }
      foreach (KeyValuePair<MissionUnit, MissionUnit> pair in _unitAttachToTractor)
      {
        pair.Key.SetUnitToAttach(pair.Value);
      }
      _unitAttachToTractor.Clear();

      _group.Mission.SetModified();
      DocumentManager.Instance.UpdateViews(_mission, UpdateViewArgs.UpdateAll);
    }

	#endregion
}
}
