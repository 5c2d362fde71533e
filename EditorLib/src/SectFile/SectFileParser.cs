/*
 * Wraps a parsed section file and reads typed values from its sections. Parsers built from a path
 * share a process-wide cache keyed by that path, so repeated parsers reuse one loaded object until
 * removeFromCache drops the entry. The instance getters look a section up by name and pass it to
 * the static getters. Those treat a null section or a missing key as "use the default", and most
 * rethrow a FormatException with the file, section and key added. Array values are written as
 * whitespace-separated tokens.
 */
namespace Editor.SectFile 
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.ComponentModel;
	using Editor.Conditions;

	public class SectFileParser
	{
		public string FileName
		{
			get { return m_sectFile.FileName; }
		}

		public ISectFile SectFile
		{
			get { return m_sectFile; }
		}

		/// <summary>
		/// Shared by every parser in the process and keyed by the exact path string, so two
		/// spellings of one file load it twice. Entries stay until removeFromCache removes them.
		/// </summary>
		private static System.Collections.Hashtable s_cash_SectFileByPath = new System.Collections.Hashtable();

		private ISectFile m_sectFile;

		public SectFileParser(ISectFile sectFile)
		{
			m_sectFile = sectFile;
		}

		/// <summary>
		/// On a cache hit the same object is shared, so changes made through one parser are visible
		/// to every parser for that path.
		/// </summary>
		public SectFileParser(string fileName)
		{
			// try get sectFile from cash
			ISectFile sectFile = s_cash_SectFileByPath[ fileName ] as ISectFile;
			if(sectFile == null)
			{
				SectFile newSectFile = new SectFile();
				// Registers "//" and ";" as one-line comment symbols before loading, so files read
				// through this constructor get both.
				newSectFile.AddOneLineCommentSymbol("//");
				newSectFile.AddOneLineCommentSymbol(";");

				// The cache entry is written only after loading returns, so a load that throws
				// leaves nothing cached.
				newSectFile.LoadFromFile( fileName );
				sectFile = newSectFile;
				s_cash_SectFileByPath[ fileName ] = sectFile;
			}
			m_sectFile = sectFile;
		}

		/// <summary>
		/// Later parsers for this path reload the file; parsers that already exist keep their old
		/// object.
		/// </summary>
		public static void removeFromCache(string fileName)
		{
			if(s_cash_SectFileByPath.ContainsKey(fileName))
				s_cash_SectFileByPath.Remove(fileName);
		}

		public ISection GetSection(string sectionName)
		{
			return m_sectFile.Data.GetSection(sectionName);
		}

		/// <summary>
		/// Copies into a new array, so callers can change the array without touching the file's
		/// list; the sections themselves are shared.
		/// </summary>
		public ISection[] GetSections()
		{
			IList _sections = m_sectFile.Data.GetSections();
			ISection[] _ret = new ISection[ _sections.Count ];
			for (int i = 0; i < _sections.Count; i++ )
			{
				ISection _s = (ISection) _sections[i];
				_ret[i] = _s;
			}
			return _ret ;
		}

		public ISection[] GetSectionsByName(IStringCondition condition)
		{
			IList _sections = m_sectFile.Data.GetSectionsByName( condition );
			ISection[] _ret = new ISection[ _sections.Count ];
			for (int i = 0; i < _sections.Count; i++ )
			{
				ISection _s = (ISection) _sections[i];
				_ret[i] = _s;
			}
			return _ret ;
		}

		public ISection[] GetSectionsByCondition(ISectionCondition condition)
		{
			IList _sections = m_sectFile.Data.GetSectionsByCondition(condition);
			ISection[] _ret = new ISection[ _sections.Count ];
			for (int i = 0; i < _sections.Count; i++ )
			{
				ISection _s = (ISection) _sections[i];
				_ret[i] = _s;
			}
			return _ret ;
		}

		/// <summary>
		/// Selects sections whose names start with the given text, through StringStartsWith.
		/// </summary>
		public ISection[] GetSectionsStartsWith(string partSectionName)
		{
			return GetSectionsByName( new Conditions.StringStartsWith(partSectionName) );
		}

		/// <summary>
		/// If GetSection yields null, the static overload returns defaultValue.
		/// </summary>
		public string GetString(string sectionName, string KeyName, string defaultValue)
		{
			return GetString(GetSection(sectionName), KeyName, defaultValue);
		}

		public bool GetBool(string sectionName, string KeyName, bool defaultValue)
		{
			return GetBool(GetSection(sectionName), KeyName, defaultValue);
		}

		public int GetInt(string sectionName, string KeyName, int defaultValue)
		{
			return GetInt(GetSection(sectionName), KeyName, defaultValue);
		}

		public object GetConvertedObject(string sectionName, string KeyName, object defaultValue)
		{
			return GetConvertedObject(GetSection(sectionName), KeyName, defaultValue);
		}

		public float GetFloat( string sectionName, string KeyName, float defaultValue)
		{
			return GetFloat( GetSection( sectionName ), KeyName, defaultValue);
		}

		public string[] GetStringArray( string sectionName, string KeyName, string[] defaultValue)
		{
			return GetStringArray(GetSection( sectionName ), KeyName, defaultValue ) ;
		}

		public float[] GetFloatArray( string sectionName, string KeyName, float[] defaultValue)
		{
			return GetFloatArray( GetSection(sectionName), KeyName, defaultValue );
		}

		public string[] GetValuesStartsWith(string sectionName, string KeyPartName, string[] defaultValue)
		{
			return GetValuesStartsWith( GetSection(sectionName),KeyPartName,defaultValue );
		}


		#region Static get methods

		/// <summary>
		/// A section that does not implement IGetKeys reports no keys instead of failing.
		/// </summary>
		public static string[] GetKeys(ISection section)
		{
			if (section is IGetKeys)
			{
				IGetKeys _gk = section as IGetKeys;
				return _gk.GetKeys();
			}
			else
			{
				return new string[0];
			}
		}

		/// <summary>
		/// A null condition keeps every key, and the kept keys stay in the section's order.
		/// </summary>
		public static string[] GetKeys(ISection section, IStringCondition stringCondition)
		{
			ArrayList _resultArray = new ArrayList(1);
			if (section is IGetKeys)
			{
				IGetKeys _gk = section as IGetKeys;
				string[] _keys = _gk.GetKeys();
				_resultArray.Capacity = _keys.Length;
				foreach( string _key in _keys)
				{
					if ( stringCondition == null || stringCondition.ItemMatchesCondition( _key ) )
					{
						_resultArray.Add( _key ) ;
					}
				}
			}
			return (string[]) _resultArray.ToArray( typeof(string));
		}

		/// <summary>
		/// Converts with the converter found for defaultValue, so defaultValue must be non-null
		/// whenever the key is present. A missing section or key returns defaultValue unconverted.
		/// </summary>
		public static object GetConvertedObject(ISection section, string KeyName, object defaultValue)
		{
			object _result = defaultValue;

			if (section != null)
			{
				string _valueStr = section.GetValue(KeyName, null);
				if (_valueStr != null)
				{
					_result = TypeDescriptor.GetConverter(defaultValue).ConvertTo(_valueStr, defaultValue.GetType());
				}
			}
			return _result;
		}

		/// <summary>
		/// For a missing key, the section's own GetValue decides the result, and it receives
		/// defaultValue.
		/// </summary>
		public static string GetString(ISection section, string KeyName, string defaultValue)
		{
			string _result = defaultValue;

			if (section != null)
			{
				_result = section.GetValue(KeyName, defaultValue);
			}
			
			return _result;
		}

		/// <summary>
		/// Null when the key or the section is missing.
		/// </summary>
		public static string GetString(ISection section, string KeyName)
		{
			return GetString(section, KeyName, null);
		}

		/// <summary>
		/// Convert.ToBoolean accepts "True" or "False" in any case. Text such as "1" or "yes"
		/// raises a FormatException that names the file, section and key.
		/// </summary>
		public static bool GetBool(ISection section, string KeyName, bool defaultValue)
		{
			bool _result = defaultValue;

			if (section != null)
			{
				string _valueStr = section.GetValue(KeyName, null);
				if (_valueStr != null)
				{
					try
					{
						_result = Convert.ToBoolean(_valueStr);
					}
					catch (System.FormatException e)
					{
						throw new System.FormatException(
							"Format Exception in file " + section.Parent.FileName +
							"; Section = " + section.Name +
							"; param = " + KeyName,
							e);
					}
				}
			}

			return _result;
		}

		/// <summary>
		/// Parses through the TypeConverter for int, through ConvertTo, rather than through
		/// int.Parse.
		/// </summary>
		public static int GetInt(ISection section, string KeyName, int defaultValue)
		{
			int _result = defaultValue;

			if (section != null)
			{
				string _valueStr = section.GetValue(KeyName, null);
				if (_valueStr != null)
				{
					try
					{
						_result = ConvertTo<int>( _valueStr );
					}
					catch (System.FormatException e)
					{
						throw new System.FormatException(
							"Format Exception in file " + section.Parent.FileName +
							"; Section = " + section.Name +
							"; param = " + KeyName,
							e);
					}
				}
			}

			return _result;
		}

		/// <summary>
		/// Looks up the converter registered for T and casts its result, so T must have a converter
		/// that accepts strings.
		/// </summary>
		private static T ConvertTo<T>( string sValue )
		{
			TypeConverter tc = TypeDescriptor.GetConverter(typeof(T));
			return (T) tc.ConvertFromString( sValue );
		}


		/// <summary>
		/// Convert.ToSingle follows the current culture, whereas GetFloatArray uses the invariant
		/// culture. "1.5" can therefore be read differently under a culture that uses a comma as
		/// its decimal separator.
		/// </summary>
		public static float GetFloat(ISection section, string KeyName, float defaultValue)
		{
			float _result = defaultValue;

			if (section != null)
			{
				string _valueStr = section.GetValue(KeyName, null);
				if (_valueStr != null)
				{
					try
					{
						_result = Convert.ToSingle(_valueStr);
					}
					catch (System.FormatException e)
					{
						throw new System.FormatException(
							"Format Exception in file " + section.Parent.FileName +
							"; Section = " + section.Name +
							"; param = " + KeyName,
							e);
					}
				}
			}
			return _result;
		}

		/// <summary>
		/// Split(null) splits on any whitespace, and the empty pieces left by repeated spaces are
		/// dropped, so "1  2\t3" gives {"1","2","3"}. Null input is logged and returns null, while
		/// "" gives an empty array.
		/// </summary>
		public static string[] StringArrayFromString(string StringToParse)
		{
			string[] _result = null;
			if (StringToParse != null)
			{
				string[] _strings = StringToParse.Split(null);
				ArrayList _arrayList = new ArrayList(_strings.Length);
				foreach (string _s in _strings)
				{
					if (_s.Length > 0)
						_arrayList.Add(_s);
				}

				_result = (string[])_arrayList.ToArray(typeof (string));
			}
			else
			{
				Trace.TraceError("StringArrayFromString null StringToParse");
			}

			return _result;
		}

		/// <summary>
		/// A missing key or section returns defaultValue, but a value that is present and blank
		/// gives an empty array, not the default.
		/// </summary>
		public static string[] GetStringArray(ISection section, string KeyName, string[] defaultValue)
		{
			string s = GetString(section, KeyName, null);
			if (s == null)
				return defaultValue;
			return StringArrayFromString(s);
		}

		public static string[] GetStringArray(ISection section, string KeyName)
		{
			return GetStringArray(section, KeyName, null);
		}

		/// <summary>
		/// Any token that int.Parse rejects fails the whole array with a FormatException naming the
		/// file, section and key; "1 x 3" is an example. A null section gives defaultValue.
		/// </summary>
		public static int[] GetIntArray(ISection section, string KeyName, int[] defaultValue)
		{
			int[] _result = defaultValue;

			try
			{
				string[]	_parseResult = GetStringArray(section, KeyName, null);
				if (_parseResult != null)
				{
					int[]	_valueIntArray =  new int[_parseResult.Length];
					for(int i = 0; i < _parseResult.Length; i++)
					{
						_valueIntArray[i] = int.Parse(_parseResult[i]);
					}
					_result = _valueIntArray;
				}
			}
			catch(System.FormatException e)
			{
				throw new System.FormatException(
					"Format Exception in file " + section.Parent.FileName +
					"; Section = " + section.Name +
					"; param = " + KeyName,
					e);
			}
			return _result;
		}

		/// <summary>
		/// Tokens are parsed with the invariant culture, so "0.5 1.25" gives {0.5, 1.25} whatever
		/// the system settings are.
		/// </summary>
		public static float[] GetFloatArray(ISection section, string KeyName, float[] defaultValue)
		{
			float[] _result = defaultValue;

			try
			{
				string[]	_parseResult = GetStringArray(section, KeyName, null);
				if (_parseResult != null)
				{
					float[] _valueFloatArray =  new float[_parseResult.Length];
					for(int i = 0; i < _parseResult.Length; i++)
					{
						_valueFloatArray[i] = float.Parse(_parseResult[i], System.Globalization.CultureInfo.InvariantCulture);
					}
					_result = _valueFloatArray;
				}
			}
			catch(System.FormatException e)
			{
				throw new System.FormatException(
					"Format Exception in file " + section.Parent.FileName +
					"; Section = " + section.Name +
					"; param = " + KeyName,
					e);
			}
			return _result;
		}

		public static float[] GetFloatArray(ISection section, string KeyName)
		{
			return GetFloatArray(section, KeyName, null);
		}

		/// <summary>
		/// A null section returns defaultValue; otherwise the section applies the condition and
		/// handles the default itself.
		/// </summary>
		public static string[] GetValues(ISection section, Editor.Conditions.IStringCondition condition, string[] defaultValue)
		{
			if (section == null)
				return defaultValue;
			else
				return section.GetValues(condition, defaultValue);
		}
		/// <summary>
		/// Selects values through a StringStartsWith condition built from keyPartName.
		/// </summary>
		public static string[] GetValuesStartsWith(ISection section, string keyPartName, string[] defaultValue)
		{
			if (section == null)
				return defaultValue;
			else
				return GetValues(section, new Editor.SectFile.Conditions.StringStartsWith(keyPartName), defaultValue);
		}

		#endregion
	}
}
