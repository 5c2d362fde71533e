/*
 * Rotates a point about a centre by applying the rotation matrix to its offset from the centre, so
 * in a y-up frame a positive angle turns counterclockwise; for example (1,0) about (0,0) by π/2
 * gives about (0,1).
 */
using System;
using Editor.Math2D;

namespace Editor.Math2D
{
  public class Algorithm
  {
    //Поворачивает точку (xPoint, yPoint) вокруг центра (xCenter, yCenter) на угол
    public static Point2D RotatePoint(float xPoint, float yPoint, float xCenter, float yCenter, double angleRad)
    {
      return new Point2D(
        (float)(xCenter + Math.Cos(angleRad) * (xPoint - xCenter) - Math.Sin(angleRad) * (yPoint - yCenter)),
        (float)(yCenter + Math.Sin(angleRad) * (xPoint - xCenter) + Math.Cos(angleRad) * (yPoint - yCenter))
      );

    }
  }
}
