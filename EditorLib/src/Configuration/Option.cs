using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;

namespace Editor.Configuration
{
	/// <summary>
	/// One named value in the options tree. Values are kept as text in the config file, converted
	/// with the culture of the options they belong to.
	/// </summary>
	public abstract class Option
	{
		private string m_name;
		private IOptions m_parent;

		[Category("Option")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		[Browsable(false)]
		public IOptions Parent
		{
			get { return m_parent; }
			set { m_parent = value; }
		}

		public abstract Type GetValueType();
		public abstract object GetValue();
		public abstract void SetValue(object value);

		/// <summary>
		/// Type name written to the config file; the factory maps it back to the option class.
		/// </summary>
		public virtual Type GetSerializeType()
		{
			return GetValueType();
		}

		/// <summary>
		/// Extra attributes written to the option's element; null for none.
		/// </summary>
		public virtual NameValueCollection GetAttributes()
		{
			return null;
		}

		/// <summary>
		/// Takes an attribute or child element of the option's element other than its value.
		/// </summary>
		public virtual void SetParam(string name, string value, CultureInfo culture)
		{
		}

		public virtual void SetStringValue(string value, CultureInfo culture)
		{
			SetValue(TypeDescriptor.GetConverter(GetValueType()).ConvertFromString(null, culture, value));
		}

		public virtual string GetStringValue()
		{
			CultureInfo culture = m_parent != null ? m_parent.Culture : CultureInfo.InvariantCulture;
			return TypeDescriptor.GetConverter(GetValueType()).ConvertToString(null, culture, GetValue());
		}

		/// <summary>
		/// Sets the value as an edit: the options it belongs to, up to the root, are marked
		/// modified so they are saved.
		/// </summary>
		public void SetValueChecked(object value, bool notify)
		{
			SetValue(value);
			for (IOptions p = m_parent; p != null; p = p.Parent)
			{
				p.Modified = true;
			}
		}

		public override string ToString()
		{
			object value = GetValue();
			return value != null ? value.ToString() : string.Empty;
		}
	}
}
