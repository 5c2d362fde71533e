/*
 * Provides two integer helpers and a command-file runner. CmdFile.Exec reads a file under WW2_DATA
 * line by line through SFSReader and joins lines that end in a backslash. It then turns escapes
 * into control characters and passes each command to ExecCommand, which forwards only commands
 * whose first word is sfs to CmdSfs.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;

using Editor.Configuration.WW2Project;
using Editor.SFS;

namespace Editor.Utils {
  public static class MathLib {
    /// <summary>
    /// Steps by whole turns, so 725 becomes 5 and -90 becomes 270; each full turn costs one loop
    /// pass.
    /// </summary>
    public static int AngleClamp360(int angle) {
      for (; angle >= 360; angle -= 360) { }
      for (; angle < 0; angle += 360) { }
      return angle;
    }
    public static int Clamp(int value, int min, int max) {
      if (value < min) {
        value = min;
      } else if (value > max) {
        value = max;
      }
      return value;
    }
  }
  public static class CmdFile {
    public static bool Exec(string fileName) {
      bool res = true;
      try {
        string fPath = WW2Options.Instance.Path.WW2_DATA;
        using (SFSReader sr = new SFSReader(Path.Combine(fPath, fileName))) {
          StringBuilder buf = new StringBuilder();
          while (true) {
            string line = sr.ReadLine();
            if (line == null) break;
            if (line.Length == 0) continue;
            if (line.StartsWith("#")) continue;
            buf.Append(line);

            bool breakNow = false;
            // Scans back past trailing spaces. A final backslash becomes a space and the next line
            // is appended, so "a \" followed by "b" becomes "a  b".
            for (int i = (buf.Length - 1); i>=0; i--) {
              if (buf[i] == '\\') {
                buf[i] = ' ';
                breakNow = true;
                break;
              } else if (buf[i] != ' ') {
                break;
              }
            }
            if (breakNow) {
              continue;
            }
            // The blanked @ becomes leading space, which ExecCommand drops when splitting.
            if (buf[0] == '@') {
              buf[0] = ' ';
            }
            string cmd = GetStr(buf);
            res = ExecCommand(cmd);
            // A failed command is logged but later commands still run, and the result reflects
            // only the last command.
            if (!res) {
              Trace.TraceError("CmdFile.Exec(): Execution of file " + fileName + " was broken");
              Trace.TraceError("command failed: " + cmd);
            }
            buf.Remove(0, buf.Length);
          }
        }
      } catch (FileNotFoundException) {
        Trace.TraceError("CmdFile.Exec(): File " + fileName + " not found");
        res = false;
      }
      return res;
    }

    private static string GetStr(StringBuilder buf) {
      for (int i = 0; i < buf.Length; i++) {
        if (buf[i] == '\\') {
          // A trailing backslash is kept, \s is left as is, and \n, \r, \t and \f each collapse
          // into one control character.
          if (i + 1 >= buf.Length) continue;
          switch (buf[i + 1]) {
            case 's':
              break;
            case 'n':
              buf[i] = '\n';
              buf.Remove(i + 1, 1);
              break;
            case 'r':
              buf[i] = '\r';
              buf.Remove(i + 1, 1);
              break;
            case 't':
              buf[i] = '\t';
              buf.Remove(i + 1, 1);
              break;
            case 'f':
              buf[i] = '\f';
              buf.Remove(i + 1, 1);
              break;
          }
        }
      }

      return buf.ToString();
    }
    private static bool ExecCommand(string cmd) {
      string[] words = cmd.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
      // Empty commands, and any command whose first word is not sfs, count as success.
      return (words.Length <= 0) || 
        !words[0].Equals("sfs", StringComparison.InvariantCultureIgnoreCase) || CmdSfs.Exec(words);
    }
  }
}
