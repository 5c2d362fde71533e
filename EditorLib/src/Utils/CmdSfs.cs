using System.Diagnostics;

namespace Editor.Utils {
  /// <summary>
  /// The "sfs" command of command files, which mounts the game's packed archives.
  /// </summary>
  public static class CmdSfs {
    /// <summary>
    /// words[0] is "sfs". The packed archives are encrypted and no decoder is available, so the
    /// command is traced and reported as failed; the game's files are read from its folders.
    /// </summary>
    public static bool Exec(string[] words) {
      Trace.TraceError("sfs: packed archives cannot be mounted: " + string.Join(" ", words));
      return false;
    }
  }
}
