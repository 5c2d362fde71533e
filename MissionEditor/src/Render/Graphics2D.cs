/*
 * Static 2D helpers for drawing with a Direct3D Line, plus point-rotation and angle math in
 * radians. Each shape becomes one Vector2 array drawn by a single Line.Draw call, which joins
 * consecutive points. Closed shapes therefore repeat their first point at the end. Circles are
 * skipped when their centre lies outside the device's scissor rectangle.
 */
using System;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;

namespace MissionEditor.Render
{
	public static class Graphics2D
	{
		public static void DrawLine(Line line, float X1, float Y1, float X2, float Y2, Color color)
		{
			Vector2[] points = new Vector2[2];
			points[0].X = X1;
			points[0].Y = Y1;
			points[1].X = X2;
			points[1].Y = Y2;
			line.Draw(points, color);
		}

		/// <summary>
		/// Polar form: draws from (X,Y) a segment of length R at the given angle. For example, R=10
		/// and angle=π/2 end at (X, Y+10).
		/// </summary>
		public static void DrawLine(Line line, float X, float Y, float R, double angle, Color color)
		{
			DrawLine(line, X, Y,
				X + (float)(R * System.Math.Cos(angle)),
				Y + (float)(R * System.Math.Sin(angle)),
				color);
		}

		/// <summary>
		/// Returns the point at distance R from the centre in direction angleRad; no existing point
		/// is rotated.
		/// </summary>
		public static Vector2 Rotate(float xCenter, float yCenter, float R, double angleRad)
		{
			return new Vector2(xCenter + (float)(R * System.Math.Cos(angleRad)),
				yCenter + (float)(R * System.Math.Sin(angleRad)));
		}

        /// <summary>
        /// По умолчанию вращает точку относительно
        /// (0,0)
        /// </summary>
		public static Vector2 RotatePoint(float xPoint, float yPoint, double angleRad)
		{
			// Standard rotation matrix. For example, (1,0) rotated by π/2 gives about (0,1), with
			// tiny residue from Cos.
			return new Vector2((float)(System.Math.Cos(angleRad) * xPoint - System.Math.Sin(angleRad) * yPoint),
				(float)(System.Math.Sin(angleRad) * xPoint + System.Math.Cos(angleRad) * yPoint));
		}


        /// <summary>
        /// Вращает точку относительно
        /// (xCenter,yCenter)
        /// </summary>
        public static Vector2 RotatePoint(float xPoint, float yPoint, float xCenter, float yCenter, double angleRad)
        {
            return new Vector2((float)(xCenter + System.Math.Cos(angleRad) * (xPoint - xCenter) - System.Math.Sin(angleRad) * (yPoint - yCenter)),
                (float)(yCenter + System.Math.Sin(angleRad) * (xPoint - xCenter) + System.Math.Cos(angleRad) * (yPoint - yCenter)));
        }

        /// <summary>
        /// Вычисляет угол(радианы) между вектором V1 и вектором V2
        /// </summary>
        public static float VectorAngle(Vector2 v1, Vector2 v2)
        {
            // Gives the unsigned angle in 0..π, so it does not tell which side v2 lies on. A
            // zero-length vector yields NaN.
            return (float)Math.Acos(Vector2.Dot(v1, v2) / (v1.Length() * v2.Length()));
        }

		public static void DrawRect(Line line, float Left, float Top, float Width, float Height, Color color)
		{
			// The fifth point repeats the first so the outline closes.
			Vector2[] points = new Vector2[5];
			points[0].X = Left;
			points[0].Y = Top;

			points[1].X = Left + Width;
			points[1].Y = Top;

			points[2].X = Left + Width;
			points[2].Y = Top + Height;

			points[3].X = Left;
			points[3].Y = Top + Height;

			points[4].X = Left;
			points[4].Y = Top;

			line.Draw(points, color);
		}

        /// <summary>
        /// Отрисовывает прямоугольник, повернутый относительно центра.
        /// </summary>
        public static void DrawRect(Line line, float Left, float Top, float Width, float Height, float angleRad, Color color)
        {
            Vector2[] points = new Vector2[5];
            points[0].X = Left;
            points[0].Y = Top;
            // Each corner is rotated about the centre (Left+Width/2, Top+Height/2), so the
            // rectangle turns in place.
            points[0] = Graphics2D.RotatePoint(points[0].X, points[0].Y, Left + Width / 2, Top + Height / 2, angleRad);

            points[1].X = Left + Width;
            points[1].Y = Top;
            points[1] = Graphics2D.RotatePoint(points[1].X, points[1].Y, Left + Width / 2, Top + Height / 2, angleRad);

            points[2].X = Left + Width;
            points[2].Y = Top + Height;
            points[2] = Graphics2D.RotatePoint(points[2].X, points[2].Y, Left + Width / 2, Top + Height / 2, angleRad);

            points[3].X = Left;
            points[3].Y = Top + Height;
            points[3] = Graphics2D.RotatePoint(points[3].X, points[3].Y, Left + Width / 2, Top + Height / 2, angleRad);

            points[4].X = Left;
            points[4].Y = Top;
            points[4] = Graphics2D.RotatePoint(points[4].X, points[4].Y, Left + Width / 2, Top + Height / 2, angleRad);
            line.Draw(points, color);
        }

		public static void DrawRect(Line line, RectangleF rect, Color color)
		{
			DrawRect(line, rect.Left, rect.Top, rect.Width, rect.Height, color);
		}

		/// <summary>
		/// Shared buffer reused between calls. It is reallocated only when the segment count
		/// changes.
		/// </summary>
		private static Vector2[] tmpDrawCircleVTS = new Vector2[200];
		public static void DrawCircle(Line line, float xCenter, float yCenter, float R, int nSegments, Color color)
		{
			Rectangle clipRect = line.Device.ScissorRectangle;

			// Only the centre is tested. A circle whose centre is outside the scissor rectangle is
			// not drawn, even if part of its outline would be visible.
			if ( clipRect.Contains((int)xCenter, (int)yCenter))
			{
				if (tmpDrawCircleVTS.Length != (nSegments + 1))
				{
					tmpDrawCircleVTS = new Vector2[nSegments + 1];
				}

				double angle = 0;
				// nSegments+1 points are made: the last lands at 2π, on the first point, which
				// closes the circle. For example, nSegments=4 gives points at 0, π/2, π, 3π/2 and
				// 2π.
				for (int i = 0; i <= nSegments; i++)
				{
					tmpDrawCircleVTS[i].X = xCenter + (float)(R * System.Math.Cos(angle));
					tmpDrawCircleVTS[i].Y = yCenter + (float)(R * System.Math.Sin(angle));
					angle += (2 * System.Math.PI) / nSegments;
				}
				line.Draw(tmpDrawCircleVTS, color);
			}
		}

		public static void DrawFilledCircle(Line line, float xCenter, float yCenter, float R, int nSegments, Color color)
		{
			Rectangle clipRect = line.Device.ScissorRectangle;

			if ( clipRect.Contains((int)xCenter, (int)yCenter)  )
			{
				// Fills by drawing concentric outlines every half unit from radius 0 to R. For
				// example, R=2 draws radii 0, 0.5, 1, 1.5 and 2.
				for (float i = 0; i <= R; i += 0.5f)
				{
					DrawCircle(line, xCenter, yCenter, i, nSegments, color);
				}
			}
		}
	}
}
