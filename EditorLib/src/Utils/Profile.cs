namespace Editor.Utils
{
	using System;
	using System.Data;
	using System.Collections.Specialized;
	using System.IO;
	using System.Collections;
	using System.Globalization;
	using System.Text;

	/// <summary>
	/// Класс для чтения и записи INI файлов
	/// </summary>
    [Obsolete("Use SectFile and SectFileParser instead")]
    public class Profile
	{

        public bool Exists
        {
            get
            {
                return bOpened;
            }
        }
        public ProfileTableLinear table = new ProfileTableLinear();
        StringCollection m_sectionsToRead = new StringCollection();
        bool bOpened = false;
        string m_strFileName;
        StringCollection m_oneLineComment = new StringCollection();
        public ArrayList m_comments = new ArrayList();
        public ArrayList m_unparsed = new ArrayList();

		/// <summary>
		///  Конструктор
		/// </summary>
		public Profile()
		{
			// en-US is fixed for every constructor so that numbers parse the same on any machine.
			table.Culture = new System.Globalization.CultureInfo("en-US");
            AddComments();
		}

        /// <summary>
        /// Конструктор с открытием файла
        /// </summary>
        /// <param name="FileName"></param>
        public Profile(string FileName)
        {
            table.Culture = new System.Globalization.CultureInfo("en-US");
            AddComments();
			// Opening can fail silently; check Exists afterwards.
			Open(FileName);
        }

        public Profile(string FileName, string SectionToRead)
        {
            table.Culture = new System.Globalization.CultureInfo("en-US");
            AddComments();
            AcceptSection(SectionToRead);
            Open(FileName);
        }

        public Profile(string FileName, params string[] SectionsToRead)
        {
            table.Culture = new System.Globalization.CultureInfo("en-US");
            AddComments();
            foreach (string profileSection in SectionsToRead)
                AcceptSection(profileSection);
            Open(FileName);
        }


        public string FileName
        {
            get { return this.m_strFileName; }
        }



        /// <summary>
        /// just override this if your class needs section filter
        /// </summary>
        /// <param name="SectionName">section</param>
        /// <returns>true if accept this section</returns>
        protected virtual bool SectionCheck(string SectionName)
        {
            return (m_sectionsToRead.Count == 0) ||
                m_sectionsToRead.Contains(SectionName.ToUpper());
        }


		/// <summary>
		/// открытие файла для чтения, создание словаря секций и ключей
		/// </summary>
		/// <param name="strFileName">Имя файла</param>
        
        public bool Open(string strFileName)
		{
			if (!File.Exists(strFileName))
            {
                Editor.Utils.Log.WriteLog(String.Format("File {0} is not found", strFileName), "Error");
                return false;
            }
            

			StreamReader sr = null;
			try 
			{
				// The system ANSI code page is used, so files in UTF-8 without a byte-order mark
				// can read wrong. The reader is not closed if reading throws.
				sr = new StreamReader(strFileName,System.Text.Encoding.Default);
			}
			catch(Exception e) 
			{
                Editor.Utils.Log.WriteLog(e);
                return false;
			}

			m_strFileName = strFileName;

			// Пометка файла как "открытого"
			bOpened = true;
			// Чтение и разбор файла
			string line = null;
			string sectionName = null;

			// для оптимизации скорости идентификация текущей секции осуществляется не по строковому имени
			// секции, а по числу — уникальному идентификатору секции
			int currentSectionID = -1;
			// будем отсегивать те секции, которые не указаны в m_sectionsToRead
			bool bAccept = false;

			while((line = sr.ReadLine()) != null) 
			{
				int i = -1;
				for(int n = 0; n<m_oneLineComment.Count; n++)
				{
					i=line.IndexOf(m_oneLineComment[n]);
					// The check is i > 0, not >= 0, so a marker at the start is left for
					// IsComment; the first marker found wins, and "//" inside a value such as a
					// path also cuts the line.
					if (i>0)
					{ 
						line = line.Substring(0,i);
						break;
					}
				}
				line = line.Trim();
				if(line.Length == 0) continue; // empty line
				else if(IsComment(line))
				{
					m_comments.Add(line);
				}
				else if(IsSection(line))
				{
					sectionName = ParseSectionName(line);
					// After a rejected section, its keys are skipped until the next accepted
					// section.
					bAccept = SectionCheck(sectionName);
					if(bAccept)
					{
						currentSectionID = table.AddSection(sectionName);
					}
				}
				else if(bAccept)
				{
					string[] kv = ParseLine(line);
					// The default ParseLine never returns null, so m_unparsed stays empty unless a
					// subclass overrides ParseLine.
					if(kv == null)
						m_unparsed.Add(line);
					else
						table.AddValue(currentSectionID, kv[0], kv[1]) ;
				}
			}
			sr.Close();
			return true;
		}

		/// <summary>
		/// Разбивает строку на ключ и значение, разделённые пробельными символами.
		/// Если значение отсутствует, в качестве значения возвращается ключ.
		/// </summary>
		/// <param name="line">Строка</param>
        /// <returns>массив из двух элементов: ключ и значение</returns>
        public virtual string[] ParseLine(string line)
		{
			int i = 0;
			bool bAssignFound = false;
			// The key ends at the first white space; the value is the rest of the line after the
			// white space that follows. "size 10 20" gives key "size" and value "10 20".
			for( ; i < line.Length; i++) 
			{
				if(Char.IsWhiteSpace(line, i)) 
				{
					bAssignFound = true;
					break;
				}
			}
			string str1 = line.Substring(0, i);
			bAssignFound = false;
			for( ; i < line.Length; i++) 
			{
				if(!Char.IsWhiteSpace(line, i)) 
				{
					bAssignFound = true;
					break;
				}
			}
			string str2 = null;
			if(bAssignFound) 
			{
				str2 = line.Substring(i);
            }
            else
            {
                // A lone word is both key and value: "verbose" gives ["verbose","verbose"].
                str2 = str1;
            } 
			string[] strRes = new string[2];
			strRes[0] = str1;
			strRes[1] = str2;
			return strRes;
		}

        protected virtual void AddComments()
        {
            m_oneLineComment.Add(";");
            m_oneLineComment.Add("//");
        }

        public virtual bool IsComment(string line)
        {
            for(int i=0; i<m_oneLineComment.Count; i++)
                if(line.StartsWith(m_oneLineComment[i]))
                    return true;
            return false;
        }

        public virtual bool IsSection(string line)
        {
            // Needs at least one character between the brackets, so "[]" is not a section.
            if(line.Length < 3)
                return false;
            if(line[0] == '[' && line[line.Length-1] == ']')
                return true;
            return false;
        }

        public string ParseSectionName(string line)
        {
            return line.Substring(1,line.Length-2);
        }

        public string[] GetComments()
        {
            // Unparsed lines are returned after the comments, not in file order.
            ArrayList arr = new ArrayList(this.m_comments.Count + this.m_unparsed.Count);
            arr.AddRange(this.m_comments);
            arr.AddRange(this.m_unparsed);
            return  (string[])arr.ToArray(typeof(string));
        }

		/// <summary>
		/// Получить список всех существующих секций
		/// </summary>
		/// <returns>Список имён</returns>
		public virtual string[] GetSections()
		{
			return this.table.GetSections();
		}


		/// <summary>
		/// Метод для записи данных в файл в виде пар имя значение
		/// </summary>
		/// <param name="sw">Поток для записи</param>
		/// <returns>Признак удачного выполнения операции</returns>
		public bool Write(StreamWriter sw)
		{
            return table.Write(sw);
		}

		/// <summary>
		/// Метод для записи данных в файл в виде пар имя значение
		/// </summary>
		/// <param name="FileName">Имя файла для записи</param>
		/// <returns>Признак удачного выполнения операции</returns>
		public bool Write(String FileName)
		{
			return table.Write(FileName);
		}

		/// <summary>
		/// Получить значение ключа
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение по ключу в виде строки</returns>
		public String GetString(string SectionName, String KeyName, string defaultValue)
		{
			// GetSectionID returns -1 when the section is not found; the string overload checks
			// for this, while the ID overloads pass it on to the table.
			int sectionID = table.GetSectionID(SectionName);
			if (sectionID == -1)
				return defaultValue;
			return GetString(sectionID, KeyName, defaultValue);
		}

		/// <summary>
		/// Получить значение ключа по идентификатору секции
		/// </summary>
		/// <param name="SectionID">Идентификатор секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение по ключу в виде строки</returns>
		public String GetString(int SectionID, string KeyName, string defaultValue)
		{
			string value = table.GetValue(SectionID, KeyName);
			if(value == null)
				return defaultValue;
			return value;
		}

		/// <summary>
		/// Получить значение ключа, в котором хранится число
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение типа int</returns>
		public int GetInt(string SectionName, String KeyName, int defaultValue)
		{
			try
			{
				string str = GetString(SectionName, KeyName, null);				
				// Parsed with the current culture, not table.Culture; overflow or bad text gives
				// the default.
				return str != null ? System.Int32.Parse(str) : defaultValue;
			} 
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Получить значение ключа, в котором хранится число
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение типа int</returns>
		public int GetInt(int SectionID, string KeyName, int defaultValue)
		{
			try
			{
				string str = GetString(SectionID, KeyName, null);				
				return str != null ? System.Int32.Parse(str) : defaultValue;
			} 
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Получить значение ключа, в котором хранится bool
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение типа bool</returns>
		public bool GetBool(string SectionName, string KeyName, bool defaultValue)
		{
            try
            {
                string str = GetString(SectionName, KeyName, null);
                // Only "true" in any case or "1" counts as true; "yes" or "0" give false rather
                // than the default.
                return str != null ? str.ToLower() == "true" || str == "1" : defaultValue;
			} 
			catch 
			{
				return defaultValue;
			}
		}

        /// <summary>
        /// Получить значение ключа, в котором хранится bool
        /// </summary>
        /// <param name="SectionName">Название секции, в которой содержится ключ</param>
        /// <param name="KeyName">Название ключа</param>
        /// <param name="defaultValue">Значение, установленное по умолчанию</param>
        /// <returns>Значение типа bool</returns>
        public bool GetBool(int SectionID, string KeyName, bool defaultValue)
        {
            try
            {
                string str = GetString(SectionID, KeyName, null);
                return str != null ? str.ToLower() == "true" || str == "1" : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        public object GetBoolObject(string SectionName, string KeyName, object defaultValue)
        {
            try
            {
                string str = GetString(SectionName, KeyName, null);
                // Boxed, so a missing key gives back the caller's default object, which may be
                // null or not a bool at all.
                return str != null ? (object)(str.ToLower() == "true" || str == "1") : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

		/// <summary>
		/// Получить значение ключа, в котором хранится вещественное число
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение типа float</returns>
		public float GetFloat(string SectionName, string KeyName, float defaultValue)
		{
			try 
			{
                string str = GetString(SectionName, KeyName, null);				
                // Commas become dots before parsing, so "1,5" reads as 1.5; a thousands separator
                // such as "1,000.5" then fails and gives the default.
                return str != null ? 
					System.Single.Parse(str.Replace(",","."), 
					table.Culture) : defaultValue;
			} 
			catch 
			{
				return defaultValue;
			}
		}

        public float GetFloat(string SectionName, string KeyName, float defaultValue, CultureInfo culture)
        {
            try
            {
                string str = GetString(SectionName, KeyName, null);
                // Here no comma replacement is done; the caller's culture alone decides the
                // decimal separator.
                return str != null ?
                    System.Single.Parse(str,
                    culture) : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }


		/// <summary>
		/// Получить значение ключа, в котором хранится вещественное число
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение типа float</returns>
		public float GetFloat(int SectionID, string KeyName, float defaultValue)
		{
			try 
			{
				string str = GetString(SectionID, KeyName, null);				
				return str != null ? 
					float.Parse(str.Replace(",","."), table.Culture) : defaultValue;
			} 
			catch 
			{
				return defaultValue;
			}
		}

		private static String[] GetStringArray(string StringToParse)
		{
			return StringParser.StringArrayFromString(StringToParse);
		}
		/// <summary>
		/// Получить значение ключа, в котором хранится массив строк
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение - массив строк</returns>
		public String[] GetStringArray(string SectionName, string KeyName, String[] defaultValue)
		{
			try 
			{
				string str = GetString(SectionName, KeyName, null);				
				// An empty value is still passed to the parser, not replaced by the default.
				return str != null ? GetStringArray(str) : defaultValue;
			} 
			catch 
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Получить значение ключа, в котором хранится массив строк
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение - массив строк</returns>
		public String[] GetStringArray(int SectionID, string KeyName, String[] defaultValue)
		{
			try 
			{
				string str = GetString(SectionID, KeyName, null);				
				return str != null ? GetStringArray(str) : defaultValue;
			} 
			catch 
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Получить значение ключа, в котором хранится массив чисел
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение - массив чисел</returns>
		public float[] GetFloatArray(int SectionID, string KeyName, float[] defaultValue)
		{
			try 
			{
				String[] strs = this.GetStringArray(SectionID, KeyName, null);
                if (strs != null)
                {
                    float[] vals = new float[strs.Length];
                    for (int i = 0; i < strs.Length; i++)
                        vals[i] = Single.Parse(strs[i].Replace(",", "."), table.Culture);
                    return vals;
                }
                return defaultValue;
            } 
			catch 
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Получить значение ключа, в котором хранится массив чисел
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение - массив чисел</returns>
		public float[] GetFloatArray(string SectionName, string KeyName, float[] defaultValue)
		{
			// An unknown section passes -1 on to the table lookup, unlike GetString by name, which
			// returns the default itself.
			return GetFloatArray(table.GetSectionID(SectionName), KeyName, defaultValue);
		}

		/// <summary>
		/// Получить значение ключа, в котором хранится массив чисел типа int
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение - массив чисел</returns>
		public int[] GetIntArray(int SectionID, string KeyName, int[] defaultValue)
		{
			try
			{
				String[] strs = this.GetStringArray(SectionID, KeyName, null);
                if (strs != null)
                {
                    int[] vals = new int[strs.Length];
                    for (int i = 0; i < strs.Length; i++)
                        vals[i] = System.Int32.Parse(strs[i]);
                    return vals;
                }
                return defaultValue;
            } 
			catch 
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Получить значение ключа, в котором хранится массив чисел типа int
		/// </summary>
		/// <param name="SectionName">Название секции, в которой содержится ключ</param>
		/// <param name="KeyName">Название ключа</param>
		/// <param name="defaultValue">Значение, установленное по умолчанию</param>
		/// <returns>Значение - массив чисел</returns>
		public int[] GetIntArray(string SectionName, String KeyName, int[] defaultValue)
		{
			return GetIntArray(table.GetSectionID(SectionName), KeyName, defaultValue);
		}

		/// <summary>
		/// Генерация DataTable
		/// </summary>
		/// <param name="TableName"></param>
		/// <returns></returns>
		public DataTable CreateTable(string TableName)
		{
			DataTable Table = new DataTable(TableName);
			DataColumn Column;
			Column = new DataColumn();
			Column.DataType = System.Type.GetType("System.String");
			Column.ColumnName = "Section";
			Column.ReadOnly = true;
			Table.Columns.Add(Column);

			Column = new DataColumn();
			Column.DataType = System.Type.GetType("System.String");
			Column.ColumnName = "Key";
			Column.ReadOnly = true; 
			Table.Columns.Add(Column);

			Column = new DataColumn();
			Column.DataType = System.Type.GetType("System.String");
			Column.ColumnName = "Value";
			Column.ReadOnly = false;
			Table.Columns.Add(Column);

			// Rows come in the table's order, and only the Value column is editable.
			for(int i = 0; i < table.KeyCount; i++)
			{
				ProfileTableLinear.Table_Row row = table.GetTableRow(i);
				DataRow NewRow;
				NewRow = Table.NewRow();
				NewRow["Section"] = row.SectionName;
				NewRow["Key"] = row.KeyName;
				NewRow["Value"] = row.Value;
				Table.Rows.Add(NewRow);
			}
			return Table;
		}

        public void AcceptSection(string sectionName)
        {
            // Stored upper-cased so that SectionCheck ignores case; a null name throws.
            m_sectionsToRead.Add(sectionName.ToUpper());
        }
    }
}
