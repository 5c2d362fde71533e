/*
 * Holds an RGB colour whose components the property grid edits, clamped to 0..1, and each edit
 * marks the owning mission modified. The nested converter makes the colour expandable in the grid
 * with children ordered R, G, B and shows it as three numbers. It also parses a typed string back
 * into the colour through the clamping setters, finding the mission from the grid context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Editor.Utils;
using Editor.Xml;

namespace MissionEditor.Objects
{
	/// <summary>
	/// Color for ambient and directional light.
	/// All components are in range 0..1.
	/// </summary>
	[TypeConverter(typeof(Converter))]
	public class Color01
	{
		private float _r;
		private float _g;
		private float _b;

		private readonly Mission _mission;

		public Color01(Mission mission)
		{
			_mission = mission;
		}

		public Color01(Mission mission, float r, float g, float b)
			: this(mission)
		{
			Set(r, g, b);
		}

		/// <summary>
		/// Unlike the R, G and B setters, neither Set overload clamps its values or marks the
		/// mission modified.
		/// </summary>
		public void Set(float r, float g, float b)
		{
			_r = r; _g = g; _b = b;
		}

		/// <summary>
		/// Reads elements 0, 1 and 2, so the array needs at least three entries.
		/// </summary>
		public void Set(float[] rgb)
		{
			_r = rgb[0];
			_g = rgb[1];
			_b = rgb[2];
		}

		[Description("R-component 0..1"),
		RefreshProperties(RefreshProperties.All)]
		public float R
		{
			get { return _r; }
			set 
			{
				_r = crop(value);
				_mission.SetModified();
			}
		}

		[Description("G-component 0..1"),
		RefreshProperties(RefreshProperties.All)]
		public float G
		{
			get { return _g; }
			set
			{
				_g = crop(value);
				_mission.SetModified();
			}
		}

		[Description("B-component 0..1"),
		RefreshProperties(RefreshProperties.All)]
		public float B
		{
			get { return _b; }
			set
			{
				_b = crop(value);
				_mission.SetModified();
			}
		}

		/// <summary>
		/// Clamps to 0..1: 1.7 becomes 1, -0.2 becomes 0, and 0.4 stays 0.4.
		/// </summary>
		private float crop(float val)
		{
			if (val > 1)
				return 1;
			if (val < 0)
				return 0;
			return val;
		}

		[Browsable(false)]
		public Mission Mission
		{
			get { return _mission; }
		}

		public override string ToString()
		{
			// Each component is padded to at least two characters wide.
			return string.Format("{0,2} {1,2} {2,2}", _r, _g, _b);
		}

		public class Converter : ExpandableObjectConverter
		{
			public override PropertyDescriptorCollection GetProperties(
				ITypeDescriptorContext context,
				object value,
				Attribute[] attributes)
			{
				PropertyDescriptorCollection collection =
					base.GetProperties(context, value, attributes);
				// Orders the expanded child properties R, G, B rather than the default order.
				return collection.Sort(new string[] { "R", "G", "B" });
			}

			public override object ConvertTo(
				ITypeDescriptorContext context,
				System.Globalization.CultureInfo culture,
				object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					return value.ToString();
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override bool CanConvertFrom(
				ITypeDescriptorContext context,
				Type sourceType)
			{
				if (sourceType == typeof(string))
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(
				ITypeDescriptorContext context,
				System.Globalization.CultureInfo culture,
				object value)
			{
				if (value is string)
				{
					object[] array = StringParser.ObjectArrayFromString(
						typeof(float), (string)value);

					Mission mission;
					// The context instance is either the mission itself or a Color01 whose mission
					// is reused; any other instance throws.
					if (context.Instance is Mission)
						mission = (Mission)context.Instance;
					else if (context.Instance is Color01)
						mission = ((Color01)context.Instance).Mission;
					else
						throw new Microsoft.DirectX.Direct3D.InvalidCallException("I cannot find Mission object");

					Color01 ownerColor = (Color01)Editor.ComponentModel.TypeDescriptorContext.GetValue(
						context,
						new Color01(mission));

					// Components are assigned only when exactly three numbers were parsed;
					// otherwise none is set. Going through R, G and B clamps them, so parsed
					// values 0.5, 2 and -1 become 0.5, 1 and 0, and each assignment marks the
					// mission modified.
					if (array.Length == 3)
					{
						ownerColor.R = (float)array[0];
						ownerColor.G = (float)array[1];
						ownerColor.B = (float)array[2];
					}

					return ownerColor;
				}
				return base.ConvertFrom(context, culture, value);
			}
		}
	}
}
