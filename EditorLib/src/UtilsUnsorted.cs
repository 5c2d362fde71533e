using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Editor.ComponentModel;
using Editor.Utils;

namespace Editor
{
	/// <summary>
	/// Small helpers for files and controls.
	/// </summary>
	public static class UtilsUnsorted
	{
		/// <summary>
		/// Clears the read-only attribute of an existing file. False when that fails; a missing
		/// file counts as writable.
		/// </summary>
		public static bool MakeWritable(string fileName)
		{
			return MakeWritable(fileName, false);
		}

		/// <summary>
		/// As MakeWritable(fileName); a failure is logged, and also shown in a message box when
		/// bMessageBox is set.
		/// </summary>
		public static bool MakeWritable(string fileName, bool bMessageBox)
		{
			try
			{
				if (File.Exists(fileName))
				{
					FileAttributes attributes = File.GetAttributes(fileName);
					if ((attributes & FileAttributes.ReadOnly) != 0)
						File.SetAttributes(fileName, attributes & ~FileAttributes.ReadOnly);
				}
				return true;
			}
			catch (Exception e)
			{
				Log.WriteLog(String.Format("cannot make file {0} writable: {1}", fileName, e.Message), Log.Error, bMessageBox);
				return false;
			}
		}

		/// <summary>
		/// Past maxLinesCount lines, drops the first lines, at least removeLinesCount of them, and
		/// keeps the caret at the end.
		/// </summary>
		public static void RemoveFirstLinesToLimit(TextBoxBase textBox, int maxLinesCount, int removeLinesCount)
		{
			string[] lines = textBox.Lines;
			if (lines.Length <= maxLinesCount)
				return;

			int remove = Math.Max(removeLinesCount, lines.Length - maxLinesCount);
			string[] rest = new string[Math.Max(lines.Length - remove, 0)];
			Array.Copy(lines, lines.Length - rest.Length, rest, 0, rest.Length);
			textBox.Lines = rest;
			textBox.SelectionStart = textBox.TextLength;
			textBox.ScrollToCaret();
		}

		/// <summary>
		/// Path.Combine that gives null when there is no file name (null or empty).
		/// </summary>
		public static string PathCombine(string folder, string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return null;
			return Path.Combine(folder, fileName);
		}

		/// <summary>
		/// A new array of the same element type with item appended; a null array counts as empty.
		/// </summary>
		public static Array AddToArray(Array array, object item)
		{
			Type elementType = array != null ? array.GetType().GetElementType() : item.GetType();
			int length = array != null ? array.Length : 0;
			Array result = Array.CreateInstance(elementType, length + 1);
			if (array != null)
				Array.Copy(array, result, length);
			result.SetValue(item, length);
			return result;
		}

		/// <summary>
		/// A new array of the same element type without the first occurrence of item; the array
		/// itself when item is not in it.
		/// </summary>
		public static Array RemoveFromArray(Array array, object item)
		{
			if (array == null)
				return null;
			int index = Array.IndexOf(array, item);
			if (index < 0)
				return array;
			Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length - 1);
			Array.Copy(array, 0, result, 0, index);
			Array.Copy(array, index + 1, result, index, array.Length - index - 1);
			return result;
		}

		/// <summary>
		/// Adds a new item with the given text and click handler to the menu and returns it.
		/// </summary>
		public static MenuItem CreateMenuItem(Menu menu, string text, EventHandler onClick)
		{
			MenuItem item = new MenuItem(text, onClick);
			menu.MenuItems.Add(item);
			return item;
		}

		/// <summary>
		/// The files under the folder and all its subfolders that match any of the patterns, as
		/// full paths or, with bRelative, relative to the folder. A missing folder gives none.
		/// </summary>
		public static string[] GetFileTree(string folder, bool bRelative, params string[] patterns)
		{
			ArrayList files = new ArrayList();
			if (Directory.Exists(folder))
			{
				string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
				foreach (string pattern in patterns)
					foreach (string file in Directory.GetFiles(folder, pattern, SearchOption.AllDirectories))
					{
						string fullName = Path.GetFullPath(file);
						files.Add(bRelative ? fullName.Substring(root.Length) : file);
					}
			}
			return (string[])files.ToArray(typeof(string));
		}

		/// <summary>
		/// The next name of a numbered series: "Group1" gives "Group2", "Array" gives "Array1".
		/// </summary>
		public static string MakeNewNumberedName(string name)
		{
			Match match = Regex.Match(name, @"^(.*?)(\d+)$");
			if (!match.Success)
				return name + "1";
			return match.Groups[1].Value + (long.Parse(match.Groups[2].Value) + 1);
		}

		/// <summary>
		/// As MakeNewNumberedName, with the number after an underscore: "Point_1" gives "Point_2",
		/// "Territory" gives "Territory_1".
		/// </summary>
		public static string MakeNewNumberedName_(string name)
		{
			Match match = Regex.Match(name, @"^(.*)_(\d+)$");
			if (!match.Success)
				return name + "_1";
			return match.Groups[1].Value + "_" + (long.Parse(match.Groups[2].Value) + 1);
		}

		/// <summary>
		/// A property table that shows each item of the collection as an expandable property
		/// named by its index.
		/// </summary>
		public static PropertyTable GetCollectionPropertyTable(IEnumerable items)
		{
			PropertyTable table = new PropertyTable(null);
			int index = 0;
			foreach (object item in items)
			{
				string name = "[" + index++ + "]";
				PropertySpec spec = new PropertySpec(name, item.GetType(), null);
				spec.Attributes = new Attribute[] { new TypeConverterAttribute(typeof(ExpandableObjectConverter)) };
				table.Properties.Add(spec);
				table[name] = item;
			}
			return table;
		}
	}
}
