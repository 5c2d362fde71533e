/*
 * Wraps one Color as a named option, readable as a typed Color property or as an untyped object;
 * the nested converter makes it expandable in a property grid, listing Name and Color first.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Editor.Configuration
{
	[TypeConverter(typeof(ColorOption.Converter))]
	public class ColorOption : Option
	{
		public ColorOption(string name)
		{
			Name = name;
		}

		[Category("Option")]
		public Color Color
		{
			get
			{
				return m_value;
			}
			set
			{
				SetValueChecked(value, true);
			}
		}

		public override Type GetValueType()
		{
			return typeof(Color);
		}

		public override object GetValue()
		{
			return m_value;
		}

		public override void SetValue(object value)
		{
			// Assigns directly and bypasses SetValueChecked, unlike the Color setter; a null or
			// non-Color argument throws on the cast.
			m_value = (Color)value;
		}

		public class Converter : ExpandableObjectConverter
		{
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				PropertyDescriptorCollection props = base.GetProperties(context, value, attributes);
				return props.Sort(new string[] { "Name", "Color" });
			}
		}

		private Color m_value;
	}
}
