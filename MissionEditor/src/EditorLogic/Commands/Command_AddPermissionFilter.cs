/*
 * Adds a filter to an army composition's permission list as an undoable command. Do appends it,
 * points the filter back at the composition, marks the mission modified, selects the filter and
 * refreshes every view of the mission. Undo removes and deselects it.
 */
using System.Collections.Generic;

using Editor;
using Editor.Commands;
using Editor.JavaClasses;
using MissionEditor.Objects.AC;

namespace MissionEditor.EditorLogic.Commands
{
  /// <summary>
  /// Insert filter
  /// </summary>
  public class Command_AddPermissionFilter : ICommandSymmetric
  {
    private ArmyComposition _ac;
    private FilterCompaund _filter;

    public Command_AddPermissionFilter(ArmyComposition ac, FilterCompaund filter)
    {
      _ac = ac;
      _filter = filter;
    }
    #region ICommandSymmetric Members

    public object Do(bool notifyUI)
    {
      _ac.Permission.Add(_filter);
      _filter.ArmyComposition = _ac;
      _ac.Mission.SetModified();
      Selection.Instance.Set(_filter);
      DocumentManager.Instance.UpdateViews(_ac.Mission, UpdateViewArgs.UpdateAll);
      return null;
    }

    public void Undo(bool notifyUI)
    {
      // Undo leaves the filter's ArmyComposition reference set, so a later Do only assigns the
      // same value again.
      _ac.Permission.Remove(_filter);
      _ac.Mission.SetModified();
      Selection.Instance.Remove(_filter);
      DocumentManager.Instance.UpdateViews(_ac.Mission, UpdateViewArgs.UpdateAll);
    }

    #endregion
  }
}
