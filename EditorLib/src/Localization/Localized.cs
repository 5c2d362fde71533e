/*
 * Loads localized unit, support and weather texts into one shared static table. Load reads three
 * files with a tab-separated serializer. For each file, LoadFile first tries the folder for the
 * current UI culture, then the supported cultures in their listed order, and skips the file
 * without error if none holds it. GetLocalDirName builds each folder path from the game data path,
 * "Data/Local/" and a per-language subfolder name.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Globalization;

using Editor.SFS;
using Editor.Configuration.WW2Project;


namespace Editor.Localization
{
	public static class Localized
	{
		/// <summary>
		/// All three files fill the same table, in this order.
		/// </summary>
		public static void Load()
		{
			ISerializer ser = new Serializer_TextWithTabs();
			LoadFile(ser, _table, "units.utf8");
			LoadFile(ser, _table, "supports.utf8");
			LoadFile(ser, _table, "weathers.utf8");
		}

		public static ILocalizationTable Table
		{
			get { return _table; }
		}

		private static void LoadFile(ISerializer serializer, ILocalizationTable table, string fileName)
		{
			// Example: with a UI culture of de-DE the de folder is tried first; if it lacks the
			// file, en is tried next, then ru and so on.
			string localized = GetLocFileName(Thread.CurrentThread.CurrentUICulture, fileName);
			if (localized == null)
				foreach (CultureInfo ci in _supportedCultures)
				{
					localized = GetLocFileName(ci, fileName);
					if (localized != null)
						break;
				}
			// No folder holds the file, so nothing is loaded and no error is raised.
			if (localized == null)
				return;
			serializer.LoadFromFile(localized, table);
		}

		private static string GetLocFileName(CultureInfo ci, string fileName)
		{
			string localDir = GetLocalDirName(ci);
			// An unsupported language has no folder, so the caller moves on to the next culture.
			if (localDir == null)
				return null;
			string localizedFileName = Path.Combine(localDir, fileName);
			if (!SFSStream.Exists(localizedFileName))
				return null;
			return localizedFileName;
		}

		public static string GetLocalDirName(CultureInfo ci)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Data/Local/");
			// Only the two-letter language code counts, so en-US and en-GB share one folder.
			string locname = ci.TwoLetterISOLanguageName;
			if (locname.Equals("en", StringComparison.InvariantCultureIgnoreCase))
			{
				sb.Append('e');
				sb.Append('n');
			}
			else if (locname.Equals("ru", StringComparison.InvariantCultureIgnoreCase))
			{
				// In each branch the folder name is built character by character from offsets
				// added to 'a'.
				int k = 'a';
				sb.Append((char)(k + 17));
				sb.Append((char)(k + 20));
			}
			else if (locname.Equals("pl", StringComparison.InvariantCultureIgnoreCase))
			{
				int k = 'a';
				sb.Append((char)(k + 15));
				sb.Append((char)(k + 14));
				sb.Append((char)(k + 11));
			}
			else if (locname.Equals("it", StringComparison.InvariantCultureIgnoreCase))
			{
				int k = 'a';
				sb.Append((char)(k + 8));
				sb.Append((char)(k + 19));
				sb.Append((char)(k));
			}
			else if (locname.Equals("es", StringComparison.InvariantCultureIgnoreCase))
			{
				int k = 'a';
				sb.Append((char)(k + 18));
				sb.Append((char)(k + 15));
				sb.Append((char)(k));
			}
			else if (locname.Equals("de", StringComparison.InvariantCultureIgnoreCase))
			{
				int k = 'a';
				sb.Append((char)(k + 6));
				sb.Append((char)(k + 4));
				sb.Append((char)(k + 17));
			}
			else if (locname.Equals("fr", StringComparison.InvariantCultureIgnoreCase))
			{
				int k = 'a';
				sb.Append((char)(k + 5));
				sb.Append((char)(k + 17));
			}
			else if (locname.Equals("zh", StringComparison.InvariantCultureIgnoreCase) 
			|| locname.Equals("zh-cht", StringComparison.InvariantCultureIgnoreCase)
			|| locname.Equals("zh-chs", StringComparison.InvariantCultureIgnoreCase))
			{
				int k = 'a';
				sb.Append((char)(k + 25));
				sb.Append((char)(k + 7));
			}
			else
				return null;
			return Path.Combine(WW2Options.Instance.Path.WW2_DATA, sb.ToString());
		}

		/// <summary>
		/// Fallback order that LoadFile uses when the UI culture's folder lacks a file.
		/// </summary>
		private static CultureInfo[] _supportedCultures = new CultureInfo[]
		{
			new CultureInfo("en"),
			new CultureInfo("ru"),
			new CultureInfo("pl"),
			new CultureInfo("it"), 
			new CultureInfo("es"),
			new CultureInfo("de"),
			new CultureInfo("fr"),
			new CultureInfo("zh-cht"), new CultureInfo("zh-chs")
		};

		private static ILocalizationTable _table = new LocalizationTable();
		public const string _shortTag = ".Short";
		public const string _supportPrefix = "Support.";
		public const string _weatherPrefix = "weather.";
	}
}
