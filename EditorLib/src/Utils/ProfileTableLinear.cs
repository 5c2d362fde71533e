/*
 * Keeps an INI-like table in memory as two lists: section names, whose list index is the section
 * id, and flat data rows that each carry a section id, a key and a value. Callers add a section,
 * keep the returned id and add that section's values. Lookups scan the rows linearly and compare
 * section names and keys ignoring case. Several readers stop at the first row with a larger
 * section id, so rows are expected in ascending section order. Write emits each section as a
 * bracketed header followed by tab-separated key and value lines.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Collections;
using System.Globalization;

namespace Editor.Utils
{
	/// <summary>
	/// Инкапсулирует доступ к данным INI-файла.
	/// Заменён на SectFile
	/// </summary>
	[Obsolete("Use SectFile instead!")]
	public class ProfileTableLinear : Editor.Serialize.IProfileTable
	{
		/// <summary>
		/// Section names in insertion order; a name may appear twice, since AddSection does not
		/// check for duplicates.
		/// </summary>
		ArrayList m_Sections = new ArrayList(32);
		ArrayList m_Data = new ArrayList(256);
		/// <summary>
		/// Taken from the constructing thread's culture and used only for float parsing in
		/// GetValue.
		/// </summary>
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;

		public CultureInfo Culture
		{
			get {return this.culture;}
			set {this.culture = value;}
		}

		#region Data_Row
		/// <summary>
		///			Строка данных (ключи разделов)
		/// </summary>
		public class Data_Row
		{
			/*
			 * 
			 *[Name]
			 *SectionID	KeyName		Value
			 *$0		test_string	foo_bar			
			 *[Params]
			 *SectionID	KeyName		Value
			 * 0		Player_A	20
			 *
			 */

			public int SectionID;
			public string KeyName;
			public string Value;
		}
		#endregion

		#region Table_Row
		/// <summary>
		///			Строка полных данных
		/// </summary>
		public class Table_Row
		{
			public string SectionName;
			public string KeyName;
			public string Value;
		}
		#endregion

		#region AddSection

		/// <summary>
		/// The ArrayList index becomes the section id: the first call returns 0, the second 1.
		/// </summary>
		public int AddSection(string SectionName)
		{
			return m_Sections.Add(SectionName);
		}

		#endregion

		#region AddValue

		/// <summary>
		/// SectionID is not checked against m_Sections. Add all rows of one section before rows of
		/// a later one, because GetKeys and GetValues stop scanning at the first larger id.
		/// </summary>
		public void AddValue(int SectionID, string KeyName, string Value)
		{
			Data_Row Temp = new Data_Row();
			Temp.SectionID = SectionID;
			Temp.KeyName = KeyName;
			Temp.Value = Value;

			m_Data.Add(Temp);
		}

		#endregion

		#region GetSectionID

		/// <summary>
		/// Returns the first matching index, so with duplicate names the later sections are not
		/// reached here; returns -1 when the name is absent.
		/// </summary>
		public int GetSectionID(string Section)
		{
			for (int i = 0; i < m_Sections.Count; i++)
			{
				string str = (string)m_Sections[i];
				if (string.Compare(str, Section, true) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		public bool IsValidSectionID(int SectionID)
		{
			return SectionID >= 0 && SectionID < m_Sections.Count;
		}

		/// <summary>
		/// Возвращает имя раздела.
		/// </summary>
		/// <param name="SectionID"> 
		/// Номер раздела
		/// </param>
		public string GetSectionName(int SectionID)
		{
			if (IsValidSectionID(SectionID))
			{
				return (string)m_Sections[SectionID];
			}
			return null;
		}

		/// <summary>
		/// Unlike GetSectionID, returns every index with that name, e.g. [0, 3] for two sections of
		/// the same name, and null rather than an empty array when none match.
		/// </summary>
		public int[] GetSections(string Section)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < m_Sections.Count; i++)
			{
				string str = (string)m_Sections[i];
				if (string.Compare(str, Section, true) == 0)
				{
					arrayList.Add(i);
				}
			}
			return arrayList.Count > 0 ? (int[])arrayList.ToArray(typeof(int)) : null;
		}

		/// <summary>
		/// The condition sees only the section index; key and value are passed as null.
		/// </summary>
		public int[] GetSections(Editor.Serialize.IProfileCondition condition)
		{
			ArrayList arrayList = new ArrayList(m_Sections.Count);
			for (int i = 0; i < m_Sections.Count; i++)
			{
				if (condition.ItemMatchesCondition(i, null, null))
				{
					arrayList.Add(i);
				}
			}
			return arrayList.Count > 0 ? (int[])arrayList.ToArray(typeof(int)) : null;
		}

		public string[] GetSections()
		{
			return (string[])m_Sections.ToArray(typeof(string));
		}

		#endregion

		#region GetValue

		/// <summary>
		/// Возвращает значение ключа в виде строки, используется только для ключей STRING.
		/// </summary>
		/// <param name="SectionID">Идентификатор раздела, в котором находится ключ.</param>
		/// <param name="KeyName">Имя ключа.</param>
		public string GetValue(int SectionID, string KeyName)
		{
			return GetValue(SectionID, KeyName, (string)null);
		}

		/// <summary>
		/// Scans every row and returns the first match, so a repeated key yields its earliest
		/// value.
		/// </summary>
		public string GetValue(int SectionID, string KeyName, string defaultValue)
		{
			foreach (Data_Row r in this.m_Data)
			{
				if (r.SectionID == SectionID && string.Compare(r.KeyName, KeyName, true) == 0)
				{
					return r.Value;
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// The conversion is chosen by the runtime type of defaultValue: int, float (using Culture)
		/// or bool. Example: a stored "1" with default false gives true; "yes" makes bool.Parse
		/// throw, the error is logged and false comes back. With a default of any other type,
		/// result stays null and defaultValue is returned even when the key exists.
		/// </summary>
		public object GetValue(int SectionID, string KeyName, object defaultValue)
		{
			object result = null;
			string str = GetValue(SectionID, KeyName, (string)null);
			if (str != null)
			{
				try
				{
					if (defaultValue is int)
					{
						result = int.Parse(str);
					}
					else if (defaultValue is float)
					{
						result = float.Parse(str, this.culture);
					}
					else if (defaultValue is bool)
					{
						bool value = false;
						if (str.CompareTo("1") == 0)
						{
							value = true;
						}
						else if (str.CompareTo("0") == 0)
						{
							value = false;
						}
						else
						{
							value = bool.Parse(str);
						}
						result = value;
					}
				}
				catch (Exception e)
				{
					Log.WriteLog(e);
				}
			}
			if (result == null)
				result = defaultValue;
			return result;
		}
		#endregion

		#region GetDataRows

		/// <summary>
		///			Возвращает ряды данных определенной секции
		/// </summary>
		public Data_Row[] GetDataRows(int SectionID)
		{
			ArrayList Temp = new ArrayList();
			foreach (Data_Row r in this.m_Data)
				if (r.SectionID == SectionID)
					Temp.Add(r);

			return (Data_Row[])Temp.ToArray(typeof(Data_Row));
		}
		#endregion

		#region GetValues

		public string[] GetValuesStartsWith(int SectionID, string KeyName, string[] defaultValue)
		{
			return GetValues(SectionID, new Serialize.KeyStartsWith(KeyName), defaultValue);
		}

		/// <summary>
		/// Возвращает имена ключей секции
		/// </summary>
		/// <param name="SectionID">
		/// Номер секции, чьи ключи необходимо получить
		/// </param>
		/// <returns>
		/// Массив имён ключей, если секция не содержит записей - пустой массив
		/// </returns>
		public string[] GetKeys(int SectionID)
		{
			ArrayList arrs = new ArrayList();

			foreach (Data_Row d in m_Data)
			{
				if (d.SectionID == SectionID)
					arrs.Add(d.KeyName);
				// Relies on ascending section order: with rows for sections 0, 1, 0, a query for 0
				// stops at the section-1 row and misses the last row.
				if (d.SectionID > SectionID)
					break;
			}

			return (string[])arrs.ToArray(typeof(string));
		}

		/// <summary>
		/// Возвращает имена ключей секции
		/// </summary>
		/// <param name="SectionName">
		/// Имя секции, чьи ключи необходимо получить
		/// </param>
		/// <returns>
		/// Массив имён ключей, если секция не найдена - null
		/// </returns>
		public string[] GetKeys(string SectionName)
		{
			int i = GetSectionID(SectionName);
			return (i == -1) ? null : GetKeys(i);
		}

		/// <summary>
		/// Keys of this section whose row satisfies the condition, or defaultValue when none do.
		/// </summary>
		public string [] GetKeys(int SectionID, Editor.Serialize.IProfileCondition condition, string[] defaultValue)
		{
			ArrayList arrs = new ArrayList();

			foreach (Data_Row d in m_Data)
			{
				if (d.SectionID == SectionID && condition.ItemMatchesCondition(d.SectionID, d.KeyName, d.Value))
					arrs.Add(d.KeyName);
				if (d.SectionID > SectionID)
					break;
			}

			return (arrs.Count > 0) ? (string[])arrs.ToArray(typeof(string)) : defaultValue;
		}

		/// <summary>
		/// Unlike GetKeys(int), returns null rather than an empty array when the section has no
		/// rows.
		/// </summary>
		public string[] GetValues(int SectionID)
		{
			ArrayList arrs = new ArrayList();

			foreach (Data_Row d in m_Data)
			{
				if (d.SectionID == SectionID)
					arrs.Add(d.Value);
				if (d.SectionID > SectionID)
					break;
			}

			return arrs.Count > 0? (string[])arrs.ToArray(typeof(string)) : null;
		}

		public string[] GetValues(string SectionName, string KeyName, string [] defaultValue)
		{
			int i = GetSectionID(SectionName);
			return (i == -1) ? defaultValue : GetValues(i, KeyName, defaultValue);
		}

		/// <summary>
		/// Collects every value of a repeated key in row order, so two rows with the same key give
		/// both values.
		/// </summary>
		public string[] GetValues(int SectionID, string KeyName, string[] defaultValue)
		{
			ArrayList arrs = new ArrayList();

			foreach (Data_Row d in m_Data)
				if (d.SectionID == SectionID && string.Compare(d.KeyName, KeyName, true) == 0)
					arrs.Add(d.Value);
				else if (d.SectionID > SectionID)
					break;

			return arrs.Count > 0? (string[])arrs.ToArray(typeof(string)) : defaultValue;
		}

		public string [] GetValues(int SectionID, Editor.Serialize.IProfileCondition condition, string [] defaultValue)
		{
			ArrayList arrs = new ArrayList();

			foreach (Data_Row d in m_Data)
				if (d.SectionID == SectionID && condition.ItemMatchesCondition(d.SectionID, d.KeyName, d.Value))
					arrs.Add(d.Value);
				else if (d.SectionID > SectionID)
					break;

			return arrs.Count > 0 ? (string[])arrs.ToArray(typeof(string)) : defaultValue;
		}

		public string[] GetValues(string SectionName)
		{
			int i = GetSectionID(SectionName);
			return (i == -1) ? null : GetValues(i);
		}
		#endregion

		#region SectionCount & KeyCount

		/// <summary>
		///		Возвращает количество секций
		/// </summary>
		public int SectionCount
		{
			get {return m_Sections.Count;}
		}

		/// <summary>
		///		Кол-во записей в массиве данных
		/// </summary>
		public int KeyCount
		{
			// Counts data rows across all sections, not distinct keys.
			get {return m_Data.Count;}
		}

		#endregion

		#region GetDataRow & GetTableRow

		/// <summary>
		///		Получает строку данных
		/// </summary>
		public Data_Row GetDataRow(int index)
		{
			return (Data_Row)m_Data[index];
		}

		/// <summary>
		///		Получает полную строку данных
		/// </summary>
		public Table_Row GetTableRow(int index)
		{
			// An index or stored section id out of range throws from the ArrayList indexer instead
			// of returning null.
			Data_Row DtRow = (Data_Row)m_Data[index];
			Table_Row Temp = new Table_Row();

			Temp.SectionName = (string)m_Sections[DtRow.SectionID];
			Temp.KeyName = DtRow.KeyName;
			Temp.Value = DtRow.Value;

			return Temp;
		}
		#endregion

		#region Write

		/// <summary>
		/// A blank line separates sections. Rows with a null Value are skipped, so they produce no
		/// line. Writer exceptions propagate to the caller; otherwise the method returns true.
		/// </summary>
		public bool Write(StreamWriter sw)
		{
			for (int i=0;i<m_Sections.Count;i++)
			{
				int iSection = i;
				string currSection;
				if( 0 != iSection)
					sw.WriteLine("");
				currSection = GetSectionName(iSection);
				sw.WriteLine("[{0}]", currSection);

				// GetDataRows scans every row, so output here does not depend on the order in
				// which rows were added.
				Data_Row [] d = GetDataRows(iSection);

				foreach (Data_Row drow in d)
					if (drow.Value != null)
						sw.WriteLine("{0}\t{1}", drow.KeyName, drow.Value);
			}
			return true;
		}


		/// <summary>
		///		Сохраняет массив данных в файле
		/// </summary>
		public bool Write(string FileName)
		{
			StreamWriter sw = null;
			try
			{
				// A read-only file is made writable and then deleted before the new one is
				// created. The ReadOnly bit is subtracted only when it is set, so only that flag
				// is cleared.
				if (File.Exists(FileName))
				{
					FileAttributes CurrentAttributes = File.GetAttributes(FileName);
	
					if ((CurrentAttributes & FileAttributes.ReadOnly) != 0)
						CurrentAttributes -= FileAttributes.ReadOnly;

					File.SetAttributes(FileName, CurrentAttributes);
					File.Delete(FileName);
				}
				// Writes with Encoding.Default, the platform's default encoding, and overwrites
				// rather than appends.
				sw = new StreamWriter(FileName, false, System.Text.Encoding.Default);
				Write(sw);

				return true;
			}
			catch (Exception ex)
			{
				// Any failure is traced and reported as false, including one that occurs after the
				// old file has already been deleted.
				Trace.WriteLine(ex);
				return false;
			}
			finally
			{
				// Flush and Close run on both success and failure once the writer has been
				// created.
				if (sw != null)
				{
					sw.Flush();
					sw.Close();
				}
			}
		}

		#endregion

	}
}
