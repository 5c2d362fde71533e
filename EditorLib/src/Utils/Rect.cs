using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace Editor.Utils
{
	/// <summary>
	/// A mutable rectangle in world coordinates, where Y grows upward: the bottom border is Y and
	/// the top border is Y + Height. Its text form is "X Y Width Height" (invariant culture).
	/// </summary>
	[TypeConverter(typeof(RectConverter))]
	public class Rect
	{
		protected float m_x;
		protected float m_y;
		protected float m_width;
		protected float m_height;

		public Rect()
		{
		}

		public Rect( float x, float y, float width, float height )
		{
			Set( x, y, width, height );
		}

		public virtual float X
		{
			get { return m_x; }
			set { m_x = value; }
		}

		public virtual float Y
		{
			get { return m_y; }
			set { m_y = value; }
		}

		public virtual float Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public virtual float Height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		/// <summary>
		/// True while the rectangle has no area.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get { return Width <= 0 || Height <= 0; }
		}

		[Browsable(false)]
		public Point Point
		{
			get { return new Point( (int)X, (int)Y ); }
		}

		[Browsable(false)]
		public Point CenterPoint
		{
			get { return new Point( (int)(X + Width / 2), (int)(Y + Height / 2) ); }
		}

		[Browsable(false)]
		public System.Drawing.PointF CenterPointF
		{
			get { return new System.Drawing.PointF( X + Width / 2, Y + Height / 2 ); }
		}

		[Browsable(false)]
		public RectangleF RectangleF
		{
			get { return new RectangleF( X, Y, Width, Height ); }
		}

		public void Set( float x, float y, float width, float height )
		{
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
		}

		public void Set( Rect rect )
		{
			Set( rect.X, rect.Y, rect.Width, rect.Height );
		}

		public virtual void Offset( float dx, float dy )
		{
			m_x += dx;
			m_y += dy;
		}

		/// <summary>
		/// Grows the rectangle to the smallest one that holds both it and rect. An empty rectangle
		/// keeps its position as a corner of the result.
		/// </summary>
		public void Merge( RectangleF rect )
		{
			float left = Math.Min( X, rect.Left );
			float bottom = Math.Min( Y, rect.Top );
			float right = Math.Max( X + Width, rect.Right );
			float top = Math.Max( Y + Height, rect.Bottom );
			Set( left, bottom, right - left, top - bottom );
		}

		/// <summary>
		/// Borders count as inside.
		/// </summary>
		public bool Contains( float x, float y )
		{
			return x >= X && x <= X + Width && y >= Y && y <= Y + Height;
		}

		public bool IsInside( PointF point )
		{
			return Contains( point.X, point.Y );
		}

		/// <summary>
		/// Which part of a window rectangle (Y growing downward) the point is on: the borders that are
		/// nearer than tolerance (a corner gives two), Move when it is inside away from the borders,
		/// and None when it is outside.
		/// </summary>
		public static RectPart Contains( RectangleF rect, float x, float y, float tolerance )
		{
			if( x < rect.Left - tolerance || x > rect.Right + tolerance ||
				y < rect.Top - tolerance || y > rect.Bottom + tolerance )
				return RectPart.None;

			RectPart part = RectPart.None;
			if( Math.Abs( x - rect.Left ) <= tolerance )
				part |= RectPart.Left;
			else if( Math.Abs( x - rect.Right ) <= tolerance )
				part |= RectPart.Right;
			if( Math.Abs( y - rect.Top ) <= tolerance )
				part |= RectPart.Top;
			else if( Math.Abs( y - rect.Bottom ) <= tolerance )
				part |= RectPart.Bottom;
			return part == RectPart.None ? RectPart.Move : part;
		}

		/// <summary>
		/// Moves the left border to x and keeps the right one. When x passes the right border the
		/// rectangle shrinks to zero width there and false is returned, so the caller goes on
		/// with the right border.
		/// </summary>
		public bool SetLeftBorder( float x )
		{
			float right = X + Width;
			if( x > right )
			{
				X = right;
				Width = 0;
				return false;
			}
			X = x;
			Width = right - x;
			return true;
		}

		/// <summary>
		/// Moves the right border to x; false (and zero width) when x passes the left border.
		/// </summary>
		public bool SetRightBorder( float x )
		{
			if( x < X )
			{
				Width = 0;
				return false;
			}
			Width = x - X;
			return true;
		}

		/// <summary>
		/// Moves the bottom border (Y) to y and keeps the top one; false (and zero height at the
		/// top border) when y passes the top border.
		/// </summary>
		public bool SetBottomBorder( float y )
		{
			float top = Y + Height;
			if( y > top )
			{
				Y = top;
				Height = 0;
				return false;
			}
			Y = y;
			Height = top - y;
			return true;
		}

		/// <summary>
		/// Moves the top border (Y + Height) to y; false (and zero height) when y passes the bottom
		/// border.
		/// </summary>
		public bool SetTopBorder( float y )
		{
			if( y < Y )
			{
				Height = 0;
				return false;
			}
			Height = y - Y;
			return true;
		}

		/// <summary>
		/// Moves rect inside this rectangle, shrinking it first where it is larger.
		/// </summary>
		public void Clamp( Rect rect )
		{
			float width = Math.Min( rect.Width, Width );
			float height = Math.Min( rect.Height, Height );
			rect.X = Math.Max( X, Math.Min( rect.X, X + Width - width ) );
			rect.Y = Math.Max( Y, Math.Min( rect.Y, Y + Height - height ) );
			rect.Width = width;
			rect.Height = height;
		}

		/// <summary>
		/// Moves point to the nearest position inside this rectangle.
		/// </summary>
		public void Clamp( PointF point )
		{
			point.X = Math.Max( X, Math.Min( point.X, X + Width ) );
			point.Y = Math.Max( Y, Math.Min( point.Y, Y + Height ) );
		}

		/// <summary>
		/// Rounds position and size to whole numbers.
		/// </summary>
		public void Round()
		{
			X = (float)Math.Round( X );
			Y = (float)Math.Round( Y );
			Width = (float)Math.Round( Width );
			Height = (float)Math.Round( Height );
		}

		/// <summary>
		/// Reads the attributes x, y, width and height; a missing one reads as 0.
		/// </summary>
		public virtual void LoadFromXml( XmlElement node )
		{
			m_x = (float)Editor.Xml.Xml.GetAttrValue( node, "x", 0f );
			m_y = (float)Editor.Xml.Xml.GetAttrValue( node, "y", 0f );
			m_width = (float)Editor.Xml.Xml.GetAttrValue( node, "width", 0f );
			m_height = (float)Editor.Xml.Xml.GetAttrValue( node, "height", 0f );
		}

		public virtual void SaveToXml( XmlElement node )
		{
			Editor.Xml.Xml.AppendAttribute( node, "x", X.ToString() );
			Editor.Xml.Xml.AppendAttribute( node, "y", Y.ToString() );
			Editor.Xml.Xml.AppendAttribute( node, "width", Width.ToString() );
			Editor.Xml.Xml.AppendAttribute( node, "height", Height.ToString() );
		}

		public override string ToString()
		{
			CultureInfo invariant = CultureInfo.InvariantCulture;
			return X.ToString( invariant ) + " " + Y.ToString( invariant ) + " " + Width.ToString( invariant ) + " " + Height.ToString( invariant );
		}
	}

	/// <summary>
	/// Shows a Rect as expandable X, Y, Width and Height and reads it from its text form
	/// "X Y Width Height". When the context holds a Rect, that rectangle is set and returned.
	/// </summary>
	public class RectConverter : ExpandableObjectConverter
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
			if( parts.Length != 4 )
				throw new FormatException( "A rect needs four numbers \"X Y Width Height\": " + text );

			culture = culture ?? CultureInfo.InvariantCulture;
			Rect rect = Editor.ComponentModel.TypeDescriptorContext.GetValue( context, null ) as Rect ?? new Rect();
			rect.X = float.Parse( parts[0], culture );
			rect.Y = float.Parse( parts[1], culture );
			rect.Width = float.Parse( parts[2], culture );
			rect.Height = float.Parse( parts[3], culture );
			return rect;
		}
	}
}
