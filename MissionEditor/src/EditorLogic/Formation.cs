using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace MissionEditor.EditorLogic
{
	/// <summary>
	/// The draggable objects of the selection taken as one group. The group has a centre and a
	/// radius around it; its own handle sits on the circle above the centre, and dragging the
	/// handle moves all members while they keep their places relative to it.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Formation : IViewDraggable
	{
		private readonly List<IViewDraggable> _objects = new List<IViewDraggable>();
		/// <summary>
		/// Members' offsets from the handle, taken by UpdatePoints when a drag starts.
		/// </summary>
		private readonly List<PointF> _offsets = new List<PointF>();
		private PointF _center;
		private float _r;

		/// <summary>
		/// The selection fills the formation through Add, Remove and Clear.
		/// </summary>
		public Formation(Selection selection)
		{
		}

		public int Count
		{
			get { return _objects.Count; }
		}

		public int Size()
		{
			return _objects.Count;
		}

		[Browsable(false)]
		public PointF Center
		{
			get { return _center; }
		}

		/// <summary>
		/// Distance from the centre to the farthest member.
		/// </summary>
		public float R
		{
			get { return _r; }
		}

		public void Add(IViewDraggable obj)
		{
			if (!_objects.Contains(obj))
			{
				_objects.Add(obj);
				UpdateCenter();
			}
		}

		public void Remove(IViewDraggable obj)
		{
			if (_objects.Remove(obj))
				UpdateCenter();
		}

		public void Clear()
		{
			_objects.Clear();
			_offsets.Clear();
			UpdateCenter();
		}

		public bool Contains(IViewDraggable obj)
		{
			return _objects.Contains(obj);
		}

		/// <summary>
		/// Recomputes the centre (the mean of the members' positions) and the radius.
		/// </summary>
		public void UpdateCenter()
		{
			if (_objects.Count == 0)
			{
				_center = PointF.Empty;
				_r = 0;
				return;
			}

			float x = 0, y = 0;
			foreach (IViewDraggable obj in _objects)
			{
				PointF pt = obj.GetWorldPoint();
				x += pt.X;
				y += pt.Y;
			}
			_center = new PointF(x / _objects.Count, y / _objects.Count);

			_r = 0;
			foreach (IViewDraggable obj in _objects)
			{
				PointF pt = obj.GetWorldPoint();
				float dx = pt.X - _center.X;
				float dy = pt.Y - _center.Y;
				_r = Math.Max(_r, (float)Math.Sqrt(dx * dx + dy * dy));
			}
		}

		/// <summary>
		/// Takes the members' current offsets from the handle; SetWorldPoint places them by these.
		/// </summary>
		public void UpdatePoints()
		{
			UpdateCenter();
			PointF handle = GetWorldPoint();
			_offsets.Clear();
			foreach (IViewDraggable obj in _objects)
			{
				PointF pt = obj.GetWorldPoint();
				_offsets.Add(new PointF(pt.X - handle.X, pt.Y - handle.Y));
			}
		}

		/// <summary>
		/// Turns every member that has a direction toward the given world point (same angle
		/// convention as UnitAzimuthDragger).
		/// </summary>
		public void SetObjectsAzimuth(PointF target)
		{
			foreach (IViewDraggable obj in _objects)
			{
				IRotatebleAndSelectable rotatable = obj as IRotatebleAndSelectable;
				if (rotatable != null)
				{
					double angle = Math.Atan2(target.Y - rotatable.Point.Y, target.X - rotatable.Point.X);
					rotatable.Azimuth = (float)Math.Round(180.0 * angle / Math.PI, 1);
				}
			}
		}

		/// <summary>
		/// Places the members in lines of objPerLine, distObjects apart in a line and distLines
		/// apart between lines, with the block centred on the formation's centre.
		/// </summary>
		public void ArrangeMissionGenFormation(int objPerLine, int distObjects, int distLines)
		{
			if (_objects.Count == 0 || objPerLine <= 0)
				return;

			UpdateCenter();
			int lines = (_objects.Count + objPerLine - 1) / objPerLine;
			int perLine = Math.Min(objPerLine, _objects.Count);
			float left = _center.X - (perLine - 1) * distObjects / 2.0f;
			float top = _center.Y + (lines - 1) * distLines / 2.0f;
			for (int i = 0; i < _objects.Count; i++)
			{
				int line = i / objPerLine;
				int column = i % objPerLine;
				_objects[i].SetWorldPoint(new PointF(left + column * distObjects, top - line * distLines));
			}
			UpdateCenter();
		}

		#region IViewDraggable Members

		/// <summary>
		/// The handle: on the circle, straight above the centre.
		/// </summary>
		public PointF GetWorldPoint()
		{
			return new PointF(_center.X, _center.Y + _r);
		}

		public void SetWorldPoint(PointF pos)
		{
			if (_offsets.Count != _objects.Count)
				UpdatePoints();
			for (int i = 0; i < _objects.Count; i++)
				_objects[i].SetWorldPoint(new PointF(pos.X + _offsets[i].X, pos.Y + _offsets[i].Y));
			UpdateCenter();
		}

		public RectangleF GetWorldRect()
		{
			PointF pt = GetWorldPoint();
			return Selection.GetWorldRect(pt.X, pt.Y, 4);
		}

		#endregion
	}
}
