// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.GraphicsStream): the address of a locked
// texture level, valid until the level is unlocked.
using System;

namespace Microsoft.DirectX
{
    /// <summary>
    /// Memory of a locked resource.
    /// </summary>
    public class GraphicsStream
    {
        private readonly IntPtr _data;

        internal GraphicsStream(IntPtr data)
        {
            _data = data;
        }

        /// <summary>
        /// Address of the first byte of the locked memory.
        /// </summary>
        public IntPtr InternalData
        {
            get { return _data; }
        }
    }
}
