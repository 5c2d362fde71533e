/*
 * Runs the trigger compiler from the game data folder to fetch keyword lists and to check
 * missions. InitKeywords runs it with getkeywords and reads the output line by line, where marker
 * lines switch which static list receives the following words. CheckMission passes a quoted
 * mission path and returns the whole output as text. Both go through Launch.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Editor.Configuration.WW2Project;

namespace Editor.JavaClasses {

  public class TriggerManager {
    private enum KeywordType { UNKNOWN, CONSTANT, FUNCTION, SYSWORD, PROC }

    private const string COMPILER_PROGRAM = "triggercompiler.exe";
    private const string COMPILER_ARGPREFIX = "";

    public const string mainGameTrigger = "init";

    public const string CMD_GET_KEYWORDS = "getkeywords";
    public const string KEYWORDS_CONSTANTS = "<<CONSTANTS:>>";
    public const string KEYWORDS_FUNCTIONS = "<<FUNCTIONS:>>";
    public const string KEYWORDS_SYSTEMWORDS = "<<SYSTEMWORDS:>>";
    public const string KEYWORDS_PROCS = "<<PROCS:>>";

    private IList _triggerList;
    private Hashtable _triggerMap;
    private IList _triggerContextRunning;
    private IList _triggerContextList;
    private Hashtable _triggerContextMap;
    private string _triggerFileName;
    private bool _initGame;

    private static readonly IList<String> _constants = new List<String>();
    private static readonly IList<String> _functions = new List<String>();
    private static readonly IList<String> _syswords = new List<String>();
    private static readonly IList<String> _procs = new List<String>();

    private TriggerManager() {
    }

    public static void InitKeywords() {
      // The lists are cleared before launching, so a failed start leaves them empty rather than
      // holding an older set.
      _constants.Clear();
      _functions.Clear();
      _syswords.Clear();
      _procs.Clear();
      StreamReader sr = Launch(CMD_GET_KEYWORDS);
      if (sr == null) {
        return;
      }
      // Lines before the first marker have the UNKNOWN type and are dropped by the switch. Markers
      // match ignoring case, and empty lines are skipped. Example: the lines "<<FUNCTIONS:>>",
      // "foo", "<<PROCS:>>", "bar" put foo into Functions and bar into Procs.
      KeywordType currentType = KeywordType.UNKNOWN;
      string str;
      using (sr) {
        while (!sr.EndOfStream) {
          str = sr.ReadLine();
          if (str == null || str.Length == 0) {
            continue;
          }
          if (str.Equals(KEYWORDS_CONSTANTS, StringComparison.InvariantCultureIgnoreCase)) {
            currentType = KeywordType.CONSTANT;
          } else if (str.Equals(KEYWORDS_FUNCTIONS, StringComparison.InvariantCultureIgnoreCase)) {
            currentType = KeywordType.FUNCTION;
          } else if (str.Equals(KEYWORDS_SYSTEMWORDS, StringComparison.InvariantCultureIgnoreCase)) {
            currentType = KeywordType.SYSWORD;
          } else if (str.Equals(KEYWORDS_PROCS, StringComparison.InvariantCultureIgnoreCase)) {
            currentType = KeywordType.PROC;
          } else {
            switch (currentType) {
            case KeywordType.CONSTANT:
              _constants.Add(str);
              break;
            case KeywordType.FUNCTION:
              _functions.Add(str);
              break;
            case KeywordType.SYSWORD:
              _syswords.Add(str);
              break;
            case KeywordType.PROC:
              _procs.Add(str);
              break;
            }
          }
        }
      }
    }

    public static IList<String> Constants {
      get { return _constants; }
    }

    public static IList<String> Functions {
      get { return _functions; }
    }

    public static IList<String> Syswords {
      get { return _syswords; }
    }

    public static IList<String> Procs {
      get { return _procs; }
    }

    public static string CheckMission(string missionFullPath) {
      // The path is joined under WW2_DATA and wrapped in quotes so that spaces stay within one
      // argument. Null comes back when the compiler cannot be started.
      string progParams = "\"" + Path.Combine(WW2Options.Instance.Path.WW2_DATA, missionFullPath) + "\"";
      StreamReader sr = Launch(progParams);
      if (sr == null) {
        return null;
      }
      // ReadToEnd blocks until the compiler closes its output.
      string res = sr.ReadToEnd();
      sr.Dispose();
      return res;
    }

    /// <summary>
    /// Returns the compiler's redirected standard output, or null if Start throws
    /// InvalidOperationException or Win32Exception. The caller owns the reader and must dispose it.
    /// </summary>
    private static StreamReader Launch(string cmdParams) {
      using (System.Diagnostics.Process pr = new System.Diagnostics.Process()) {
        System.Diagnostics.ProcessStartInfo prInfo = pr.StartInfo;
        // The program is looked up in WW2_DATA and also runs with that folder as its working
        // directory.
        prInfo.FileName = Path.GetFullPath(Path.Combine(WW2Options.Instance.Path.WW2_DATA, COMPILER_PROGRAM));
        prInfo.Arguments = " " + cmdParams;
        // Redirecting standard output requires UseShellExecute to be false. Error output is not
        // captured.
        prInfo.RedirectStandardOutput = true;
        prInfo.RedirectStandardError = false;
        prInfo.UseShellExecute = false;
        prInfo.WorkingDirectory = Path.GetFullPath(WW2Options.Instance.Path.WW2_DATA);
        prInfo.CreateNoWindow = true;
        try {
          pr.Start();
        } catch (InvalidOperationException) {
          return null;
        } catch (System.ComponentModel.Win32Exception) {
          return null;
        }
        return pr.StandardOutput;
      }
    }

  }
}
