// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Vector3): only the zero vector that the
// sprite calls pass.

namespace Microsoft.DirectX
{
    /// <summary>
    /// Three-component vector.
    /// </summary>
    public struct Vector3
    {
        /// <summary>
        /// The zero vector.
        /// </summary>
        public static Vector3 Empty
        {
            get { return new Vector3(); }
        }
    }
}
