/*
 * Switches a mission army between multiplayer states as an undoable command while keeping the
 * mission's net-spawn playable-army links in step. Switching to static removes the army's link and
 * keeps it in _restoredArmyLink; switching to any other state puts a kept link back into its
 * owner's list. Do applies the new state and Undo the old one, both marking the mission modified
 * and refreshing views only when notifyUI is set.
 */
using Editor;
using Editor.Commands;
using Editor.JavaClasses;
using MissionEditor.Objects;
using System;

namespace MissionEditor.EditorLogic.Commands
{
  public class Command_SetArmyMPState : ICommandSymmetric
  {
    readonly ACArmyMPState _oldValue;
    readonly ACArmyMPState _newValue;
    readonly MissionArmy _army;
    readonly Mission _mission;

    /// <summary>
    /// Holds the link removed by the last switch to static and is cleared once restored, so
    /// repeated Do and Undo move the same link out and back.
    /// </summary>
    private MPArmyLink _restoredArmyLink;

    public Command_SetArmyMPState(MissionArmy army, ACArmyMPState oldValue, ACArmyMPState newValue)
    {
      // With equal values Do and Undo would take the same branch, so such a command is refused.
      if (oldValue == newValue)
        throw new ArgumentException("oldValue must not be equal to newValue");

      _mission = army.Mission;
      _army = army;

      _oldValue = oldValue;
      _newValue = newValue;
    }
    #region ICommandSymmetric Members

    public object Do(bool notifyUI)
    {
      _army.SetCmdMPState(_newValue);

      if (ACArmyMPState.static_army == _newValue)
        ToStaticArmy();
      else
        ToPlayableArmy();

      _mission.SetModified();
      if (notifyUI)
        DocumentManager.Instance.UpdateViews(_mission, UpdateViewArgs.UpdateAll);
      return _army;
    }

    public void Undo(bool notifyUI)
    {
      _army.SetCmdMPState(_oldValue);

      if (ACArmyMPState.static_army == _oldValue)
        ToStaticArmy();
      else
        ToPlayableArmy();

      _mission.SetModified();
      if (notifyUI)
        DocumentManager.Instance.UpdateViews(_mission, UpdateViewArgs.UpdateAll);
    }

    #endregion

    void ToStaticArmy()
    {
      _restoredArmyLink = _mission.NetSpawn.RemoveLinksToArmy(_army);
    }

    void ToPlayableArmy()
    {
      if (_restoredArmyLink != null)
      {
        // The Contains check keeps the link from being added twice if it is already back in the
        // list.
        if (!_restoredArmyLink.Owner.PlayableArmies.Contains(_restoredArmyLink))
          _restoredArmyLink.Owner.PlayableArmies.Add(_restoredArmyLink);
        _restoredArmyLink = null;
      }
    }

  }
}
