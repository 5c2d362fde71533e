/*
 * A road vertex that carries its owning road, an opacity and a per-point width, plus two helper
 * points created with this vertex as their owner.
 */
using System.ComponentModel;
using Editor.Utils;

#nullable enable

namespace MissionEditor.Objects.Roads
{
  public class RoadPoint : PointF
  {
    private Road _parent;
    public RoadPoint(Road parent)
    {
      _p1 = new WidthRoadPoint(this);
      _p2 = new WidthRoadPoint(this);
      _parent = parent;
    }

    /// <summary>
    /// Copies the coordinates, opacity and width from point, but builds fresh P1 and P2 helpers and
    /// binds to the given parent instead of point's.
    /// </summary>
    public RoadPoint(Road parent, RoadPoint point)
    {
      _p1 = new WidthRoadPoint(this);
      _p2 = new WidthRoadPoint(this);
      _parent = parent;
      _x = point._x;
      _y = point._y;
      Opacity = point.Opacity;
      Width = point.Width;
    }

    private float _opacity = 1.0f;

    [Description ("Прозрачность точки дороги [0..1]")]
    public float Opacity
    {
      get => _opacity;
      set => _opacity = value;
    }

    /// <summary>
    /// The default of -1 stands for using the road's own width, as the description states.
    /// </summary>
    private float _width = -1.0f;
    [Description ("Ширина дороги в точке (в метрах). Если -1, то берется ширина самой дороги")]
    public float Width
    {
      get => _width;
      set => _width = value;
    }

    private WidthRoadPoint _p1;
    [Browsable (false)]
    public WidthRoadPoint P1 => _p1;

    private WidthRoadPoint _p2;
    [Browsable (false)]
    public WidthRoadPoint P2 => _p2;

    [Browsable (false)]
    public Road Parent => _parent;
  }
}
