namespace Editor.Localization
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;

	using Editor.SFS;

	/// <summary>
	/// Text tables in UTF-8 (*.utf8). A line "[key]" opens an entry whose value is the lines after
	/// it, up to the next "[...]" line, joined with CRLF; blank lines at the end of an entry only
	/// separate it from the next one. Before the first "[key]" line, a table may also hold one-line
	/// entries "key TAB value"; other lines there are ignored.
	/// </summary>
	public class Serializer_TextWithTabs : ISerializer
	{
		/// <summary>
		/// Read entries replace the values of keys already in the table. A missing file leaves the
		/// table as it is.
		/// </summary>
		public void LoadFromFile(string fileName, ILocalizationTable table)
		{
			if (fileName == null || !SFSStream.Exists(fileName))
				return;

			using (StreamReader reader = new SFSReader(fileName, Encoding.UTF8))
			{
				string key = null;
				List<string> lines = new List<string>();
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.StartsWith("[") && line.TrimEnd().EndsWith("]"))
					{
						Add(table, key, lines);
						string header = line.TrimEnd();
						key = header.Substring(1, header.Length - 2).Trim();
						lines.Clear();
					}
					else if (key != null)
					{
						lines.Add(line);
					}
					else
					{
						int tab = line.IndexOf('\t');
						if (tab > 0)
							table.CreateStringItem(line.Substring(0, tab).Trim(), line.Substring(tab + 1), true);
					}
				}
				Add(table, key, lines);
			}
		}

		private static void Add(ILocalizationTable table, string key, List<string> lines)
		{
			if (key == null)
				return;
			int count = lines.Count;
			while (count > 0 && lines[count - 1].Trim().Length == 0)
				count--;
			table.CreateStringItem(key, string.Join("\r\n", lines.GetRange(0, count).ToArray()), true);
		}

		/// <summary>
		/// Writes every item with a value as a "[key]" entry, in the table's order, with a blank
		/// line between entries. Items whose value is null are left out.
		/// </summary>
		public void SaveToFile(string fileName, ILocalizationTable table)
		{
			using (StreamWriter writer = new StreamWriter(fileName, false, new UTF8Encoding(false)))
			{
				bool first = true;
				foreach (StringItem item in table.getAllItems())
				{
					if (item.Value == null)
						continue;
					if (!first)
						writer.Write("\r\n");
					first = false;
					writer.Write("[" + item.Key + "]\r\n");
					foreach (string valueLine in item.Value.Replace("\r\n", "\n").Split('\n'))
						writer.Write(valueLine + "\r\n");
				}
			}
		}
	}
}
