namespace Editor.Math2D
{
  /// <summary>
  /// Immutable point; Sum and Sub return new instances.
  /// </summary>
  public class Point2D
  {
    private float x;
    private float y;

    public Point2D(float x, float y)
    {
      this.x = x;
      this.y = y;
    }

    public float X
    {
      get { return x; }
    }

    public float Y
    {
      get { return y; }
    }

    // (n, m) -> (n + a, m + b). 
    // if v = (a,b)
    public Point2D Sum(Vector2D v)
    {
      return new Point2D(x + v.A, y + v.B);
    }

    // (n, m) -> (n - a, m - b).
    // if v = (a,b)
    public Point2D Sub(Vector2D v)
    {
      return new Point2D(x - v.A, y - v.B);
    }
 }
}
