using System.IO;

namespace Editor.SFS
{
    /// <summary>
    /// Read-only stream over a file of the game folder, named by a path relative to the working
    /// folder. Files packed into the game's archives are not read.
    /// </summary>
    public class SFSStream : FileStream
    {
        public SFSStream(string path) : base(path, FileMode.Open, FileAccess.Read, FileShare.Read)
        {
        }

        public static bool Exists(string path)
        {
            return File.Exists(path);
        }
    }
}
