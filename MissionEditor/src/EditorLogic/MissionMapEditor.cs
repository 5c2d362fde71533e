/*
 * Turns mouse input on a DirectX map view into view changes and edits of a mission. It keeps a
 * view region over the map texture and a destination rectangle matching the window, and their
 * width ratio is the zoom that every window/world conversion uses. A mouse-down records the press,
 * picks what it grabbed and sets a drag mode. Each mouse-move then pans or zooms the view, or
 * applies the drag as commands run through Root.Instance.CmdEnv. A mouse-up finishes box or click
 * selection and resets the drag state. View changes pass through UpdateViewRect, which clamps the
 * region to the texture unless it is locked, re-projects road vertex buffers into window space and
 * can raise ViewRectChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using Editor;
using Editor.Commands;
using Editor.Utils;
using Editor.Windows.Forms;

using Editor.Math2D;

using Microsoft.DirectX;

using MissionEditor.Forms.Render;
using MissionEditor.Objects;
using MissionEditor.Objects.Roads;
using MissionEditor.Objects.Sounds;
using MissionEditor.EditorLogic.Commands;
using MissionEditor.EditorLogic;

using PointF = System.Drawing.PointF;

namespace MissionEditor.EditorLogic {

	/// <summary>
	/// Holds per-window view and drag state; the selection itself lives in the Selection.Instance
	/// singleton, so every instance reads and edits the same selection.
	/// </summary>
	public class MissionMapEditor
	{
		/// <summary>
		/// String keys under which the button and modifier combinations from updateActions are
		/// registered in, and queried from, _actionState.
		/// </summary>
		public class Actions
		{
			public static string TextureDrag = "TextureDrag";
			public static string ZoomDrag = "ZoomDrag";
		}

		/// <summary>
		/// Bit flags, but most tests compare with == against one value, so a combined value such as
		/// DragPointStarted | DragPointInAction only matches the &amp; tests used for point
		/// dragging.
		/// </summary>
		[Flags]
		enum DragMode
		{
			None              = 0,
            DragStarted       = 1 << 1,
			DragInAction      = 1 << 2,
			DragPointStarted  = 1 << 3,
			DragPointInAction = 1 << 4,
			DragPointFinished = 1 << 5,
            DragRectBorder    = 1 << 6,
			DragSelector      = 1 << 7,

            DragProhibited    = 1 << 8,

            DragRect          = 1 << 12,
            DragQuad          = 1 << 13,
            DragQuadPoint     = 1 << 14,
        }

		/// <summary>
		/// The hosting control; it supplies window size, texture size, the mission, render flags,
		/// cursor and context menu.
		/// </summary>
		readonly DirectXWindowControl _owner;

		/// <summary>
		/// Region of the map texture shown in the window, in texture units with Y growing downward;
		/// GetWorldFromWin flips Y against TexHeight to reach world coordinates.
		/// </summary>
		readonly Rect _viewRegion = new Rect();

		/// <summary>
		/// Set only to (0, 0, owner width, owner height); Zoom divides its width by the view
		/// region's width, and reports 1 while it is empty.
		/// </summary>
		readonly Rect _rectDest = new Rect();

		/// <summary>
		/// View region origin captured at mouse-down; texture panning offsets from it, so the pan
		/// follows the total cursor travel since the press.
		/// </summary>
		Point _pointViewRectStart = Point.Empty;

		/// <summary>
		/// When true, ZoomView and panning leave the view region alone and UpdateViewRect skips
		/// clamping it to the texture.
		/// </summary>
		bool _lockedViewRect;
		/// <summary>
		/// Upper bound on Zoom; values of zero or less, such as the initial -1, disable that clamp
		/// in ZoomView.
		/// </summary>
		float _maxZoomRatio = -1;

		readonly ActionStates _actionState = new ActionStates();

		/// <summary>
		/// Window-space press point, current cursor point and cursor point of the previous move.
		/// Point.Empty means unset, so a press exactly at window pixel (0,0) is treated like no
		/// press.
		/// </summary>
		Point _dragStart = Point.Empty;
		Point _dragCurrent = Point.Empty;
		Point _dragPrev = Point.Empty;
        bool _inMouseMove = false;
		DragMode  _dragMode = DragMode.None;
		/// <summary>
		/// Part of a rect grabbed on mouse-down; border drags may flip it to the opposite side, and
		/// it picks the cursor while dragging.
		/// </summary>
		RectPart  _rectPart;
        /// <summary>
        /// True when the mouse-down on a rect changed the selection; only a still click that did
        /// not change it lets mouse-up cycle to the next overlapping rect.
        /// </summary>
        bool      _dragRectSingleSelChangedSinceMDown;
		/// <summary>
		/// Objects moved together by an object drag, and per index the world offset from the press
		/// point to each object; OnMouseMove pairs the two lists by index, so they must keep the
		/// same length and order.
		/// </summary>
		List<IViewDraggable> _draggableObjects = new List<IViewDraggable>();
		List<PointF> _draggableObjectsOffsets = new List<PointF>();

		/// <summary>
		/// Scratch rect for border drags; it is static, so every editor instance shares it.
		/// </summary>
		static readonly Rect tmpRectChangedPosSize = new Rect();
		/// <summary>
		/// Scratch rect returned by GetVisibleSelection and overwritten on each call.
		/// </summary>
		readonly Rect _tmpVisibleDragRect = new Rect();

		#region Events
		public event EventHandler ViewRectChanged;
		public event EventHandler ZoomChanged;
		#endregion

		public MissionMapEditor(DirectXWindowControl owner)
			{
			_owner = owner;
			updateActions(); // actions for key and mouse
			}

		/// <summary>
		/// Puts the view origin back at the texture's top-left corner, keeps the current view size
		/// if there is one, and forgets any pending drag points.
		/// </summary>
		public void OnMissionChanged()
			{
			if(_viewRegion.IsEmpty)
				_viewRegion.Set(  0, 0,  _owner.Width,  _owner.Height);
			_rectDest.Set(0, 0, _owner.Width, _owner.Height);
			_viewRegion.X = 0;
			_viewRegion.Y = 0;

			_dragStart		= Point.Empty;
			_dragCurrent	= Point.Empty;
			_dragPrev		= Point.Empty;
			_dragRectSingleSelChangedSinceMDown = false;
			}

		/// <summary>
		/// Sizes the view to the window and then widens it tenfold; the texture clamps inside
		/// ZoomView then limit that size.
		/// </summary>
		public void InitZoomView()
			{
			if(ViewRegion.IsEmpty)
				ViewRegion.Set(  0, 0,  _owner.Width,  _owner.Height);
			RectDest.Set(0, 0, _owner.Width, _owner.Height);
			ZoomView(  10.0f,  (Point.Empty));
			}

		/// <summary>
		/// Scales the view width by factor (above 1 zooms out, below 1 zooms in), derives the
		/// height from the window aspect, clamps the size, then re-centres on the region's previous
		/// centre inside the texture. Example: window 800x600, width 400 and factor 0.5 give
		/// 200x150; with MaxZoomRatio 2 the minimum width 800/2 = 400 restores 400x300.
		/// </summary>
		public void ZoomView( float factor,  PointF center /*view coordinate*/ )
			{
			if(_lockedViewRect)
				return;

			if(ViewRegion.IsEmpty)
				return;

			// Captured before any change so ZoomChanged fires only when the zoom really moved.
			float oldZoom = Zoom;
			float aspect = (float)_owner.Width/(float)_owner.Height;
			float minWidth = 30;
			float minHeight = 30;
			Point center2 = ViewRegion.CenterPoint;

			ViewRegion.Width *= factor;
			ViewRegion.Height = (ViewRegion.Width / aspect);

			// Clamps run in order: minimum size, texture size, then MaxZoomRatio, so the last one
			// that applies wins, and each re-derives the other side from the aspect.
			if(ViewRegion.Width < minWidth)
				{
				ViewRegion.Width = minWidth;
				ViewRegion.Height = (ViewRegion.Width / aspect);
				}
			if(ViewRegion.Height < minHeight)
				{
				ViewRegion.Height = minHeight;
				ViewRegion.Width = (ViewRegion.Height * aspect);
				}
			// The texture and zoom-ratio clamps truncate the derived side to a whole number.
			if(ViewRegion.Width > _owner.TexWidth)
				{
				ViewRegion.Width = _owner.TexWidth;
				ViewRegion.Height = (ViewRegion.Width / aspect);
				ViewRegion.Height = (int)ViewRegion.Height;
				}
			if(ViewRegion.Height > _owner.TexHeight)
				{
				ViewRegion.Height = _owner.TexHeight;
				ViewRegion.Width = (ViewRegion.Height * aspect);
				ViewRegion.Width = (int)ViewRegion.Width;
				}

			if(_maxZoomRatio > 0)
				{
				if(ViewRegion.Width <  (_owner.Width / _maxZoomRatio))
					{
					ViewRegion.Width = _owner.Width / _maxZoomRatio;
					ViewRegion.Height = (ViewRegion.Width / aspect);
					ViewRegion.Height = (int)ViewRegion.Height;
					}
				if(ViewRegion.Height <  (_owner.Height / _maxZoomRatio))
					{
					ViewRegion.Height = _owner.Height / _maxZoomRatio;
					ViewRegion.Width = (ViewRegion.Height * aspect);
					ViewRegion.Width = (int)ViewRegion.Width;
					}
				}

			// The new origin keeps the old centre, then is pushed back inside the texture on each
			// side.
			float x = center2.X - (ViewRegion.Width / 2);
			float y = center2.Y - (ViewRegion.Height / 2);

			if(x < 0)
				x = 0;
			if(y < 0)
				y = 0;
			if(x + ViewRegion.Width > _owner.TexWidth)
				x = _owner.TexWidth - ViewRegion.Width;
			if(y + ViewRegion.Height > _owner.TexHeight)
				y = _owner.TexHeight - ViewRegion.Height;

			ViewRegion.Set(x, y, ViewRegion.Width, ViewRegion.Height);

			// Notifies even when the region did not change, and re-projects roads.
			UpdateViewRect(true);

			if(ZoomChanged != null)
				if(Zoom != oldZoom)
					ZoomChanged(this, EventArgs.Empty);
			}

		/// <summary>
		/// Write-only; it takes effect at the next ZoomView.
		/// </summary>
		public float MaxZoomRatio
		{
			set { _maxZoomRatio = value; }
		}


		/// <summary>
		/// Replaces the view region with rect as given; while locked, zooming and panning cannot
		/// move it.
		/// </summary>
		public void SetLockedViewRect(bool locked, Rect rect)
		{
			_viewRegion.Set(rect);
			_lockedViewRect = locked;

			UpdateViewRect(true);
		}

		public bool LockedViewRect
		{
			get { return _lockedViewRect; }
		}

		/// <summary>
		/// Keeps the current zoom when the window is resized: the zoom is read before the
		/// destination is reset, then the view size becomes window size / zoom. Example: at zoom 2,
		/// a window growing to 1000x700 gives a 500x350 view.
		/// </summary>
		public void UpdateDestRect()
			{
			if(!_viewRegion.IsEmpty)
				{
				float zoom = Zoom;
				_rectDest.Set( 0,
							   0,
								_owner.Width,
								_owner.Height)   ;
				_viewRegion.Width = _owner.Width/zoom;
				_viewRegion.Height = _owner.Height/zoom;

				UpdateViewRect(true);
				}
			}

		/// <summary>
		/// The right/bottom clamp runs before the left/top one, so a region larger than the texture
		/// ends at origin 0.
		/// </summary>
		public void UpdateViewRect(bool bNotifyChanges)
			{
			if(!_lockedViewRect)
				{
				if(_viewRegion.X + _viewRegion.Width > _owner.TexWidth)
					_viewRegion.X = _owner.TexWidth - ViewRegion.Width;

				if(_viewRegion.Y + _viewRegion.Height > _owner.TexHeight)
					_viewRegion.Y = _owner.TexHeight - ViewRegion.Height;

				if(_viewRegion.X < 0)
					_viewRegion.X = 0;
				if(_viewRegion.Y < 0)
					_viewRegion.Y = 0;
				}

			// Road vertex buffers hold window coordinates, so they must be rebuilt after every
			// view change.
			RecalcRoadsWinPoints();

			// Notify changes
			if(bNotifyChanges && ViewRectChanged != null)
				ViewRectChanged(this, EventArgs.Empty);
			}

		/// <summary>
		/// Window pixels per texture unit. Example: an 800-pixel window showing 400 units gives 2.
		/// </summary>
		public float Zoom
		{
			get
			{
				if(!_rectDest.IsEmpty)
					return _rectDest.Width/ViewRegion.Width;
				return 1;
			}
		}

		/// <summary>
		/// Rectangle in the world coordinate system. <p>
		/// Do not use this property outside of class.
		/// </summary>
		public Rect ViewRegion
		{
			get { return _viewRegion; }
		}

		/// <summary>
		/// The rectangle in window (screen) coordinate system.
		/// </summary>
		public Rect RectDest
		{
			get { return _rectDest; }
		}

		/// <summary>
		/// Current length of measuring line (dragging with the left button of the mouse) in world coordinates.
		/// </summary>
		public float  Length
		{
			get
				{
				// Zero unless both the press and the current point are set, which holds between a
				// mouse-down and the next mouse-up.
				if(_dragStart.IsEmpty || _dragCurrent.IsEmpty)
					return 0;

				// The drag vector becomes a world rect whose diagonal is the length. Example: a
				// 60x80 pixel drag at zoom 2 gives 30x40 units and a length of 50.
				System.Drawing.Rectangle r = new System.Drawing.Rectangle(	_dragStart.X,
																			_dragStart.Y,
																			_dragCurrent.X - _dragStart.X,
																			_dragCurrent.Y - _dragStart.Y);
				RectangleF rectWorld = GetWorldFromWin(r.X, r.Y, r.Width, r.Height);
				return (float)Math.Sqrt( Math.Pow(rectWorld.Width, 2) + Math.Pow(rectWorld.Height, 2));
				}
		}

		/// <summary>
		/// Returns the box being dragged, in window coordinates, while a plain left drag over empty
		/// space is under way in Units or Rects mode, otherwise null. Width and height stay
		/// negative when dragging up or left.
		/// </summary>
		public Rect GetVisibleSelection()
			{
			// iff nobody drag any objects
			if(Selection.Instance.DragObject == null)
				{
				if(EditMode.Units == Selection.Instance.EditMode ||
					EditMode.Rects == Selection.Instance.EditMode)
					{
					if( Control.MouseButtons == MouseButtons.Left &&
						!_actionState.GetActionState(Actions.TextureDrag) &&
						_dragMode == DragMode.None &&
						!_dragStart.IsEmpty &&
						!_dragCurrent.IsEmpty &&
						_owner.MouseEntered &&
						_owner.ContainsFocus
						)
						{
						_tmpVisibleDragRect.Set(_dragStart.X,	_dragStart.Y,
							_dragCurrent.X - _dragStart.X,
							_dragCurrent.Y - _dragStart.Y);
						return _tmpVisibleDragRect;
						}
					}
				}
			return null;
			}

		/// <summary>
		/// Starts a gesture. The left button decides what was grabbed and sets _dragMode; the right
		/// button rotates the formation or lifts the selection to its owner; views and the context
		/// menu are then refreshed. Pan and zoom gestures return right after recording the press
		/// and leave the selection untouched.
		/// </summary>
		public void OnMouseDown(MouseEventArgs e)
			{
			_dragStart.X= e.X; _dragStart.Y = e.Y;
			_pointViewRectStart = _viewRegion.Point;
			_dragMode = DragMode.None;

			MissionEditor.Objects.Mission mission = _owner.Mission;
			if(mission == null)
				return;

			if(	_actionState.GetActionState(Actions.ZoomDrag) ||
				_actionState.GetActionState(Actions.TextureDrag) )
				return;

			Selection selection = Selection.Instance;

			// Cleared first; only branches below that grab something set it again.
			selection.DragObject = null;

			if(e.Button == MouseButtons.Left)
				{
				/*	1) get drags from left click point.
					2) put it into drag collection
					3) if at least one drag was OK then set "DragInAction"
				*/
				// Object dragging
				PointF ptWorldUnderCursor = GetWorldFromWin((float)e.X, (float)e.Y);
				IViewDraggable obj = GetDraggableObjectFromPoint(ptWorldUnderCursor.X,
					ptWorldUnderCursor.Y, e.X, e.Y, mission);

				// Starts from everything draggable in the current selection, so dragging one
				// selected object moves the whole selection.
				_draggableObjects = new List<IViewDraggable>();
				selection.GetAllDraggableFromSelection(_draggableObjects);

				if(obj != null) //if obj[] clicked
					{
					// it's not really drag, but we should draw dragger
					ArrayList draggerAzimuthesToRemove = new ArrayList();
					// Azimuth draggers left in the selection are removed and replaced by the units
					// they belong to, each unit added once.
					foreach(object draggerObj in _draggableObjects)
						{
						if(draggerObj is UnitAzimuthDragger)
							{
							draggerAzimuthesToRemove.Add(draggerObj);
							}
						}
					// remove it
					foreach(UnitAzimuthDragger draggerToRemove in draggerAzimuthesToRemove)
						{
						_draggableObjects.Remove(draggerToRemove);
						selection.Remove(draggerToRemove);
						if(!_draggableObjects.Contains(draggerToRemove.Unit))
							_draggableObjects.Add(draggerToRemove.Unit);
						}

					// Grabbing an azimuth dragger swaps every selected rotatable object in the
					// list for a new dragger on it.
					if(obj is UnitAzimuthDragger)
						{
						IList selUnits = selection.GetSelectedByType(typeof(IRotatebleAndSelectable));
						foreach(IRotatebleAndSelectable u in selUnits)
							{
							_draggableObjects.Remove(u);
							_draggableObjects.Add(new UnitAzimuthDragger(u));
							}
						selection.DragObject = obj;
						}
					else
						if(obj is Formation)
						{
						// A formation drag takes selected units, placeholders, points and sounds
						// out of the list and drags the formation itself instead.
						Formation f = obj as Formation;

						IList units = selection.GetSelectedByType(typeof(MissionUnit));
						foreach(IViewDraggable unit in units)
							_draggableObjects.Remove(unit);

						IList placeholders = selection.GetSelectedByType(typeof(Placeholder));
						foreach(IViewDraggable p in placeholders)
							_draggableObjects.Remove(p);

						IList mpoints = selection.GetSelectedByType(typeof(MissionPoint));
						foreach(IViewDraggable sd in mpoints)
							_draggableObjects.Remove(sd);

						IList msounds = selection.GetSelectedByType(typeof(MissionSound));
						foreach(IViewDraggable sd in msounds)
							_draggableObjects.Remove(sd);

						selection.DragObject = obj;
						_draggableObjects.Add(obj);
						f.UpdatePoints();
						}
						else if(!_draggableObjects.Contains(obj))
							SelectOrDragObject(obj, true,
								Control.ModifierKeys == Keys.Control);
						else
							if(Control.ModifierKeys == Keys.Control)
								{
								// Ctrl-click on an object that is already in the drag list removes
								// it from the selection instead of dragging it.
								selection.Remove(obj);
								selection.NotifySelectionChanged( Editor.eUpdateViewAction.All );
								}
						else
							selection.DragObject = obj;

					// Only a grabbed object starts an object drag; the first move turns
					// DragStarted into DragInAction.
					if(selection.DragObject != null)
						_dragMode = DragMode.DragStarted;
					}// end if objects clicked
				else
					// Deselect only when there's no unit to insert
					if(selection.Options._enableClearSelection &&
										Selection.Instance.UnitToInsert == null)
						{
						selection.ClearSelection();
						}

				// In Rects mode the press is tested against mission arrays, points, rect borders,
				// rect interiors and quadrilaterals in that order; each later test depends on the
				// _dragMode left by the earlier ones.
				if(selection.EditMode == EditMode.Rects)
					{
					// this if is to select rect before dragging it
					if(_owner.RenderFlags.Rects)
						{
						// Arrays are hit within 3 pixels of the lines joining their members; the
						// first visible hit becomes the selection.
						foreach(MissionArray ma in mission.MissionArrayCollection)
							{
							if(ma.Visible && DoesMissionArrayContainPoint(ma, e.X, e.Y, 3) )
								{
								selection.Set(ma);
								break;
								}
							}
						}

					// Drag point
					if(_dragMode == DragMode.None)
						{
						Editor.Utils.PointF pt = GetPointFromPoint(e.X, e.Y);
						if(pt != null)
							{
							_dragMode |= DragMode.DragPointStarted;
							selection.Set(pt);
							}
						}

					// drag border of rect
					if(_dragMode != DragMode.DragPointStarted)
						{
						// Skipped after a point was grabbed. A border or corner hit starts a
						// border drag of that rect, while an interior hit (Move) only records
						// _rectPart and leaves the move to the next step.
						RectPart rectPart;
						MissionRect rect;
						if(FindRectPart(mission, e.X, e.Y, out rectPart,out rect))
							{
							if(rectPart != RectPart.None)
								{
								if(rectPart != RectPart.Move)
								{
								selection.DragObject = rect;
								selection.Set( rect );
								_dragMode = DragMode.DragRectBorder;
								}
							_rectPart = rectPart;
							}
							}
						}

					// Drag rect
					if(_dragMode == DragMode.None)
						{
						MissionRect rect = GetRectFromPoint(e.X, e.Y, false);
						if(rect != null)
							{
							_dragMode = DragMode.DragRect;

							// Selection snapshots before and after, used to tell whether this
							// press changed it. Example: with only this rect already selected,
							// both counts are 1 and the first item is the same, so the flag is
							// false.
							int selcountBefore = selection.Count;
							object firstBefore = selection.First;

							if(!selection.Contains(rect) && Control.ModifierKeys != Keys.Control)
								selection.ClearSelection();
							selection.Add(rect);

							int selcountAfter = selection.Count;
							object firstAfter = selection.First;

							if(selcountAfter != selcountBefore || selcountAfter != 1 || firstBefore != firstAfter)
								{
								_dragRectSingleSelChangedSinceMDown = true;
								}
							else
								_dragRectSingleSelChangedSinceMDown = false;
							}
						else
							{
							// No rect under the cursor: try a quadrilateral corner first, then a
							// quadrilateral interior; DraggablePoint holds the corner index, or -1
							// for the whole shape.
							int pointIndex = -1;
							MissionQuadrilateral quad = GetQuadPointFromPoint(e.X, e.Y, out pointIndex );
							if (quad != null)
								{
								quad.DraggablePoint = pointIndex;
								_dragMode = DragMode.DragQuadPoint;
								selection.Set( quad );
								}
							else
								{
								quad = GetQuadFromPoint(e.X, e.Y);
								if (quad != null)
									{
									quad.DraggablePoint = -1;
									_dragMode = DragMode.DragQuad;
									selection.Set( quad );
									}
								}

							if (quad == null && selection.Options._enableClearSelection)
								selection.ClearSelection();
							}
						}
					}

				// Offsets are taken after every list change above, so they line up index by index
				// with _draggableObjects.
				_draggableObjectsOffsets.Clear();
				foreach(IViewDraggable idj in _draggableObjects)
					{
					PointF ptWorld = idj.GetWorldPoint();
					_draggableObjectsOffsets.Add(
							new PointF(ptWorld.X - ptWorldUnderCursor.X,
							ptWorld.Y - ptWorldUnderCursor.Y));
					}
				}
			else
				if(MouseButtons.Right == e.Button && selection.Options._rightClickRotate)
				{
				// Right-click rotation aims the selected formation's objects at the cursor's world
				// point.
				if(selection.Formation.Count > 0)
					{
					PointF ptWorldUnderCursor = GetWorldFromWin((float)e.X,
										(float)e.Y);
					selection.Formation.SetObjectsAzimuth(ptWorldUnderCursor);
					}
				}
			else
				if(e.Button == MouseButtons.Right && selection.Count > 0)
				{
				// Without right-click rotation, when the first selected item is an array, point,
				// rect or quadrilateral, the selection is replaced by that item's owner.
				object fs = null;
				if(selection.First is MissionArray)
					{
					MissionArray ma = selection.First as MissionArray;
					fs = ma.Owner;
					}
				else
					if(selection.First is MissionPoint)
					{
					MissionPoint ma = selection.First as MissionPoint;
					fs = ma.Owner;
					}
				else
					if(selection.First is MissionRect)
					{
					MissionRect ma = selection.First as MissionRect;
					fs = ma.Owner;
					}
				else
					if(selection.First is MissionQuadrilateral)
					{
					MissionQuadrilateral mq = selection.First as MissionQuadrilateral;
					fs = mq.Owner;
					}

				if(fs != null)
					{
					selection.ClearSelection();
					selection.Add(fs);
					}
				}

			// Keeps the selection from being lost after a right-button click
			Editor.DocumentManager.Instance.UpdateViewsNeedUpdate();
			selection.NotifySelectionChanged(Editor.eUpdateViewAction.All);

			// The context menu follows the selection as it stands after this press.
			_owner.ContextMenu = selection.GetContextMenu();
			}

		/// <summary>
		/// Ends a left-button gesture. A drag over empty space selects the objects in the box, a
		/// still click on a rect may cycle to the next overlapping rect, and quadrilateral grabs
		/// are released before the drag state is reset; other buttons return before any reset.
		/// </summary>
		public void OnMouseUp(MouseEventArgs e, ref bool updateRender)
			{

			MissionEditor.Objects.Mission mission = _owner.Mission;
			if(mission == null)
				return;

			if(e.Button != MouseButtons.Left)
				return;

			// A release with no recorded press uses the cursor point, giving a zero-size box.
			if(_dragStart.IsEmpty)
				_dragStart = _dragCurrent;

			// We calculate our select area rectangle here
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(	_dragStart.X,
																			_dragStart.Y,
																			_dragCurrent.X - _dragStart.X,
																			_dragCurrent.Y - _dragStart.Y);
			// Normalises the box to a positive width and height. Example: a press at (100,80) and
			// a release at (40,50) give X 40, Y 50, size 60x30.
			if(rect.Width < 0)
				{
				rect.Width = -rect.Width;
				rect.X = rect.X - rect.Width;
				}
			if(rect.Height < 0)
				{
				rect.Height = -rect.Height;
				rect.Y = rect.Y - rect.Height;
				}

			// Object dragging

			if(_dragMode == DragMode.None && rect.Width > 0 && rect.Height > 0)
				{
				// Box selection takes every object whose world point lies inside, except azimuth
				// draggers and formations; the first one clears the previous selection unless Ctrl
				// is held.
				RectangleF r = GetWorldFromWin(rect.X, rect.Y, rect.Width, rect.Height);
				List<IViewDraggable> objsFromPoint = GetDraggableObjectsFromRect(r, mission);

				int n = 0;
				foreach(IViewDraggable obj in objsFromPoint)
					{
					if(!(obj is UnitAzimuthDragger) && !(obj is Formation))
						{
						SelectOrDragObject(obj, n == 0,
							Control.ModifierKeys == Keys.Control);
						n++;
						}
					}

				Selection.Instance.NotifySelectionChanged( Editor.eUpdateViewAction.All );
				}

			// Rect dragging
            if (_dragMode == DragMode.DragRect && rect.Width < 1 && rect.Height < 1 && Control.ModifierKeys != Keys.Control && !_dragRectSingleSelChangedSinceMDown)
                {
                // A rect press with no movement, no Ctrl and no selection change on press selects
                // the next overlapping rect under the cursor.
                MissionRect mr = GetRectFromPoint(e.X, e.Y, true);
                if(mr != null)
                    {
                    Selection.Instance.Set(mr);
                    }
                }

			// Point dragging
			if (_dragMode == DragMode.DragQuadPoint || _dragMode == DragMode.DragQuad)
				{
				// Search for other polygon points and reset active state
				foreach (object o in Selection.Instance)
					{
					// Each selected quadrilateral goes back to DraggablePoint -1 after a quad or
					// corner drag.
					MissionQuadrilateral quadrilateral = o as MissionQuadrilateral;
					if( null != quadrilateral )
						{
						quadrilateral.DraggablePoint = -1;
						}
					}
				}

			// Resetting the press point makes Length zero and GetVisibleSelection null until the
			// next press.
			_dragMode = DragMode.None;

			_dragStart = Point.Empty;
			_dragCurrent = Point.Empty;
			_owner.ContextMenu = Selection.Instance.GetContextMenu();
			}

		/// <summary>
		/// Runs the move handling once at a time: a call made while one is running returns at once,
		/// and the finally block clears the guard even if the handler throws.
		/// </summary>
		public void OnMouseMove(ref bool updateRender) {
			if(_inMouseMove)
				return;
			_inMouseMove = true;
			try {
				OnMouseMoveInternal(ref updateRender);
			} finally {
				_inMouseMove = false;
			}
		}

		/// <summary>
		/// Handles one cursor move: pan or zoom, then the current drag applied as commands, then
		/// the cursor shape. The position comes from Control.MousePosition, not from event data.
		/// </summary>
		private void OnMouseMoveInternal(ref bool updateRender)
			{
			Point pt = _owner.PointToClient(Control.MousePosition);

			MissionEditor.Objects.Mission mission = _owner.Mission;
			if(mission == null)
				return;

			_dragCurrent.X = pt.X;
			_dragCurrent.Y = pt.Y;

			// Pan and zoom run first, so the deltas below use the updated Zoom.
			OnMouseMoveProcessActionStates(pt);

			// A pan gesture blocks every drag branch below, since DragProhibited matches none of
			// their tests, until mouse-up resets it.
			if(_actionState.GetActionState(Actions.TextureDrag))
				_dragMode = DragMode.DragProhibited;

			// Window delta since the previous move in world units. Example: 10 pixels at zoom 2 is
			// 5 units; the Y delta is passed negated because world Y grows upward.
			float dragDiffX = (pt.X - _dragPrev.X) / Zoom;
			float dragDiffY = (pt.Y - _dragPrev.Y) / Zoom;
			PointF ptWorldUnderCursor = GetWorldFromWin((float)pt.X, (float)pt.Y);

			Selection selection = Selection.Instance;

			// Set the mouse cursor

			System.Windows.Forms.Cursor mouseCursor = System.Windows.Forms.Cursors.Arrow;

			if(MouseButtons.Left == Control.MouseButtons)
				{
				// Drag started, lets create drag command

				if(_dragMode == DragMode.DragStarted || _dragMode == DragMode.DragInAction)
					{
					_dragMode = DragMode.DragInAction;

					// Each move puts every dragged object at the cursor plus its stored offset,
					// all in one MacroCommand, so the objects keep their relative layout.
					if(selection.DragObject is IViewDraggable)
						{
						MacroCommand cmd = new MacroCommand();

						for(int i = 0; i < _draggableObjects.Count; i++)
							{
							IViewDraggable obj = _draggableObjects[i];

								PointF ptWorldMove = new PointF(
									ptWorldUnderCursor.X + _draggableObjectsOffsets[i].X,
									ptWorldUnderCursor.Y + _draggableObjectsOffsets[i].Y);

								// Undo
								cmd.Add(new Command_MoveDraggable(mission, obj, ptWorldMove));
							}
						Root.Instance.CmdEnv.Do(cmd, true);
						}
					}

				// Point dragging
				if( (_dragMode & DragMode.DragPointStarted) != DragMode.None ||
					(_dragMode & DragMode.DragPointInAction) != DragMode.None )
					{
					// Point drags use per-move deltas rather than absolute positions.
					_dragMode |= DragMode.DragPointInAction;

					if(selection.EditMode == EditMode.Rects)
						{
						MoveRectsAndPoints(dragDiffX, dragDiffY);
						updateRender = true;
						}

					// A point held as DragObject is moved as well and refreshed in the property
					// grid.
					Editor.Utils.PointF point = selection.DragObject as Editor.Utils.PointF;
					if(point != null)
					{
						// Undo
						Root.Instance.CmdEnv.Do(
							new Command_MovePoint(point, dragDiffX, -dragDiffY), true);
						PropertyGridEx.RefreshIfSelected(point);
						updateRender = true;
					}
					}

				// Handle drag rect
				if((_dragMode & DragMode.DragRect) != DragMode.None )
					{
					// Whole-rect drags move every selected rect and visible point by the delta;
					// the cursor comes from the part grabbed on press.
					MoveRectsAndPoints(dragDiffX, dragDiffY);
					updateRender = true;

					mouseCursor = CalcDnDRectMouseCursor(mouseCursor, _rectPart);
					}

				// Handle drag quad
				else if( (_dragMode & DragMode.DragQuad) != DragMode.None )
					{
					// Whole-quad and corner drags issue the same command; only the DraggablePoint
					// set on press tells them apart.
					MoveQuads(dragDiffX, dragDiffY);
					updateRender = true;
					mouseCursor = System.Windows.Forms.Cursors.Hand;
					}
				// Handle drag quad point
				else if((_dragMode & DragMode.DragQuadPoint) != DragMode.None)
				{
					MoveQuads(dragDiffX, dragDiffY);
					updateRender = true;
					mouseCursor = System.Windows.Forms.Cursors.SizeAll;
				}

				// Handle drag rect border
				else if(_dragMode == DragMode.DragRectBorder)
					{
					// Border drags edit a copy of the rect and commit it with a single
					// Command_SetRectPos.
					MissionRect mr = selection.DragObject as MissionRect;
					if(mr != null)
						{
						tmpRectChangedPosSize.Set(mr);
						PointF ptNewWorld = GetWorldFromWin(pt.X, pt.Y);

						// Do different things depending on which border/box we've grabbed, only 1 operation at a time
						if( (_rectPart & RectPart.Left) == RectPart.Left && !tmpRectChangedPosSize.SetLeftBorder(ptNewWorld.X) ) // Left border
							{
							// When a border setter returns false, the grabbed side switches to the
							// opposite one and later moves drive that side. Each side is tried in
							// turn, so a corner drag updates two borders.
							_rectPart &= ~RectPart.Left;
							_rectPart |= RectPart.Right;
							}
						if( (_rectPart & RectPart.Right) == RectPart.Right && !tmpRectChangedPosSize.SetRightBorder(ptNewWorld.X) ) // Right border
							{
							_rectPart &= ~RectPart.Right;
							_rectPart |= RectPart.Left;
							}
						if( (_rectPart & RectPart.Bottom) == RectPart.Bottom && !tmpRectChangedPosSize.SetBottomBorder(ptNewWorld.Y) ) // bottom border
							{
							_rectPart &= ~RectPart.Bottom;
							_rectPart |= RectPart.Top;
							}
						if( (_rectPart & RectPart.Top) == RectPart.Top && !tmpRectChangedPosSize.SetTopBorder(ptNewWorld.Y) ) // top border
							{
							_rectPart &= ~RectPart.Top;
							_rectPart |= RectPart.Bottom;
							}

						Command_SetRectPos r = new Command_SetRectPos(mr, mission, tmpRectChangedPosSize);
						Root.Instance.CmdEnv.Do(r, true);
						mouseCursor = CalcDnDRectMouseCursor(mouseCursor, _rectPart);
						updateRender = true;
						}
			}

			}

			// Если тупо не тащим, то меняем внешний вид курсора
            if ((int)MouseButtons.None == (int)Control.MouseButtons && Selection.Instance.EditMode == EditMode.Rects)
			{
                // Hovering in Rects mode with no button down previews the cursor for the rect part
                // under the mouse.
                mouseCursor = System.Windows.Forms.Cursors.Arrow;
				RectPart rectPart;
				MissionRect mr;
				if(FindRectPart(mission, pt.X, pt.Y, out rectPart, out mr))
				{
					mouseCursor = CalcDnDRectMouseCursor(mouseCursor, rectPart);
				}
			}

			_owner.Cursor = mouseCursor;

			// Stored last so the next move and the zoom drag measure from this point.
			_dragPrev.X = pt.X;
			_dragPrev.Y = pt.Y;
			}

		/// <summary>
		/// Finds the rect part under a window point in this order: borders of selected rects,
		/// interiors of selected rects, borders of any rect, then interiors of any rect. Returns
		/// false with None and null when rects are not rendered or nothing is hit.
		/// </summary>
		private bool FindRectPart(MissionEditor.Objects.Mission mission, int mouseX, int mouseY,
												out RectPart rectPartResult, out MissionRect rectResult)
			{
			if(_owner.RenderFlags.Rects)
				{

				foreach(object o in Selection.Instance)
					{
					if(o is MissionRect)
						{
						MissionRect mr = (MissionRect)o;
						RectPart rp = CheckRectPart(mouseX, mouseY, mr);
						if(rp != RectPart.None && rp != RectPart.Move)
							{
							rectResult = mr;
							rectPartResult = rp;
							return true;
							}
						}
					}

				foreach(object o in Selection.Instance)
					{
					if(o is MissionRect)
						{
						MissionRect mr = (MissionRect)o;
						RectPart rp = CheckRectPart(mouseX, mouseY, mr);
						if(RectPart.Move == rp)
							{
							rectResult = mr;
							rectPartResult = rp;
							return true;
							}
						}
					}


				for(int i = mission.Rects.Count - 1; i >= 0; i--) // from last rect to first ('cause last drawn on the top)
					{
					MissionRect mr = mission.Rects.GetRect(i);
					RectPart rp = CheckRectPart(mouseX, mouseY, mr);
					if(rp != RectPart.None && rp != RectPart.Move)
						{
						rectResult = mr;
						rectPartResult = rp;
						return true;
						}
					}

				for(int i = mission.Rects.Count - 1; i >= 0; i--) // from last rect to first ('cause last drawn on the top)
					{
					MissionRect mr = mission.Rects.GetRect(i);
					RectPart rp = CheckRectPart(mouseX, mouseY, mr);
					if(RectPart.Move == rp)
						{
						rectResult = mr;
						rectPartResult = rp;
						return true;
						}
					}
				}

			rectPartResult = RectPart.None;
			rectResult = null;
			return false;
			}

		/// <summary>
		/// Hidden rects never match. The rect is projected to window space and tested with a
		/// 4-pixel tolerance, so the grab margin stays the same on screen at any zoom.
		/// </summary>
		private RectPart CheckRectPart(int mouseX, int mouseY, MissionRect rect)
			{
			if(!rect.Visible)
				return RectPart.None;

			RectangleF rr = GetWinRectFromWorld(rect.RectangleF);

			return Rect.Contains(rr, mouseX, mouseY, 4);
			}

		/// <summary>
		/// Two-side combinations give diagonal cursors, one side gives a horizontal or vertical
		/// one, and any other non-None part such as Move gives SizeAll; None returns the cursor
		/// passed in.
		/// </summary>
		private static System.Windows.Forms.Cursor CalcDnDRectMouseCursor(System.Windows.Forms.Cursor mouseCursor, RectPart rectPart)
			{
			if(rectPart != RectPart.None)
				{
				if( (rectPart & RectPart.Bottom) == RectPart.Bottom &&
					(rectPart & RectPart.Left) == RectPart.Left)
					mouseCursor = System.Windows.Forms.Cursors.SizeNWSE;
				else
				if( (rectPart & RectPart.Right) == RectPart.Right &&
					(rectPart & RectPart.Top) == RectPart.Top)
					mouseCursor = System.Windows.Forms.Cursors.SizeNWSE;
				else
				if( (rectPart & RectPart.Right) == RectPart.Right &&
					(rectPart & RectPart.Bottom) == RectPart.Bottom)
					mouseCursor = System.Windows.Forms.Cursors.SizeNESW;
				else
				if( (rectPart & RectPart.Left) == RectPart.Left &&
					(rectPart & RectPart.Top) == RectPart.Top)
					mouseCursor = System.Windows.Forms.Cursors.SizeNESW;
				else
				if( (rectPart & RectPart.Left) == RectPart.Left ||
					(rectPart & RectPart.Right) == RectPart.Right )
					mouseCursor = System.Windows.Forms.Cursors.SizeWE;
				else
				if( (rectPart & RectPart.Bottom) == RectPart.Bottom ||
					(rectPart & RectPart.Top) == RectPart.Top )
					mouseCursor = System.Windows.Forms.Cursors.SizeNS;
				else
					mouseCursor = System.Windows.Forms.Cursors.SizeAll;
				}
			return mouseCursor;
			}

		/// <summary>
		/// Hit-tests, in window space, the chain formed by an array's points and rects. Each member
		/// joins the previous one: point to point by one segment, point and rect by segments from
		/// the point to all four corners, rect to rect by four segments between matching corners.
		/// Members of other types are skipped and do not break the chain.
		/// </summary>
		private bool DoesMissionArrayContainPoint(MissionArray array, float x, float y, float minD)
		{
			// Previous member as a window PointF or RectangleF; null until the first point or
			// rect.
			object prevPoint = null;
			Segment seg = new Segment();

			foreach(MissionObjectLink mol in array)
			{
				if(mol.GetObject() is MissionPoint)
				{
					MissionPoint mp = (MissionPoint)mol.GetObject();
					PointF point = GetWinFromWorld(mp.X, mp.Y);
					if(prevPoint == null)
					{
						prevPoint = point;
						continue;
					}

					if(prevPoint is PointF)
					{
						PointF prevPointF = (PointF)prevPoint;
						seg.Set(prevPointF.X, prevPointF.Y, point.X, point.Y);
						if(seg.ContainsPoint(x, y, minD))
						{
							return true;
						}
					}

					if(prevPoint is RectangleF)
					{
						RectangleF prevRectF = (RectangleF)prevPoint;
						seg.Set(prevRectF.X,  prevRectF.Y, point.X, point.Y);
						if(seg.ContainsPoint(x, y, minD)) { return true; }

						seg.Set(prevRectF.X + prevRectF.Width, prevRectF.Y,
							point.X, point.Y);
						if(seg.ContainsPoint(x, y, minD)) { return true; }

						seg.Set(prevRectF.X + prevRectF.Width,
							prevRectF.Y + prevRectF.Height, point.X, point.Y);
						if(seg.ContainsPoint(x, y, minD)) { return true; }

						seg.Set(prevRectF.X, prevRectF.Y + prevRectF.Height,
							point.X, point.Y);
						if(seg.ContainsPoint(x, y, minD)) { return true; }
					}

					prevPoint = point;
				}

				if(mol.GetObject() is MissionRect)
				{
					MissionRect mr = (MissionRect)mol.GetObject();
					RectangleF rect = GetWinRectFromWorld(mr.RectangleF);
					if(prevPoint == null)
						prevPoint = rect;
					else
					{
						if(prevPoint is PointF)
						{
							PointF prevPointF = (PointF)prevPoint;
							seg.Set(prevPointF.X, prevPointF.Y, rect.X, rect.Y);
							if(seg.ContainsPoint(x, y, minD)) { return true; }

							seg.Set( prevPointF.X, prevPointF.Y,
								rect.X + rect.Width, rect.Y);
							if(seg.ContainsPoint(x, y, minD)) { return true; }

							seg.Set( prevPointF.X, prevPointF.Y,
								rect.X + rect.Width, rect.Y + rect.Height);
							if(seg.ContainsPoint(x, y, minD)) { return true; }

							seg.Set( prevPointF.X, prevPointF.Y,
								rect.X, rect.Y + rect.Height);
							if(seg.ContainsPoint(x, y, minD)) { return true; }
						}

						if(prevPoint is RectangleF)
						{
							RectangleF prevRectF = (RectangleF)prevPoint;
							seg.Set(prevRectF.X, prevRectF.Y, rect.X, rect.Y);
							if(seg.ContainsPoint(x, y, minD)) { return true; }

							seg.Set(prevRectF.X + prevRectF.Width, prevRectF.Y,
								rect.X + rect.Width, rect.Y);
							if(seg.ContainsPoint(x, y, minD)) { return true; }

							seg.Set(prevRectF.X + prevRectF.Width,
								prevRectF.Y + prevRectF.Height,
								rect.X + rect.Width, rect.Y + rect.Height);
							if(seg.ContainsPoint(x, y, minD)) { return true; }

							seg.Set(prevRectF.X, prevRectF.Y + prevRectF.Height,
								rect.X, rect.Y + rect.Height);
							if(seg.ContainsPoint(x, y, minD)) { return true; }
						}
						prevPoint = rect;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Applies an active pan or zoom gesture before any drag handling.
		/// </summary>
		void OnMouseMoveProcessActionStates(Point ptMousePos)
			{

			if(_actionState.GetActionState(Actions.ZoomDrag))
				{
				float dragDiffY = _dragPrev.Y -  ptMousePos.Y;

				if(dragDiffY != 0)
					{
					// Vertical travel since the previous move sets an exponential factor, so equal
					// moves up and down cancel. Example: window height 600 and a 100-pixel move up
					// give exp(0.5) ≈ 1.65, widening the view; 100 pixels down give about 0.61.
					float factor = (float)Math.Exp( 3 * dragDiffY / _owner.Height );
					ZoomView(factor,  new Point(_owner.Width / 2,  _owner.Height / 2));
					return ;
					}
				}
			else
				if(_actionState.GetActionState(Actions.TextureDrag))
					{
					// Pan offset from the press point in world units. Example: at zoom 2, a cursor
					// 40 pixels right of the press puts the view origin 20 units left of where it
					// was at the press.
					float diffx = (ptMousePos.X - _dragStart.X) / Zoom;
					float diffy = (ptMousePos.Y - _dragStart.Y) / Zoom;

					if(diffx != 0 || diffy != 0)
						{
						if(!_lockedViewRect)
							{
							_viewRegion.X = _pointViewRectStart.X - diffx;
							_viewRegion.Y = _pointViewRectStart.Y - diffy;

							// Clamps without notifying, then notifies here; both happen only while
							// the view is not locked.
							UpdateViewRect(false);

							// Notify changes
							if(ViewRectChanged != null)
								ViewRectChanged(this, EventArgs.Empty);
							}
						}
					}
			}

		/// <summary>
		/// Left button with Alt pans the texture; the middle button zooms.
		/// </summary>
		void updateActions()
			{
			_actionState.SetActionState(Actions.TextureDrag, MouseButtons.Left, Keys.Alt);
			_actionState.SetActionState(Actions.ZoomDrag, MouseButtons.Middle, Keys.None);
			}

		/// <summary>
		/// Moves every selected rect and every visible selected point by the same world delta in
		/// one MacroCommand; rects move whether or not they are visible.
		/// </summary>
		void MoveRectsAndPoints(float moveX, float moveY)
			{
			MacroCommand cmd = new MacroCommand();
			foreach(object o in Selection.Instance)
				{
				MissionRect rect = o as MissionRect;
				if( null != rect )
					{
					cmd.Add(new Command_SetRectPos(rect, _owner.Mission,
							moveX, -moveY));
					}
				else
					{
					MissionPoint mp = o as MissionPoint;
					if(null != mp && mp.Visible)
						{
						cmd.Add(new Command_MovePoint(mp, moveX, -moveY));
						}
					}
				}

			Root.Instance.CmdEnv.Do(cmd, true);
			}

		/// <summary>
		/// Moves every visible selected quadrilateral by the world delta in one MacroCommand.
		/// </summary>
		void MoveQuads(float moveX, float moveY)
			{
			MacroCommand cmd = new MacroCommand();
			foreach(object o in Selection.Instance)
				{
				MissionQuadrilateral quad = o as MissionQuadrilateral;
				if( null != quad && quad.Visible)
					{
					cmd.Add(new Command_MoveQuadrilateral(quad, moveX, -moveY));
					}
				}

			Root.Instance.CmdEnv.Do(cmd, true);
			}

		/// <summary>
		/// With Ctrl the object is added to both the selection and the drag list. Without Ctrl the
		/// first object of a batch clears both first, and every object is only added to the
		/// selection. Objects that are not ISelectable just become the DragObject.
		/// </summary>
		void SelectOrDragObject(IViewDraggable objFromPoint, bool bFirstObject,
			bool ctrlPressed)
			{
			if(objFromPoint is ISelectable)
			{
				if(ctrlPressed)
					{
					Selection.Instance.Add(objFromPoint);
					_draggableObjects.Add(objFromPoint);
					}
				else
					{
					if(bFirstObject)
						{
						Selection.Instance.ClearSelection();
						_draggableObjects.Clear();
						}
					Selection.Instance.Add(objFromPoint);
					}
		}

			Selection.Instance.DragObject = objFromPoint;
			// Keeps the drag list from being empty after a grab.
			if(_draggableObjects.Count == 0)
				_draggableObjects.Add(objFromPoint);
		}

		/// <summary>
		/// Divides by Zoom, adds the view origin, then flips Y against TexHeight. Example: zoom 2,
		/// view origin (100,50), texture height 1000: window (40,20) gives world (120,940).
		/// </summary>
		public PointF GetWorldFromWin(float winX, float winY)
			{
			float x =  (winX / Zoom) + ViewRegion.X;
			float y =  (winY / Zoom) + ViewRegion.Y;
			y = (_owner.TexHeight - y);
			return new PointF(x, y);
			}

		/// <summary>
		/// The flip uses the box's lower window edge, so Y is the world bottom and the height stays
		/// positive. Example: with the values above, window box (40,20,60,80) gives
		/// (120,900,30,40).
		/// </summary>
		public RectangleF GetWorldFromWin(float winX, float winY,
													float width, float height)
			{
			float x =  (winX / Zoom) + ViewRegion.X;
			float y =  (winY / Zoom) + ViewRegion.Y;
			float width2 = (width / Zoom);
			float height2 = (height / Zoom);
			y = (_owner.TexHeight - y - height2);
			return new RectangleF(x, y, width2, height2);
			}
		
		/// <summary>
		/// Inverse of GetWorldFromWin. Example: with the values above, world (120,940) maps back to
		/// window (40,20).
		/// </summary>
		public PointF GetWinFromWorld(float worldX, float worldY)
			{
			float x = (worldX - ViewRegion.X) * Zoom;
			float y = (_owner.TexHeight - worldY - ViewRegion.Y) * Zoom;
			return new PointF(x, y);
			}

		public PointF GetWinFromWorld(PointF pointWorld)
			{
			return GetWinFromWorld( pointWorld.X, pointWorld.Y );
			}

		/// <summary>
		/// The world top edge (largest Y) gives the window top-left corner, and the size is scaled
		/// by Zoom.
		/// </summary>
		public RectangleF GetWinRectFromWorld( RectangleF rectWorld )
			{
			// Top left corner
			PointF topleft = GetWinFromWorld( rectWorld.Left, rectWorld.Top + rectWorld.Height );

			// size
			float w = rectWorld.Width * Zoom;
			float h = rectWorld.Height * Zoom;

			RectangleF rectWin = new RectangleF( topleft.X, topleft.Y, w, h );
			return rectWin;
			}

		/// <summary>
		/// Picks among visible rects containing the point. A single candidate is returned directly.
		/// If one is selected, it is returned without selectNext; with selectNext the next
		/// unselected candidate after it is returned, wrapping to the first. Otherwise the smallest
		/// area wins, the first on ties; null when rects are hidden or nothing contains the point.
		/// </summary>
		private MissionRect GetRectFromPoint(int x, int y, bool selectNext)
			{
			if(!_owner.RenderFlags.Rects)
				return null;

			PointF ptWorld = GetWorldFromWin(x, y);
			ArrayList objsFromPointWorld = new ArrayList();
			MissionEditor.Objects.Mission mission = _owner.Mission;

			if(mission != null)
				{
				foreach( MissionRect mr in mission.AllRectsEnumerator)
					{
					if(mr.Visible && mr.Contains(ptWorld.X, ptWorld.Y))
						{
						objsFromPointWorld.Add(mr);
						}
					}
				}

			if(objsFromPointWorld.Count == 1)
				return (MissionRect)objsFromPointWorld[0];

			IList selRectList = Selection.Instance.GetSelectedByType( typeof(MissionRect) );

			// select next
			{

			for( int i = 0 ; i < objsFromPointWorld.Count ; i++ )
				{
				MissionRect mr = (MissionRect)objsFromPointWorld[i];

				if( selRectList.Contains( mr ) )
					{
					// Just select this rect
					if(!selectNext)
						return mr;

					for( int j = i + 1; j < objsFromPointWorld.Count ; j++ )
						{
						MissionRect new_mr = (MissionRect)objsFromPointWorld[j];
						// found unselected rect !
						if(!selRectList.Contains( new_mr ))
							return new_mr;
						}

					// wrap around to the first rectangle
					if(i > 0)
						return (MissionRect)objsFromPointWorld[0];

					// When the first candidate is selected and nothing after it is unselected, the
					// smallest-rect rule decides.
					break;
					}
				}
			}


			// select smallest
				{
				if( objsFromPointWorld.Count > 1 )
					{
					float smallestSquare = float.MaxValue;
					MissionRect smallestRect = null;

					for( int i = 0 ; i < objsFromPointWorld.Count ; i++ )
						{
						MissionRect mr = (MissionRect)objsFromPointWorld[i];

						float thisSquare = mr.Width*mr.Height;

						if( thisSquare < smallestSquare)
							{
							smallestSquare = thisSquare;
							smallestRect = mr;
							}
						}

					return smallestRect;
					}
				}
			return null;
			}

		/// <summary>
		/// Returns the first visible zone, in mission order, that contains the world point; null
		/// when rects are not rendered.
		/// </summary>
		public MissionQuadrilateral GetQuadFromPoint(int x, int y)
			{
			PointF ptWorld = GetWorldFromWin(x, y);
			MissionEditor.Objects.Mission mission = _owner.Mission;

			if( _owner.RenderFlags.Rects && mission != null )
				{
				foreach( MissionQuadrilateral quadrilateral in mission.Zones )
					{
					if ( quadrilateral.Visible && quadrilateral.isPointInQuadrilateral(ptWorld) )
						{
						return quadrilateral;
						}
					}
				}

			return null;
			}

		/// <summary>
		/// Tolerance is 20 world units in X and 24 in Y, so the on-screen grab area grows with
		/// zoom. The first match in zone and corner order wins, and pointIndex stays -1 when
		/// nothing matches.
		/// </summary>
		public MissionQuadrilateral GetQuadPointFromPoint(int x, int y, out int pointIndex )
		{
			pointIndex = -1;

			PointF ptWorld = GetWorldFromWin(x, y);
			MissionEditor.Objects.Mission mission = _owner.Mission;

			if(_owner.RenderFlags.Rects && mission != null)
			{
				foreach(MissionQuadrilateral quadrilateral in mission.Zones)
				{
					if(quadrilateral.Visible)
					{
						for(int i = 0; i < quadrilateral.X.Length; i++)
						{
							if(quadrilateral.X[i] - 20 <= ptWorld.X && quadrilateral.X[i] + 20 >= ptWorld.X
								&& quadrilateral.Y[i] - 24 <= ptWorld.Y && quadrilateral.Y[i] + 24 >= ptWorld.Y
								)
							{
								pointIndex = i;
								return quadrilateral;
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first visible mission point whose 4x4 world box, placed 2.8 units left of
		/// and 1 unit below the point, contains the cursor; the point is returned through the
		/// Editor.Utils.PointF return type.
		/// </summary>
		public Editor.Utils.PointF GetPointFromPoint(int x, int y)
			{
			PointF ptWorld = GetWorldFromWin(x, y);
			MissionEditor.Objects.Mission mission = _owner.Mission;

			if( _owner.RenderFlags.Rects && mission != null )
				{
				foreach(MissionPoint mp in mission.Points)
					{
					if (mp.Visible)
						{
							RectangleF rect = new RectangleF(mp.X-2.8f, mp.Y-1, 4, 4);

							if( rect.Contains( ptWorld.X, ptWorld.Y ) )
							{
							return mp;
							}
						}
					}
				}

			return null;
			}

		/// <summary>
		/// Sets each road point's edge points P1 and P2 half its width out on either side of the
		/// centre line; a negative width falls back to the parent's width, and end points offset
		/// perpendicular to their single segment. Example: road (0,0),(10,0),(20,0) of width 4
		/// gives (0,2)/(0,-2), (10,2)/(10,-2) and (20,2)/(20,-2).
		/// </summary>
		public void RecalcRoadWorldPoints(Road road)
			{
			if(road == null || road.NumPoints == 0)
				return ;

			if(!road.Visible)
				return ;

			// Previous and next start at the first point, so for point 0 the previous point equals
			// the current one and the side check below yields zero.
			RoadPoint currPoint = road.GetPoint( 0 );
			RoadPoint prevPoint = currPoint;
			RoadPoint nextPoint = currPoint;
			for(int i = 0; i < road.NumPoints; i ++)
				{
				currPoint = road.GetPoint(i);
				// For the last point, next is not advanced; only the previous point is used there.
				if(i + 1 < road.NumPoints)
					nextPoint = road.GetPoint(i + 1);

				Vector2 v0 = new Vector2(prevPoint.X, prevPoint.Y);
				Vector2 v1 = new Vector2(currPoint.X, currPoint.Y);
				Vector2 v2 = new Vector2(nextPoint.X, nextPoint.Y);
				Vector2 t0 = new Vector2(0, 0);
				Vector2 t1 = new Vector2(0, 0);

				float halfWidth = (float)currPoint.Width / 2;
				if(halfWidth < 0)
					halfWidth = (float)currPoint.Parent.Width / 2;

				// Interior points offset along the normalized sum of the unit vectors toward both
				// neighbours, which bisects the corner angle. When the segments are nearly
				// collinear that sum nears zero, so the perpendicular of the difference of the
				// unit vectors, which lies on the same line, is used instead; the side check
				// below orders P1 and P2.
				if((i > 0) && (i < road.NumPoints - 1))
					{
					Vector2 v3 = v1 - v2;
					Vector2 v4 = v1 - v0;
					v3.Normalize();
					v4.Normalize();
					Vector2 v5 = v3 + v4;
					Vector2 v6 = v4 - v3;
					if(v5.LengthSq() < v6.LengthSq())
						v5 = new Vector2(-v6.Y, v6.X);
					v5.Normalize();
					v5.Scale(halfWidth);

					t0 = v5 + v1;
					t1 = v1 - v5;
					}
				else if(i == 0)
						{
						Vector2 v3 = v1 - v2;
						v3.Normalize();
						v3.Scale(halfWidth);
						t0.X = (v1.X + v3.Y);
						t0.Y = (v1.Y - v3.X);
						t1.X = (v1.X - v3.Y);
						t1.Y = (v1.Y + v3.X);
						}
				else if(i == (road.NumPoints - 1))
						{
						Vector2 v3 = v1 - v0;
						v3.Normalize();
						v3.Scale(halfWidth);
						t0.X = (v1.X + v3.Y);
						t0.Y = (v1.Y - v3.X);
						t1.X = (v1.X - v3.Y);
						t1.Y = (v1.Y + v3.X);
						}

				// The sign of the cross product of prev→current with prev→t0 tells which side t0
				// lies on; a positive value swaps them. In the example, the end point's first
				// offset (20,-2) gives +20 and is swapped to (20,2).
				float TRIcross4 = (t0.X - v0.X) * (v1.Y - v0.Y) - (t0.Y - v0.Y) * (v1.X - v0.X);

				if(TRIcross4 > 0)
					{
					Vector2 tmp = t0;
					t0 = t1;
					t1 = tmp;
					}

				currPoint.P1.X = t0.X;
				currPoint.P1.Y = t0.Y;

				currPoint.P2.X = t1.X;
				currPoint.P2.Y = t1.Y;

				prevPoint = currPoint;
				}
			}

		/// <summary>
		/// Rebuilds each visible, non-empty road's vertex buffer through GetWinFromWorld, only
		/// while roads are rendered.
		/// </summary>
		private void RecalcRoadsWinPoints()
			{
			MissionEditor.Objects.Mission mission2 = _owner.Mission;
			if(mission2 == null || mission2.Roads == null)
				return ;

			if(_owner.RenderFlags.Roads)
				{
				foreach(Road rd in mission2.Roads)
					{
					if(rd.NumPoints == 0 || !rd.Visible)
						continue;

					rd.UpdateVertexBuffer(new PointConverter(GetWinFromWorld));

					}
				}
			}

		/// <summary>
		/// Maps a world point to a window point, as GetWinFromWorld does.
		/// </summary>
		public delegate PointF PointConverter( float x, float y );
		#region [ Selected Points drag to screen coords ]

		/// <summary>
		/// Without a size callback, each object's world rect is tested in list order. With one, a
		/// square of the callback's size centred on the object's window position is tested, first
		/// for selected objects and then for the rest, each pass from the end of the list, so
		/// selected objects win over unselected ones that overlap them.
		/// </summary>
		private IViewDraggable GetDraggableObjectFromPoint(float xWorld, float yWorld, float xWin, float yWin,
								MissionEditor.Objects.Mission mission)
			{
			IList<IViewDraggable> objsFromPoint = Selection.Instance.CalcDraggableObjects(_owner.RenderFlags, mission);

			SelectionInstanceOptions opts = Selection.Instance.Options;

			if(opts.GetEditorDraggableSize == null)
			{
			foreach(IViewDraggable obj in objsFromPoint)
				if(obj.GetWorldRect().Contains(xWorld, yWorld))
							return obj;
			}
			else
			{
			float zoom = this.Zoom;

			for(int i = objsFromPoint.Count - 1; i > -1; i--)
				{
				IViewDraggable obj = objsFromPoint[i];
				if(obj as ISelectable != null)
					{
					if(((ISelectable)obj).IsSelected())
						{
						// Example: a callback size of 16 gives a half size of 8, so a 16x16 pixel
						// box around the object.
						float dragSize =
								opts.GetEditorDraggableSize(obj, zoom,
									false) / 2;

						PointF ptobj = GetWinFromWorld( obj.GetWorldPoint());
						RectangleF rObj = new RectangleF(ptobj.X - dragSize,
							ptobj.Y - dragSize,
							(dragSize * 2),
							(dragSize * 2));

						if(rObj.Contains(xWin, yWin))
							return obj;
						}
					}
				}

			for(int i = objsFromPoint.Count - 1; i > -1; i--)
				{
				IViewDraggable obj = objsFromPoint[i];

				if(!(obj is ISelectable) || !((ISelectable)obj).IsSelected())
				{
				float dragSize =
							opts.GetEditorDraggableSize(obj, zoom, false) / 2;

				PointF ptobj = GetWinFromWorld( obj.GetWorldPoint());
				RectangleF rObj = new RectangleF(ptobj.X - dragSize, ptobj.Y - dragSize,
										(dragSize * 2), (dragSize * 2));

					if(rObj.Contains(xWin, yWin))
					return obj;
				}
				}

			}
			return null;
			}

		/// <summary>
		/// Candidates for box selection: every draggable object whose world point lies inside the
		/// world rect.
		/// </summary>
		private List<IViewDraggable> GetDraggableObjectsFromRect(RectangleF worldRect, MissionEditor.Objects.Mission mission)
			{
			ICollection<IViewDraggable> objsFromRect = Selection.Instance.CalcDraggableObjects(_owner.RenderFlags, mission);

			List<IViewDraggable> filtered = new List<IViewDraggable>();

			foreach(IViewDraggable obj in objsFromRect)
			{
				if(worldRect.Contains(obj.GetWorldPoint()))
					filtered.Add(obj);
			}

			return filtered;
			}

		#endregion
	}
}
