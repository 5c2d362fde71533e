/*
 * Holds one float option. Setting Value goes through SetValueChecked, so the parent options are
 * marked modified, while SetValue, which SetStringValue calls on load, only converts and stores.
 */
using System;

namespace Editor.Configuration
{
	/// <summary>
	/// Option that holds a float value.
	/// </summary>
	public class FloatOption : Option
	{
		private float m_value;

		public FloatOption(string name)
		{
			Name = name;
		}

		[System.ComponentModel.Category("Option")]
		public float Value
		{
			get { return m_value; }
			set { SetValueChecked(value, true); }
		}

		public override Type GetValueType()
		{
			return typeof(float);
		}

		public override object GetValue()
		{
			return m_value;
		}

		public override void SetValue(object value)
		{
			m_value = Convert.ToSingle(value);
		}
	}
}
