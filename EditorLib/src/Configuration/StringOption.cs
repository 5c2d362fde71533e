/*
 * Holds one string setting. SetStringValue and SetValue write the field directly, while the Value
 * setter goes through the inherited SetValueChecked.
 */
using System;
using System.Globalization;

namespace Editor.Configuration
{
	/// <summary>
	/// String Option. 
	/// </summary>
	public class StringOption : Option
	{
		private string m_value;

		public StringOption(string name)
		{
			Name = name;
		}

		[System.ComponentModel.Category("Option")]
		public string Value
		{
			get { return m_value; }
			set { this.SetValueChecked(value, true); }
		}

		public override void SetStringValue(String value, CultureInfo culture)
		{
			m_value = value;
		}

		public override Type GetValueType()
		{
			return typeof(string);
		}

		public override Object GetValue()
		{
			return m_value;
		}

		public override String GetStringValue()
		{
			return m_value;
		}

		public override void SetValue(object value)
		{
			// Non-null objects are stored as their ToString text, so the integer 5 becomes "5".
			// Null stays null.
			m_value = value != null ? value.ToString() : null;
		}
	}
}
