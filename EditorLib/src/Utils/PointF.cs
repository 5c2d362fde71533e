using System;
using System.ComponentModel;
using System.Globalization;

namespace Editor.Utils
{
	/// <summary>
	/// A mutable point that objects can share and derive from (mission points, road points). It
	/// converts implicitly to and from System.Drawing.PointF; its text form is "X Y" (invariant culture).
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(PointFConverter))]
	public class PointF
	{
		protected float _x;
		protected float _y;

		public PointF()
		{
		}

		public PointF( float x, float y )
		{
			_x = x;
			_y = y;
		}

		public PointF( PointF point )
		{
			_x = point._x;
			_y = point._y;
		}

		public virtual float X
		{
			get { return _x; }
			set { _x = value; }
		}

		public virtual float Y
		{
			get { return _y; }
			set { _y = value; }
		}

		/// <summary>
		/// The point as a System.Drawing.PointF; setting it sets X and Y.
		/// </summary>
		[Browsable(false)]
		public System.Drawing.PointF Value
		{
			get { return new System.Drawing.PointF( X, Y ); }
			set { Set( value.X, value.Y ); }
		}

		public void Set( float x, float y )
		{
			X = x;
			Y = y;
		}

		public void Offset( float dx, float dy )
		{
			X += dx;
			Y += dy;
		}

		public float Distance( PointF point )
		{
			float dx = point.X - X;
			float dy = point.Y - Y;
			return (float)Math.Sqrt( dx * dx + dy * dy );
		}

		public override string ToString()
		{
			return X.ToString( CultureInfo.InvariantCulture ) + " " + Y.ToString( CultureInfo.InvariantCulture );
		}

		public static implicit operator System.Drawing.PointF( PointF point )
		{
			return point.Value;
		}

		public static implicit operator PointF( System.Drawing.PointF point )
		{
			return new PointF( point.X, point.Y );
		}
	}

	/// <summary>
	/// Converts a PointF from its text form "X Y". When the context holds a PointF, that point is
	/// set and returned, so a point can be read into an existing object.
	/// </summary>
	public class PointFConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
		{
			return sourceType == typeof(string) || base.CanConvertFrom( context, sourceType );
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			string text = value as string;
			if( text == null )
				return base.ConvertFrom( context, culture, value );

			string[] parts = text.Split( (char[])null, StringSplitOptions.RemoveEmptyEntries );
			if( parts.Length != 2 )
				throw new FormatException( "A point needs two numbers \"X Y\": " + text );

			PointF point = Editor.ComponentModel.TypeDescriptorContext.GetValue( context, null ) as PointF ?? new PointF();
			culture = culture ?? CultureInfo.InvariantCulture;
			point.Set( float.Parse( parts[0], culture ), float.Parse( parts[1], culture ) );
			return point;
		}
	}
}
