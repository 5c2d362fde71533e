/*
 * Represents a line as a*x + b*y + c = 0, where every factory that takes points or a segment ends
 * in the four-coordinate Create. SegmentCrossing classifies two segments using cross products and
 * returns a flag kind plus the crossing point. SegmentCrossingRect runs SegmentCrossing against
 * each edge of a rectangle to find where a segment meets it.
 */
using System;
using System.Drawing;

namespace Editor.Math2D
{
  public class Line2D
  {
    /// <summary>
    /// Each kind is a single bit, so callers can test membership with masks such as
    /// SegmentsHasIntersection.
    /// </summary>
    public enum LineCrossType 
    { 
      Parallel = 1,
      SameLine = 1 << 1,
      OnBounds = 1 << 2,
      InBounds = 1 << 3,
      OutBounds = 1 << 4,

      //Утилитные значения
      SegmentsHasIntersection = OnBounds | InBounds,
      /// <summary>
      /// LinesHasIntersection covers every kind where the infinite lines meet, whether inside or
      /// outside the segments.
      /// </summary>
      LinesHasIntersection = SegmentsHasIntersection | OutBounds,
    }

    private float a;
    private float b;
    private float c;

    public float A
    {
      get { return a; }
    }

    public float B
    {
      get { return b; }
    }

    public float C
    {
      get { return c; }
    }

    public Line2D(float a, float b, float c)
    {
      this.a = a;
      this.b = b;
      this.c = c;

      // Only the all-zero triple is rejected; a=b=0 with a non-zero c is accepted.
      if (a == 0 && b == 0 && c == 0)
        throw new ArgumentException("at least one argument must be non zero");
    }
    
    public static Line2D Create(float a, float b, float c)
    {
      Line2D result = new Line2D(a, b, c);
      return result;
    }

    /// <summary>
    /// Uses b = x1-x2, so a*x + b*y + c = 0 holds on the line. For example, (0,0)-(1,1) gives
    /// a=1, b=-1, c=0.
    /// </summary>
    public static Line2D Create(float x1, float y1, float x2, float y2)
    {
      float a = y2 - y1;
      float b = x1 - x2;
      // A second example: (0,1)-(2,1) gives a=0, b=-2, c=2, which is the line y=1. Two equal
      // points give 0,0,0, so the constructor throws.
      float c = y1 * (x2 - x1) - x1 * (y2 - y1);

      Line2D result = new Line2D(a, b, c);
      return result;
    }

    public static Line2D Create(Segment segment)
    {      
      return Create(segment.Point1, segment.Point2);
    }
     
    public static Line2D Create(Point2D p1, Point2D p2)
    {            
      return Create(p1.X, p1.Y, p2.X, p2.Y);
    }

    //Линия, проходящая через точку, в направлении направляющего вектора
    public static Line2D Create(float x, float y, Vector2D dir)
    {
      Point2D p1 = new Point2D(x, y);
      // A zero dir makes both points equal, so Create throws.
      Point2D p2 = p1.Sum(dir);
      return Create(p1, p2);
    }

    //Создает перпендикулярную линии line, проходящую через точку point
    public static Line2D CreatePerpendicularLine(Line2D line, Point2D point)
    {
      // This offset is (A,B), the same vector GetNormalVector returns.
      Vector2D normal = new Vector2D(line.A, line.B);
      // If the line has A=B=0, the two points coincide and Create throws.
      Point2D p2 = point.Sum(normal);
      return Create(point, p2);
    }

    public Vector2D GetNormalVector()
    {
      return new Vector2D(a, b);
    }

    public float ResolveByX(float x0)
    {
      // Returns y on the line for x0, and NaN for a vertical line (b=0). For the y=1 line above,
      // -(0*x0+2)/-2 = 1.
      if (b == 0)
        return float.NaN;
      return -(a * x0 + c) / b;
    }

    public float ResolveByY(float y0)
    {
      // Returns x on the line for y0, and NaN for a horizontal line (a=0).
      if (a == 0)
        return float.NaN;
      return -(b * y0 + c) / a;
    }
          
    public Point2D CrossPoint(Line2D other)
    {
      Point2D result = null;
      return result;
    }

