/*
 * Adds a multiplayer playable-army link to a mission's MPArmyLinks list as an undoable command. Do
 * checks that the linked army is playable in multiplayer and belongs to the mission, appends the
 * link and marks the mission modified; only when notifyUI is set does it select the link and
 * refresh views. Undo removes the link by position and, when notifying the UI, moves a selection
 * that held the link to a neighbouring link or to the container.
 */
using Editor;
using Editor.Commands;
using MissionEditor.Objects;

namespace MissionEditor.EditorLogic.Commands
{
  /// <summary>
  /// Adds multiplayer logical army object on the map
  /// </summary>
  public class Command_MissionAddMPArmyLink : ICommandSymmetric
  {
    readonly MPArmyLinks _mpArmyLinks;
    readonly MPArmyLink _armyLink;

    public Command_MissionAddMPArmyLink(MPArmyLinks mpArmyLinks, MPArmyLink armyLink)
    {
      _mpArmyLinks = mpArmyLinks;
      _armyLink = armyLink;
    }
    #region ICommandSymmetric Members

    public object Do(bool notifyUI)
    {
      // Both checks throw before anything changes, so a failed Do leaves the list and the modified
      // flag untouched.
      if (!_armyLink.Army.IsMPPlayableArmy())
      {
        throw new System.ApplicationException("Tried to run Command_MissionAddMPArmyLink with unplayable army");
      }

      if (!_mpArmyLinks.Mission.Armies.Contains(_armyLink.Army))
      {
        throw new System.ApplicationException("Tried to run Command_MissionAddMPArmyLink with army that does not contain in the mission");
      }

      _mpArmyLinks.PlayableArmies.Add(_armyLink);
      _mpArmyLinks.Mission.SetModified();

      if (notifyUI)
      {
        Selection.Instance.Set(_armyLink);
        Selection.Instance.NotifySelectionChanged(eUpdateViewAction.MissionObjectsChanged);
        DocumentManager.Instance.UpdateViews(_mpArmyLinks.Mission, UpdateViewArgs.UpdateAll);
      }

      return _armyLink;
    }

    public void Undo(bool notifyUI)
    {
      int idx = _mpArmyLinks.PlayableArmies.IndexOf(_armyLink);

      // If the link is already gone, Undo does nothing at all, not even marking the mission
      // modified.
      if(-1 == idx)
        return;

      // Selection must be checked before RemoveAt, because after removal this index refers to a
      // different link.
      bool restoreSelect = Selection.Instance.Contains(_mpArmyLinks.PlayableArmies[idx]);

      _mpArmyLinks.PlayableArmies.RemoveAt(idx);

      _mpArmyLinks.Mission.SetModified();

      if (notifyUI)
      {
        int count = _mpArmyLinks.PlayableArmies.Count;
        if (restoreSelect)
        {
          // Example: removing index 1 of three links leaves two, so index 1 (the former third
          // link) is selected; removing index 2 of three selects the new last link; removing the
          // only link leaves zero, so the MPArmyLinks container itself is selected.
          if (count > idx)
            Selection.Instance.Set(_mpArmyLinks.PlayableArmies[idx]);
          else
            Selection.Instance.Set((count > 0) ? (object)_mpArmyLinks.PlayableArmies[count - 1] : (object)_mpArmyLinks);

          Selection.Instance.NotifySelectionChanged(eUpdateViewAction.MissionObjectsChanged);
        }
        DocumentManager.Instance.UpdateViews(_mpArmyLinks.Mission, UpdateViewArgs.UpdateAll);
      }
    }

    #endregion

  }

}
