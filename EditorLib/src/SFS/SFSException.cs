/*
 * Application exception for the SFS code, with an optional message.
 */
using System;

namespace Editor.SFS
{
    class SFSException : System.ApplicationException

    {
        public SFSException()
            : base()
        {
        }

        public SFSException(string s)
            : base(s)
        {
        }
    }
}
