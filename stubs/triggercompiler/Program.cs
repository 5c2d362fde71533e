// Stand-in for the game's trigger compiler (triggercompiler.exe in the game folder). It knows no
// keywords of the game's trigger language and compiles nothing: "getkeywords" prints the four
// section headers with no keywords, and a mission path is only checked for its trigger file.
using System;
using System.IO;

namespace TriggerCompiler
{
	static class Program
	{
		/// <summary>
		/// The trigger file of a mission folder.
		/// </summary>
		const string TriggerFileName = "trigger.ini";

		static int Main(string[] args)
		{
			string arg = string.Join(" ", args).Trim().Trim('"');
			if (arg.Length == 0)
			{
				Console.WriteLine("usage: triggercompiler getkeywords | \"<mission folder or file>\"");
				return 1;
			}
			if (arg.Equals("getkeywords", StringComparison.InvariantCultureIgnoreCase))
			{
				Console.WriteLine("<<CONSTANTS:>>");
				Console.WriteLine("<<FUNCTIONS:>>");
				Console.WriteLine("<<SYSTEMWORDS:>>");
				Console.WriteLine("<<PROCS:>>");
				return 0;
			}

			string path = arg.Replace('\\', Path.DirectorySeparatorChar);
			string folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
			if (string.IsNullOrEmpty(folder) || !File.Exists(Path.Combine(folder, TriggerFileName)))
			{
				Console.WriteLine("error: no " + TriggerFileName + " in mission folder " + arg);
				return 1;
			}
			return 0;
		}
	}
}
