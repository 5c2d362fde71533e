/*
 * Lets the map view drag a handle to set a unit's azimuth. The handle's position comes from the
 * unit's point and current azimuth. Dropping it turns the offset from the unit into a new azimuth,
 * and selection passes through to the unit.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;

using MissionEditor.EditorLogic;
using MissionEditor.Render;

namespace MissionEditor.Objects
{
	internal class UnitAzimuthDragger:
		IViewDraggable,ISelectable
	{
		IRotatebleAndSelectable m_unit;

		double m_angle;

		public IRotatebleAndSelectable Unit
		{
			get {return m_unit;}
		}

		public UnitAzimuthDragger(IRotatebleAndSelectable unit)
		{
			m_unit=unit;
			m_angle=Math.PI*(m_unit.Azimuth)/180.0;
		}
		
		#region IViewDraggable Members
		public RectangleF GetWorldRect()
		{
			PointF pt=GetWorldPoint();
			float sz=0.5f;
			return new RectangleF(pt.X-sz/2.0f,pt.Y-sz/2.0f,sz,sz);
		}

		public PointF GetWorldPoint()
		{
			// Recomputed from the unit on every call, so azimuth changes made elsewhere move the
			// handle.
			m_angle=Math.PI*(m_unit.Azimuth)/180.0;
			Vector2 v=Graphics2D.Rotate(m_unit.Point.X,m_unit.Point.Y,2.0f,m_angle);
			return new PointF(v.X,v.Y);
		}

		public void SetWorldPoint(PointF pos)
		{
			float dx=pos.X-m_unit.Point.X;
			float dy=pos.Y-m_unit.Point.Y;

			// Atan2 gives the direction from the unit to the drop point, rounded to 0.1 degree,
			// e.g. dx 0 and dy 2 give 90.0; results lie from -180 to 180.
			m_angle=Math.Atan2(dy,dx);
			float val=(float)Math.Round(180.0*m_angle/Math.PI,1);

			
			m_unit.Azimuth=val;
		}
		#endregion

		#region ISelectable Members

		public void Select(bool bSelect)
		{
			m_unit.Select(bSelect);
		}

		public bool IsSelected()
		{
			return m_unit.IsSelected();
		}

		#endregion
	}
}
