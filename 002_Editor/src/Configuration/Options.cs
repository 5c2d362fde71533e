namespace Editor.Configuration
{
	using System;
	using System.ComponentModel;
	/// <summary>
	/// Value has a setter, so any handler receiving these args can replace the value it carries.
	/// </summary>
	public class SetValueArgs : System.EventArgs
	{
		public SetValueArgs(Option option, object value) 
		{
			this.option = option;
			this.value = value;
		}
		public Option Option
		{
			get { return this.option; }
		}
		public object Value
		{
			set { this.value = value; }
			get { return this.value; }
		}
		private Option option;
		private Object value;
	}

	/// <summary>
	/// Represents a numeric option.
	/// </summary>
	public class IntOption : Option
	{
		public IntOption(string name) 
		{
			Name = name;
		}

		#region Properties
		[CategoryAttribute("Option")]
		public int Value 
		{
			get { return this.m_value; }
			// The property setter goes through SetValueChecked, while SetValue below assigns the
			// field directly.
			set { this.SetValueChecked(value, true); }
		}
		#endregion Properties

		#region Option
		public override Type GetValueType()
		{
			return typeof(int);
		}
		public override object GetValue() 
		{
			return m_value;
		}
		public override void SetValue(object value) 
		{
			// Unboxing cast: any value that is not a boxed int, e.g. a boxed long or a string,
			// throws InvalidCastException.
			m_value = (int)value;
		}
		#endregion Option
		private int m_value;
	}

	/// <summary>
	/// Represents a boolean (True or False) option.
	/// </summary>
	public class BoolOption : Option
	{
		public BoolOption(string name)
		{
			Name = name;
		}

		#region Properties
		[CategoryAttribute("Option")]
		public bool Value 
		{
			get { return this.m_value; }
			set { this.SetValueChecked(value, true); }
		}
		#endregion Properties

		#region Option
		public override Type GetValueType()
		{
			return typeof(bool);
		}
		public override object GetValue() 
		{
			return m_value;
		}
		public override void SetValue(object value) 
		{
			// Non-bool values are ignored and the current value stays, unlike IntOption, which
			// throws.
			if (value is bool)
				m_value = (bool)value;
		}
		#endregion Option
		private bool m_value;
	}
}
