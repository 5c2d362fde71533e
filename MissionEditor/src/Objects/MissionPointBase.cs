/*
 * A serializable point whose X and Y setters mark the owning mission modified, but only when the
 * value actually changes and a mission is attached.
 */
using System;
using System.ComponentModel;
using Editor.Utils;

#nullable enable

namespace MissionEditor.Objects
{
  [Serializable]
  public class MissionPointBase : PointF
  {
    /// <summary>
    /// The mission link is not serialized. A deserialized point has no owner until Mission is set,
    /// and until then its edits mark nothing modified.
    /// </summary>
    [NonSerialized]
    protected Mission? _mission;

    public MissionPointBase(Mission? _mission)
    {
      this._mission = _mission;
    }

    public MissionPointBase(Mission? _mission, PointF point) : base (point)
    {
      this._mission = _mission;
    }

    public MissionPointBase() : this(null)
    {
    }

    public override float X
    {
      get => base.X;
      set
      {
        if (base.X != value)
        {
          base.X = value;
          _mission?.SetModified ();
        }
      }
    }

    public override float Y
    {
      get => base.Y;
      set
      {
        if (base.Y != value)
        {
          base.Y = value;
          _mission?.SetModified ();
        }
      }
    }

    [Browsable (false)]
    public Mission? Mission
    {
      get => _mission;
      set => _mission = value;
    }

    /// <summary>
    /// The copy keeps this point's coordinates but belongs to the given mission.
    /// </summary>
    public MissionPointBase Clone (Mission mission) => new MissionPointBase (mission, this);
  }
}
