/*
 * Immutable 2D vector whose Mul and Normalize return new instances. Normalize on a zero vector
 * divides 0 by 0 and yields NaN components.
 */
using System;

namespace Editor.Math2D
{
  public class Vector2D
  {
    private float a;
    private float b;

    public float A
    {
      get { return a; }
    }

    public float B
    {
      get { return b; }
    }

    public Vector2D(float a, float b)
    {
      this.a = a;
      this.b = b;
    }

    public Vector2D(Point2D p1, Point2D p2)
    {
      // The vector points from p1 to p2.
      a = p2.X - p1.X;
      b = p2.Y - p1.Y;
    }

    public float Length()
    {
      return (float)Math.Sqrt(a*a + b*b);
    }

    public Vector2D Normalize()
    {
      float length = Length();

      return new Vector2D(a / length, b / length);
    }

    public Vector2D Mul(float k)
    {
      return new Vector2D(a * k, b * k);
    }
  }
}
