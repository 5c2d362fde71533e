/*
 * Holds an X, Y, H point that raises PointChanged after a coordinate changes. The X, Y and H
 * properties always notify. The setX, setY and setH methods let a caller write a coordinate
 * without notifying, for example to set several values before one notification. Clone copies the
 * coordinates but not the subscribers.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Editor.ComponentModel;

namespace MissionEditor.Objects.Sounds
{
	[TypeConverter(typeof(ExpandableObjectConverterOrdered))]
	public class PointWithH
	{
		private float _x;

		private float _y;

		private float _h;

		/// <summary>
		/// Backing delegate for PointChanged; it is null while nobody is subscribed.
		/// </summary>
		private EventHandler	 _pointChanged;

		public event EventHandler PointChanged
		{ 
			// Synchronized makes add and remove lock on this instance, so concurrent subscriptions
			// cannot lose a combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{ this._pointChanged=(EventHandler) Delegate.Combine(this._pointChanged,value);	}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{	this._pointChanged = (EventHandler)Delegate.Remove(this._pointChanged, value);	}
		}

		[PropertyOrder(1)]
		public float X
		{
			get { return _x;}
			set 
			{ 
				_x=value;
				FirePointChanged();
			}
		}
		[PropertyOrder(2)]
		public float Y
		{
			get { return _y;	}
			set 
			{ 
				_y=value;
				FirePointChanged();
			}
		}
		[PropertyOrder(3)]
		public float H
		{
			get { return _h; }
			set 
			{ 
				_h=value;
				FirePointChanged();
			}
		}

		public void setX(float x, bool bNotify)
		{
			_x=x;
			if (bNotify)
				FirePointChanged();
		}
		public void setY(float y, bool bNotify)
		{
			_y=y;
			if (bNotify)
				FirePointChanged();
		}
		public void setH(float h, bool bNotify)
		{
			_h=h;
			if (bNotify)
				FirePointChanged();
		}
		

		public PointWithH Clone()
		{
			PointWithH p=new PointWithH();
			p._h=this._h;
			p._x=this._x;
			p._y=this._y;
			return p;
		}

		/// <summary>
		/// Raises PointChanged with this point as sender, and does nothing when there are no
		/// subscribers.
		/// </summary>
		protected void FirePointChanged()
		{
			if (this._pointChanged!=null) 
				this._pointChanged(this,EventArgs.Empty);
		}

		public override string ToString()
		{
			// Produces the coordinates separated by spaces, e.g. 1 2.5 0.
			return string.Format("{0} {1} {2}",_x,_y,_h);
		}


	}

}
