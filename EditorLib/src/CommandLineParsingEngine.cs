/*
 * Turns an argument array into a case-insensitive name-to-value dictionary and answers typed
 * lookups on it. Parse walks the words left to right and holds at most one pending name. A later
 * bare word becomes that name's value, while another name or the end of input stores it as the
 * flag "true". The first value stored for a name wins. Parse must have run, through the array
 * constructor or directly, before any enumeration or lookup, because the dictionary is only
 * created there.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace Editor
{
	/// <summary>
	/// Command line arguments parser.
	/// </summary>
	public class CommandLineParsingEngine : IEnumerable
	{
		private StringDictionary _arguments;
		
		public CommandLineParsingEngine()
		{
		}

		public CommandLineParsingEngine(string[] args)
		{
			Parse(args);
		}
		
		public IEnumerator GetEnumerator()
		{
			return _arguments.GetEnumerator();
		}

		public void Parse(string[] args)
		{
			_arguments = new StringDictionary();

			// Split is limited to three parts, so "-a:b=c" gives "", "a", "b=c" and only the first
			// separator after the name counts.
			Regex spliter = new Regex(@"^-{1,2}|^/|=|:",
									  RegexOptions.IgnoreCase|RegexOptions.Compiled);

			// Strips at most one leading and one trailing quote, so a quoted "a b" becomes a b.
			Regex remover = new Regex(@"^['""]?(.*?)['""]?$",
									  RegexOptions.IgnoreCase|RegexOptions.Compiled);

			string parameter = null;
			string[] parts;

			foreach(string txt in args)
			{
				// Only a prefixed name is split; any other word is a whole value.
				parts = (txt.StartsWith("-") || txt.StartsWith("/")) ? spliter.Split(txt, 3) : new string[] { txt };

				switch(parts.Length)
				{
				// A bare word with no pending name is dropped.
				case 1:
					if (parameter != null)
					{
						if (!_arguments.ContainsKey(parameter))
						{
							parts[0] = remover.Replace(parts[0], "$1");
							_arguments.Add(parameter, parts[0]);
						}
						parameter = null;
					}
					break;
				// A lone name closes any pending name as a flag, then waits for a value of its
				// own.
				case 2:
					if (parameter != null)
					{
						if (!_arguments.ContainsKey(parameter))
							_arguments.Add(parameter, "true");
					}
					parameter = parts[1];
					break;
				// Name and value come in one word, e.g. "/v" then "-n=5" stores v = "true" and
				// then n = "5", leaving nothing pending.
				case 3:
					if (parameter != null)
					{
						if (!_arguments.ContainsKey(parameter))
							_arguments.Add(parameter, "true");
					}

					parameter = parts[1];

					if (!_arguments.ContainsKey(parameter))
					{
						parts[2] = remover.Replace(parts[2], "$1");
						_arguments.Add(parameter, parts[2]);
					}

					parameter = null;
					break;
				}
			}
			// A trailing name with no value, such as a final "-v", becomes the flag "true".
			if (parameter != null)
			{
				if (!_arguments.ContainsKey(parameter))
					_arguments.Add(parameter, "true");
			}
		}

		public string this[string paramName]
		{
			get
			{
				// A missing name yields an empty string rather than null.
				return ToString(paramName, String.Empty);
			}
		}

		public bool Exists(string paramName)
		{
			// StringDictionary returns null for an absent key, so this serves as the presence
			// test.
			if (_arguments[paramName] != null)
				return true;
			else
				return false;
		}

		public string ToString(string paramName, string defaultValue)
		{
			if (Exists(paramName))
				return _arguments[paramName].ToString();
			else
				return defaultValue;
		}

		public bool ToBoolean(string paramName, bool defaultValue)
		{
			// Flags stored by Parse are "true", which Convert accepts; text it cannot read as a
			// boolean makes it throw.
			if (Exists(paramName))
				return Convert.ToBoolean(_arguments[paramName]);
			else
				return defaultValue;
		}

		public Int16 ToInt16(string paramName)
		{
			// An absent name gives 0, while a stored value that is not numeric makes Convert
			// throw.
			if (Exists(paramName))
				return Convert.ToInt16(_arguments[paramName]);
			else
				return 0;
		}

		public Int32 ToInt32(string paramName)
		{
			if (Exists(paramName))
				return Convert.ToInt32(_arguments[paramName]);
			else
				return 0;
		}

		public Int64 ToInt64(string paramName)
		{
			if (Exists(paramName))
				return Convert.ToInt64(_arguments[paramName]);
			else
				return 0;
		}

		public float ToSingle(string paramName)
		{
			if (Exists(paramName))
				return Convert.ToSingle(_arguments[paramName]);
			else
				return 0;
		}
	}
}
