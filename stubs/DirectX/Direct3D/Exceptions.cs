// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D): the two Direct3D errors the
// editor catches or throws.
using System;

namespace Microsoft.DirectX.Direct3D
{
    /// <summary>
    /// The device is lost and must be reset before it draws again.
    /// </summary>
    public class DeviceLostException : ApplicationException
    {
    }

    /// <summary>
    /// A call was made in a state that does not allow it.
    /// </summary>
    public class InvalidCallException : ApplicationException
    {
        public InvalidCallException()
        {
        }

        public InvalidCallException(string message)
            : base(message)
        {
        }
    }
}
