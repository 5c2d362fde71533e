/*
 * Stores a segment as four public coordinates and offers its length, a NaN check and a point hit
 * test with a tolerance. Point1 and Point2 build a new Point2D on every read.
 */
using System;

namespace Editor.Math2D
{
  public class Segment
  {
    public float _x1;
    public float _y1;
    public float _x2;
    public float _y2;

    public Point2D Point1
    {
      get
      {
        return new Point2D(_x1, _y1);
      }
    }

    public Point2D Point2
    {
      get
      {
        return new Point2D(_x2, _y2);
      }
    }
    
    public Segment()
    {
    }

    public Segment(float x1, float y1, float x2, float y2) : this()
    {
      Set(x1, y1, x2, y2);      
    }

    public void Set(float x1, float y1, float x2, float y2)
    {
      _x1 = x1;
      _y1 = y1;
      _x2 = x2;
      _y2 = y2;
    }

    public static Segment Create(Point2D p1, Point2D p2)
    {      
      return new Segment(p1.X, p1.Y, p2.X, p2.Y);
    }

    /// <summary>
    /// Tests the bounding box grown by minD first, then the perpendicular distance to the infinite
    /// line, so the accepted zone has square ends. For example, (0,0)-(10,0) with point (5,0.5) and
    /// minD 1 gives fDistC = 5/10 = 0.5, which is inside.
    /// </summary>
    public bool ContainsPoint(float x, float y, float minD)
    {
      if (minD < 0) throw new ArgumentException("minD must be >= 0");
      bool acceptable = (x >= Math.Min(_x2, _x1) - minD && x <= Math.Max(_x2, _x1) + minD)
        && (y >= Math.Min(_y2, _y1) - minD && y <= Math.Max(_y2, _y1) + minD);

      if (acceptable)
      {
        float AminusBx = _x2 - _x1;
        float AminusBy = _y2 - _y1;
        float ABLength = (float)Math.Sqrt((AminusBx * AminusBx) + (AminusBy * AminusBy));

        // A segment no longer than minD accepts any point that passed the box test. This check
        // also avoids dividing by a zero length.
        if (ABLength <= minD + Single.Epsilon)     
          return true;
        
        // (DistX, DistY) is a normal to the segment with length ABLength, so the dot product
        // divided by that length is the signed distance.
        float DistX = AminusBy;
        float DistY = -AminusBx;
      
        float fDistXAC = _x1 - x;
        float fDistYAC = _y1 - y;
        float fDistC = ((fDistXAC) * DistX + (fDistYAC) * DistY) / ABLength;
        if (fDistC >= -minD && fDistC <= minD)
          return true;        
      }       

      return false;
    }

    public float Length()
    {
      return Length(_x1, _y1, _x2, _y2);
    }

    public bool IsNan()
    {
      return float.IsNaN(_x1) || float.IsNaN(_y1) || float.IsNaN(_x2) || float.IsNaN(_y2);
    }

    public static float Length(float x1, float y1, float x2, float y2)
    {
      float dx = x1 - x2;
      float dy = y1 - y2;

      return (float)Math.Sqrt(dx*dx + dy*dy);
    }    

    public Point2D CrossPoint(Segment other)
    {
      Point2D result = null;
      return result;
    }
  }
}
