// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Matrix): the 2D transformation builders the
// renderer calls, computed as D3DX does (row vectors, v * M).
using System;

namespace Microsoft.DirectX
{
    /// <summary>
    /// 4x4 matrix.
    /// </summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        /// <summary>
        /// Scaling, then rotation about <paramref name="rotationCenter"/>, then translation.
        /// </summary>
        public static Matrix AffineTransformation2D(float scaling, Vector2 rotationCenter, float rotation, Vector2 translation)
        {
            Matrix m = Scaling(scaling, scaling);
            m = Multiply(m, Translation(-rotationCenter.X, -rotationCenter.Y));
            m = Multiply(m, RotationZ(rotation));
            m = Multiply(m, Translation(rotationCenter.X, rotationCenter.Y));
            return Multiply(m, Translation(translation.X, translation.Y));
        }

        /// <summary>
        /// Scaling about <paramref name="scalingCenter"/> along axes turned by
        /// <paramref name="scalingRotation"/>, then rotation about <paramref name="rotationCenter"/>,
        /// then translation.
        /// </summary>
        public static Matrix Transformation2D(Vector2 scalingCenter, float scalingRotation, Vector2 scaling, Vector2 rotationCenter, float rotation, Vector2 translation)
        {
            Matrix m = Translation(-scalingCenter.X, -scalingCenter.Y);
            m = Multiply(m, RotationZ(-scalingRotation));
            m = Multiply(m, Scaling(scaling.X, scaling.Y));
            m = Multiply(m, RotationZ(scalingRotation));
            m = Multiply(m, Translation(scalingCenter.X, scalingCenter.Y));
            m = Multiply(m, Translation(-rotationCenter.X, -rotationCenter.Y));
            m = Multiply(m, RotationZ(rotation));
            m = Multiply(m, Translation(rotationCenter.X, rotationCenter.Y));
            return Multiply(m, Translation(translation.X, translation.Y));
        }

        /// <summary>
        /// These helpers are private and work only in two dimensions. Managed DirectX has public
        /// Matrix.Scaling, Translation, RotationZ and Multiply members, and its Scaling and
        /// Translation also take a z component.
        /// </summary>
        private static Matrix Scaling(float x, float y)
        {
            Matrix m = new Matrix();
            m.M11 = x;
            m.M22 = y;
            m.M33 = 1;
            m.M44 = 1;
            return m;
        }

        private static Matrix Translation(float x, float y)
        {
            Matrix m = Scaling(1, 1);
            m.M41 = x;
            m.M42 = y;
            return m;
        }

        private static Matrix RotationZ(float angle)
        {
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            Matrix m = Scaling(cos, cos);
            m.M12 = sin;
            m.M21 = -sin;
            return m;
        }

        private static Matrix Multiply(Matrix a, Matrix b)
        {
            Matrix r = new Matrix();
            r.M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41;
            r.M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42;
            r.M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43;
            r.M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44;
            r.M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41;
            r.M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42;
            r.M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43;
            r.M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44;
            r.M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41;
            r.M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42;
            r.M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43;
            r.M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44;
            r.M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41;
            r.M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42;
            r.M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43;
            r.M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44;
            return r;
        }
    }
}
