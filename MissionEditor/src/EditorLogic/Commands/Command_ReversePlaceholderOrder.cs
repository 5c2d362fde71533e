/*
 * Reverses a contiguous run of placeholders in a mission's list. Reversing the same range twice
 * restores the original order, so Do and Undo both run the same Reverse step. That step clears
 * each moved item's cached tree title, marks the mission modified and, if asked, refreshes all
 * views.
 */
using System;
using Editor;
using Editor.Commands;
using MissionEditor.Objects;

#nullable enable

namespace MissionEditor.EditorLogic.Commands
{
  public class Command_ReversePlaceholderOrder : ICommandSymmetric
  {
    private readonly Mission _mission;
    private readonly Placeholders _placeholders;
    private readonly int _startIdx;
    private readonly int _count;

    public Command_ReversePlaceholderOrder(Mission mission, Placeholders placeholders, int startIdx, int count)
    {
      if(0 > _startIdx) throw new ArgumentOutOfRangeException("startIdx", "is less than zero");
      _mission = mission;
      _placeholders = placeholders;
      _startIdx = startIdx;
      _count = count;
    }

    public object? Do(bool notifyUI)
    {
      Reverse (notifyUI);

      return null;
    }

    public void Undo(bool notifyUI)
    {
      Reverse (notifyUI);
    }

    private void Reverse(bool notifyUI)
    {
      // The range must fit the list as it is when this step runs. With 5 items and count 3,
      // startIdx may be at most 2.
      if(_startIdx > (_placeholders.List.Count - _count)) throw new ArgumentOutOfRangeException("startIdx", "_startIdx > _placeholders.List.Count - _count");

      // Only items inside the range change position, so only their cached titles are reset.
      for(int i = 0; i < _count; i++)
        _placeholders.List[i + _startIdx].ResetCachedTreeNodeTitle();

      _placeholders.List.Reverse(_startIdx, _count);
      _mission.SetModified();

      if (notifyUI)
      {
        DocumentManager.Instance.UpdateViews(_mission, UpdateViewArgs.UpdateAll);
      }
    }
  }
}
