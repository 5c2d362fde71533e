/*
 * Starts a game executable with a campaign and a mission. The first name in appNames that exists
 * as a file in the full path of appDir is used, and it runs with that directory as its working
 * directory. The names go in as quoted -campaign and -mission options. A localized
 * ApplicationException is thrown when no candidate exists.
 */
using System.Windows.Forms;
using System;
using System.Diagnostics;
using System.IO;

namespace MissionGen.Objects
{
  public static class Launcher
  {
    public static void Do(string appDir, string[] appNames, string campaignName, string missionName)
    {
      string fullAppDir = Path.GetFullPath(appDir);
      string fullAppToRun = null;

      foreach (string appName in appNames)
      {
        string test = Path.Combine(fullAppDir, appName);
        if (File.Exists(test))
        {
          fullAppToRun = test;
          break;
        }
      }

      if (fullAppToRun == null)
        throw new ApplicationException(WW2WizardAdditionalLocalization.MissionGenerator_ErrorAppNotFound);

      Process proc = new Process();
      proc.StartInfo.FileName = fullAppToRun;
      proc.StartInfo.Arguments = "-campaign " + QuoteArgument(campaignName) + " -mission " + QuoteArgument(missionName);
      proc.StartInfo.WorkingDirectory = fullAppDir;
      proc.Start();
    }

    /// <summary>
    /// Escapes inner quotes and doubles a trailing backslash so it cannot escape the closing quote:
    /// ab\ becomes "ab\\", and null becomes "".
    /// </summary>
    private static string QuoteArgument(string value)
    {
      string text = value ?? string.Empty;
      text = text.Replace("\"", "\\\"");
      if (text.EndsWith("\\"))
        text += "\\";
      return "\"" + text + "\"";
    }
  }
}