    public struct LineCrossResult
    {
      public LineCrossType type;
      /// <summary>
      /// Left null for Parallel and SameLine results.
      /// </summary>
      public Point2D point;
    }

    //Пересечение с отрезком
    public static LineCrossResult SegmentCrossing(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
    {
      LineCrossResult result = new LineCrossResult();
      
      //Вычисляем произведение векторов
      double vect = (y2 - y1) * (x3 - x4) - (y3 - y4) * (x2 - x1);
      // vect is the cross product of the two direction vectors. vect_check and vect2 are cross
      // products with the offset from point 1 to point 3. Divided by vect, they give the parameter
      // along the second segment (razn1) and along the first segment (razn2).
      double vect_check = (y2 - y1) * (x3 - x1) - (y3 - y1) * (x2 - x1);
      double vect2 = (y3 - y1) * (x3 - x4) - (y3 - y4) * (x3 - x1);

      // When all three values are zero the segments are collinear. This is reported as SameLine
      // even if the segments do not overlap, and no point is set.
      if (vect == 0 && vect_check == 0 && vect2 == 0)
      {
        result.type = LineCrossType.SameLine;
        return result;
      }
      
      if (vect == 0)
      {
        result.type = LineCrossType.Parallel;
        return result;
      }

      double razn1 = vect_check / vect;
      double razn2 = vect2 / vect;                  
            
      // The point is taken on the first segment at razn2. For example, (0,0)-(2,0) with
      // (1,-1)-(1,1) gives vect=4, vect_check=2 and vect2=2, so both parameters are 0.5, the point
      // is (1,0) and the kind is InBounds.
      double x = x1 + (x2 - x1) * razn2;
      double y = y1 + (y2 - y1) * razn2;            

      result.point = new Point2D((float)x, (float)y);

      //Оба отрезка пересекаются внутренней точкой - проверка параметров обоих отрезков
      if (0 <= razn1 && razn1 <= 1 && 0 <= razn2 && razn2 <= 1)
      {        
        // Endpoint contact is detected by exact float equality, so a hit very close to an endpoint
        // reports InBounds.
        result.type = razn1 == 0 || razn1 == 1 || razn2 == 0 || razn2 == 1 ? LineCrossType.OnBounds : LineCrossType.InBounds;
      }
      else
      {
        result.type = LineCrossType.OutBounds;
      }
           
      return result;
    }

    public static Point2D SegmentCrossingRect(Segment seg, RectangleF rect)
    {
      Point2D result = null;
      LineCrossResult lineResult;
      lineResult = SegmentCrossing(seg._x1, seg._y1, seg._x2, seg._y2, rect.Left, rect.Top, rect.Right, rect.Top);
      // The mask test passes only for OnBounds and InBounds; Parallel, SameLine and OutBounds move
      // on to the next edge. Edges are tried top, bottom, left, then right, and the first hit is
      // returned rather than the nearest; the result is null if no edge is hit.
      if ((lineResult.type & LineCrossType.SegmentsHasIntersection) == lineResult.type)
      {
        result = lineResult.point;
      }
      else
      {
        lineResult = SegmentCrossing(seg._x1, seg._y1, seg._x2, seg._y2, rect.Left, rect.Top + rect.Height, rect.Right, rect.Top + rect.Height);
        if ((lineResult.type & LineCrossType.SegmentsHasIntersection) == lineResult.type)
        {
          result = lineResult.point;
        }
        else
        {
          lineResult = SegmentCrossing(seg._x1, seg._y1, seg._x2, seg._y2, rect.Left, rect.Top, rect.Left, rect.Top + rect.Height);
          if ((lineResult.type & LineCrossType.SegmentsHasIntersection) == lineResult.type)
          {
            result = lineResult.point;
          }
          else
          {
            lineResult = SegmentCrossing(seg._x1, seg._y1, seg._x2, seg._y2, rect.Right, rect.Top, rect.Right, rect.Top + rect.Height);
            if ((lineResult.type & LineCrossType.SegmentsHasIntersection) == lineResult.type)
            {
              result = lineResult.point;
            }
          }
        }
      }
      return result;
    }
  }
}
