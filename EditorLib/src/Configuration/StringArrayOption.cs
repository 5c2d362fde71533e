using System;
using System.Collections;
using System.Globalization;

namespace Editor.Configuration
{
	/// <summary>
	/// A list of strings, saved as one value element per string.
	/// </summary>
	public class StringArrayOption : Option
	{
		private ArrayList m_value = new ArrayList();

		public StringArrayOption(string name)
		{
			Name = name;
		}

		[System.ComponentModel.Category("Option")]
		public string[] Value
		{
			get { return (string[])m_value.ToArray(typeof(string)); }
			set { SetValueChecked(value, true); }
		}

		/// <summary>
		/// Each call adds one string, as every value element of the config file is read in turn.
		/// </summary>
		public override void SetStringValue(string value, CultureInfo culture)
		{
			m_value.Add(value);
		}

		public override Type GetValueType()
		{
			return typeof(string[]);
		}

		public override object GetValue()
		{
			return Value;
		}

		public override void SetValue(object value)
		{
			m_value = value != null ? new ArrayList((ICollection)value) : new ArrayList();
		}
	}
}
