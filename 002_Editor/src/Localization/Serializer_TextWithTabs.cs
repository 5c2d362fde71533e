namespace Editor.Localization
{
	using System;
	using System.IO;
	using System.Text;

	using Editor.SFS;

	/// <summary>
	/// Text tables in UTF-8 (*.utf8): one "key TAB value" line per string. In values a line
	/// break is written as \n, a tab as \t and a backslash as \\. Blank lines and lines starting
	/// with "//" are skipped; a line without a tab is a key with an empty value.
	/// </summary>
	public class Serializer_TextWithTabs : ISerializer
	{
		/// <summary>
		/// Read lines replace the values of keys already in the table.
		/// </summary>
		public void LoadFromFile(string fileName, ILocalizationTable table)
		{
			using (StreamReader reader = new SFSReader(fileName, Encoding.UTF8))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Trim().Length == 0 || line.StartsWith("//"))
						continue;
					int tab = line.IndexOf('\t');
					string key = tab < 0 ? line : line.Substring(0, tab);
					string value = tab < 0 ? "" : Unescape(line.Substring(tab + 1));
					table.CreateStringItem(key.Trim(), value, true);
				}
			}
		}

		/// <summary>
		/// Writes every item with a value, in the table's order. Items whose value is null are
		/// left out.
		/// </summary>
		public void SaveToFile(string fileName, ILocalizationTable table)
		{
			using (StreamWriter writer = new StreamWriter(fileName, false, new UTF8Encoding(true)))
			{
				foreach (StringItem item in table.getAllItems())
				{
					if (item.Value == null)
						continue;
					writer.Write(item.Key);
					writer.Write('\t');
					writer.WriteLine(Escape(item.Value));
				}
			}
		}

		private static string Escape(string value)
		{
			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char ch in value)
			{
				switch (ch)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\t': sb.Append("\\t"); break;
					case '\r': break;
					default: sb.Append(ch); break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// A backslash before any other character, or at the end, is kept as it is.
		/// </summary>
		private static string Unescape(string value)
		{
			StringBuilder sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char ch = value[i];
				if (ch == '\\' && i + 1 < value.Length)
				{
					char next = value[i + 1];
					if (next == 'n') { sb.Append('\n'); i++; continue; }
					if (next == 't') { sb.Append('\t'); i++; continue; }
					if (next == '\\') { sb.Append('\\'); i++; continue; }
				}
				sb.Append(ch);
			}
			return sb.ToString();
		}
	}
}
