// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Vector2): the 2D vector maths the editor
// calls, computed for real.
using System;

namespace Microsoft.DirectX
{
    /// <summary>
    /// Two-component vector.
    /// </summary>
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float valueX, float valueY)
        {
            X = valueX;
            Y = valueY;
        }

        /// <summary>
        /// The zero vector.
        /// </summary>
        public static Vector2 Empty
        {
            get { return new Vector2(0, 0); }
        }

        public static Vector2 operator +(Vector2 left, Vector2 right)
        {
            return new Vector2(left.X + right.X, left.Y + right.Y);
        }

        public static Vector2 operator -(Vector2 left, Vector2 right)
        {
            return new Vector2(left.X - right.X, left.Y - right.Y);
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        public float LengthSq()
        {
            return X * X + Y * Y;
        }

        /// <summary>
        /// Makes this vector one unit long; a zero vector stays zero.
        /// </summary>
        public void Normalize()
        {
            float length = Length();
            if (length > 0)
            {
                X /= length;
                Y /= length;
            }
        }

        /// <summary>
        /// Multiplies both components by <paramref name="scalingFactor"/>.
        /// </summary>
        public void Scale(float scalingFactor)
        {
            X *= scalingFactor;
            Y *= scalingFactor;
        }

        public static float Dot(Vector2 left, Vector2 right)
        {
            return left.X * right.X + left.Y * right.Y;
        }
    }
}
