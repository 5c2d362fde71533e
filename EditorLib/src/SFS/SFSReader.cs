/*
 * StreamReader over an SFSStream opened from a path, optionally passed through KryptoInputFilter
 * with a key array and read with a given encoding.
 */
using System.IO;
using System.Text;

namespace Editor.SFS
{
    internal class SFSReader : StreamReader
    {
        public SFSReader(string path) : base(new SFSStream(path))
        {
        }

        public SFSReader(string path, Encoding encoding) : base(new SFSStream(path), encoding)
        {
        }

        public SFSReader(string path, Encoding encoding, int[] kryptoKey) : base(new KryptoInputFilter(new SFSStream(path), kryptoKey), encoding)
        {
        }

        public SFSReader(string path, int[] kryptoKey) : base(new KryptoInputFilter(new SFSStream(path), kryptoKey))
        {
        }
    }
}
