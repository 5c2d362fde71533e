/*
 * Creates, removes and positions support entries in the owner's mission, and derives a support's
 * height from its preset type. The instance methods reach the mission through the owning
 * generator, so whichever mission it holds is the one changed. Adding a support stamps it with the
 * army index and the generator's default delay and timeout, appends it to the mission, then hands
 * it to the position generator. Removing an army's supports gathers the matches into a shared
 * scratch list before deleting them.
 */
using System;
using System.Collections.Generic;
using Editor.JavaClasses;
using MissionEditor.Objects;
using Editor.Utils;

namespace MissionGen.Objects.Generators
{
  public class SupportGenerator
  {
    public SupportGenerator(MissionGenerator owner)
    {
      _owner = owner;
    }

    /// <summary>
    /// The army is stored as its index in text form, the same form RemoveArmySupports compares
    /// against, and positions are generated only after the support is in the mission's list.
    /// </summary>
    public Support AddSupport(MissionArmy army)
    {
      var mission = _owner.Mission;
      var support = new Support(mission);
      support.Army.Value = "" + army.Index;
      support.Delay = MissionGenerator._defaultSupportDelay;
      support.Timeout = MissionGenerator._defaultSupportTimeout;
      mission.Supports.Add(support);
      GenerateSupportPos.Do(_owner, army, support);
      return support;
    }

    public void RemoveAllSupports()
    {
      var mission = _owner.Mission;
      mission.Supports.Clear();
    }

    public void RemoveSupport(Support support)
    {
      var mission = _owner.Mission;
      mission.Supports.Remove(support);
    }

    public void RemoveArmySupports(MissionArmy army)
    {
      // Matches are collected first and removed in a second pass, because removing while the
      // foreach enumerates the mission list would break the enumeration; the finally clears the
      // scratch list even if a removal throws.
      _tmpRemovedArmySupports.Clear();
      try
      {
        var armyValue = "" + army.Index;
        var missionSupports = _owner.Mission.Supports;
        foreach (Support support in missionSupports)
        {
          // The comparison is on text, so a support whose army value is "3" matches the army with
          // index 3.
          if (armyValue.Equals(support.Army.Value, StringComparison.InvariantCultureIgnoreCase)) _tmpRemovedArmySupports.Add(support);
        }
        foreach (var support in _tmpRemovedArmySupports)
        {
          RemoveSupport(support);
        }
      }
      finally
      {
        _tmpRemovedArmySupports.Clear();
      }
    }

    /// <summary>
    /// Adding 0.5 before each int cast rounds to nearest, e.g. type 0 with MaxHeight 200.3 gives
    /// (int)210.8 = 210, so the returned float is always whole; a missing preset, an unknown preset
    /// or a type outside 0 to 5 throws.
    /// </summary>
    public float CalculateSupportHeight(Support support)
    {
      if (support.Preset.IsEmpty) throw new ArgumentException("support.Preset is not defined");
      var preset = support.Preset.Value;
      var presetProperties = ACSupportPreset.GetOrCreatePreset(preset);
      if (null == presetProperties) throw new ApplicationException("Unknown support.preset " + preset);
      var presetType = presetProperties.Type;
      var mission = _owner.Mission;
      int height;
      switch (presetType)
      {
        case 0:
          height = (int)(mission.MaxHeight + 10 + 0.5f);
          break;
        case 1:
          var nzRect = MissionGenerator._nearZoneRect;
          // The point is rounded, then clamped into the near-zone rectangle before terrain is
          // sampled, e.g. with X 10.2 and Width 100 an x of 5 becomes Ceiling(10.2) = 11 and an x
          // of 150 becomes (int)109.2 = 109.
          var x = (int)(support.X + 0.5f);
          var y = (int)(support.Y + 0.5f);
          if (x < nzRect.X) x = (int)Math.Ceiling(nzRect.X); else if (x > nzRect.X + nzRect.Width - 1) x = (int)(nzRect.X + nzRect.Width - 1);
          if (y < nzRect.Y) y = (int)Math.Ceiling(nzRect.Y); else if (y > nzRect.Y + nzRect.Height - 1) y = (int)(nzRect.Y + nzRect.Height - 1);
          height = (int)(mission.Height(x, y) + 10 + 0.5f);
          break;
        case 2:
        case 3:
        case 4:
          height = (int)(mission.MaxHeight + 100 + 0.5f);
          break;
        case 5:
          height = (int)(mission.MaxHeight + 50 + 0.5f);
          break;
        default:
          throw new ApplicationException("preset " + preset + " has unknown preset.Type = " + presetType);
      }
      return height;
    }

    /// <summary>
    /// Checks SupportPreset, whereas CalculateSupportHeight requires Preset to be set.
    /// </summary>
    public static bool IsSupportDefined(Support support)
    {
      return null != support.SupportPreset;
    }

    /// <summary>
    /// Static, so all generator instances share this one scratch list.
    /// </summary>
    private static IList<Support> _tmpRemovedArmySupports = new List<Support>();
    private readonly MissionGenerator _owner;
  }
}
