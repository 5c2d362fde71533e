/*
 * Hosts a DirectX mission map window and turns on-screen button presses and keyboard input into
 * smooth scrolling and zooming. The button methods and key handlers only set flags. A 30 ms timer
 * reads those flags each tick, ramps signed speed factors up while input is held, moves a cached
 * scroll position and pushes it to the map window. The map window's scroll event resyncs that
 * cached position and its limits. Locking the view clears every flag and saves the current view;
 * while locked, the button methods throw and the tick does nothing, and unlocking restores the
 * saved view.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Editor.Utils;
using PointF = System.Drawing.PointF;
using MissionEditor.Forms.Render;
using MissionEditor.Render;
using MissionEditor.Objects;
using MissionGen.WizardLogic;

namespace MissionGen.Forms
{
	public class WW2WizardMapWrapper : UserControl
	{
		/// <summary>
		/// Movement speed is a signed factor in [-10, 10] multiplied by 3 per tick, so holding a
		/// direction moves 3, 6, 9… units per tick, up to 30.
		/// </summary>
		private const int MOVE_FACTOR_MAX = 10;
		private const int MOVE_FACTOR_MIN = -10;
		private const float MOVE_FACTOR_CONV_C = 3.0f;
		/// <summary>
		/// Zoom speed is a signed factor in [-100, 100]; the per-tick multiplier is
		/// exp(-factor*0.01), for example about 0.37 at +100 and about 2.72 at -100.
		/// </summary>
		private const int ZOOM_FACTOR_MAX = 100;
		private const int ZOOM_FACTOR_MIN = -100;
		private const float ZOOM_FACTOR_CONV_C = 0.01f;

		private readonly IWW2WizardInterfaceForForm _owner = null;
		private DirectXWindowControl _missionMapWindow;
		private Timer _mapControlTick;
		/// <summary>
		/// Filled by LockMapViewRect and handed back on unlock; because it is readonly, the same
		/// instance is reused for every lock.
		/// </summary>
		private readonly Rect _preLockModeViewRect = new Rect();

		private bool _lockMode = false;

		/// <summary>
		/// Flags set by the on-screen buttons, kept apart from the key flags so that releasing a
		/// key does not cancel a button still held down.
		/// </summary>
		private bool _mapMoveLeft = false;
		private bool _mapMoveRight = false;
		private bool _mapMoveUp = false;
		private bool _mapMoveDown = false;
		private bool _mapMoveZoomIn = false;
		private bool _mapMoveZoomOut = false;

		/// <summary>
		/// Flags set by the key handlers; they are also cleared on focus loss, which leaves the
		/// button flags untouched.
		/// </summary>
		private bool _keymapMoveLeft = false;
		private bool _keymapMoveRight = false;
		private bool _keymapMoveUp = false;
		private bool _keymapMoveDown = false;
		private bool _keymapMoveZoomIn = false;
		private bool _keymapMoveZoomOut = false;

		/// <summary>
		/// Cached scroll position, advanced by the tick and overwritten by UpdateScrolls.
		/// </summary>
		private float _posX = 0;
		private float _posY = 0;

		private float _maxPosX = 0;
		private float _maxPosY = 0;

		/// <summary>
		/// The sign gives the direction and the size grows by one each tick while input is held.
		/// </summary>
		private int _moveXFactor = 0;
		private int _moveYFactor = 0;

		private int _zoomFactor = 0;

		public WW2WizardMapWrapper(IWW2WizardInterfaceForForm owner)
		{
			_owner = owner;
			InitializeComponent();
			InitControls();
		}

		/// <summary>
		/// The timer starts at once and runs until Dispose.
		/// </summary>
		private void InitControls()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			UpdateStyles();
			Dock = DockStyle.Fill;
			_missionMapWindow.OnNeedUpdateScroll += UpdateScrolls;
			_missionMapWindow.OnMouseCursorPosChanged += UpdateMousePos;
			_mapControlTick = new Timer();
			_mapControlTick.Interval = 30;
			_mapControlTick.Tick += MapControlTick_Tick;
			_mapControlTick.Start();
			_missionMapWindow.LostFocus += MissionMapWindow_FocusLost;
			_missionMapWindow.MaxZoomRatio = 10.0f;
		}

		/// <summary>
		/// Clearing the flags stops a press that was held before the lock from resuming movement
		/// after unlock; calling this twice without an unlock throws.
		/// </summary>
		public void LockMapViewRect(Rect rect)
		{
			if (_lockMode)
				throw new InvalidOperationException("Map view rect is already locked");

			_keymapMoveLeft = false;
			_keymapMoveRight = false;
			_keymapMoveUp = false;
			_keymapMoveDown = false;
			_keymapMoveZoomIn = false;
			_keymapMoveZoomOut = false;

			_mapMoveLeft = false;
			_mapMoveRight = false;
			_mapMoveUp = false;
			_mapMoveDown = false;
			_mapMoveZoomIn = false;
			_mapMoveZoomOut = false;

			_lockMode = true;
			// The current view must be read before the lock is applied so that the pre-lock view
			// is what gets saved.
			_missionMapWindow.GetViewRect(_preLockModeViewRect);
			_missionMapWindow.SetLockedViewRect(true, rect);
		}

		public void UnlockMapViewRect()
		{
			if (!_lockMode)
				throw new InvalidOperationException("Map view rect is already unlocked");
			_lockMode = false;
			_missionMapWindow.SetLockedViewRect(false, _preLockModeViewRect);
		}

		/// <summary>
		/// Each button method throws while the view is locked, so callers have to respect the lock
		/// state.
		/// </summary>
		public void OnMapUpButton(bool pressed)
		{
			if (_lockMode)
				throw new InvalidOperationException("Map view rect is locked");

			_mapMoveUp = pressed;
		}

		public void OnMapDownButton(bool pressed)
		{
			if (_lockMode)
				throw new InvalidOperationException("Map view rect is locked");

			_mapMoveDown = pressed;
		}

		public void OnMapLeftButton(bool pressed)
		{
			if (_lockMode)
				throw new InvalidOperationException("Map view rect is locked");

			_mapMoveLeft = pressed;
		}

		public void OnMapRightButton(bool pressed)
		{
			if (_lockMode)
				throw new InvalidOperationException("Map view rect is locked");

			_mapMoveRight = pressed;
		}

		public void OnMapZoomInButton(bool pressed)
		{
			if (_lockMode)
				throw new InvalidOperationException("Map view rect is locked");

			_mapMoveZoomIn = pressed;
		}

		public void OnMapZoomOutButton(bool pressed)
		{
			if (_lockMode)
				throw new InvalidOperationException("Map view rect is locked");

			_mapMoveZoomOut = pressed;
		}

		public void OnMapCenterOutButtonPressed()
		{
			if (_lockMode)
				throw new InvalidOperationException("Map view rect is locked");
			// Centres on half the scroll maximum; a maximum of 800×600 scrolls to 400,300,
			// truncated to int.
			_posX = _maxPosX / 2;
			_posY = _maxPosY / 2;
			_missionMapWindow.ScrollContent((int)_posX, (int)_posY);
		}

		public MissionRenderFlags RenderFlags
		{
			get { return _missionMapWindow == null ? null : _missionMapWindow.RenderFlags; }
		}

		/// <summary>
		/// Runs when the map window reports a scroll change, so the tick continues from the real
		/// position after a zoom or resize.
		/// </summary>
		private void UpdateScrolls(object sender, EventArgs e)
		{
			_maxPosX = _missionMapWindow.ScrollHBarMaximum;
			_posX = _missionMapWindow.ScrollHBarValue;
			_maxPosY = _missionMapWindow.ScrollVBarMaximum;
			_posY = _missionMapWindow.ScrollVBarValue;
		}

		private void UpdateMousePos(PointF pos, bool valid)
		{
			_owner.SetMousePos(pos.X, pos.Y, valid);
		}

		/// <summary>
		/// Zooming takes priority over panning; while a zoom flag is set, the move factors keep
		/// their values but no scrolling happens.
		/// </summary>
		private void MapControlTick_Tick(object sender, EventArgs args)
		{
			if (_lockMode)
				return;

			if (_mapMoveZoomOut | _keymapMoveZoomOut)
			{
				// A positive factor jumps straight to -1, so reversing direction restarts the ramp
				// instead of slowing down through zero.
				if (_zoomFactor > -1)
					_zoomFactor = -1;
				else if (_zoomFactor > ZOOM_FACTOR_MIN)
					--_zoomFactor;
			}
			else if (_mapMoveZoomIn | _keymapMoveZoomIn)
			{
				if (_zoomFactor < 1)
					_zoomFactor = 1;
				else if (_zoomFactor < ZOOM_FACTOR_MAX)
					++_zoomFactor;
			}
			else
			{
				// Zoom speed drops to zero as soon as no zoom input is held.
				_zoomFactor = 0;
				// If both left and right are held, left wins; the vertical axis likewise favours
				// up.
				if (_mapMoveLeft || _keymapMoveLeft)
				{
					if (_moveXFactor > -1)
						_moveXFactor = -1;
					else if (_moveXFactor > MOVE_FACTOR_MIN)
						--_moveXFactor;
				}
				else if (_mapMoveRight || _keymapMoveRight)
				{
					if (_moveXFactor < 1)
						_moveXFactor = 1;
					else if (_moveXFactor < MOVE_FACTOR_MAX)
						++_moveXFactor;
				}
				else
					_moveXFactor = 0;
				if (_mapMoveUp || _keymapMoveUp)
				{
					if (_moveYFactor > -1)
						_moveYFactor = -1;
					else if (_moveYFactor > MOVE_FACTOR_MIN)
						--_moveYFactor;
				}
				else if (_mapMoveDown || _keymapMoveDown)
				{
					if (_moveYFactor < 1)
						_moveYFactor = 1;
					else if (_moveYFactor < MOVE_FACTOR_MAX)
						++_moveYFactor;
				}
				else
					_moveYFactor = 0;

				// Scrolls only while some direction is held; holding right for three ticks gives
				// factors 1, 2, 3, so the position grows by 3, 6, then 9.
				if (_mapMoveLeft || _mapMoveRight || _mapMoveUp || _mapMoveDown || _keymapMoveLeft || _keymapMoveRight || _keymapMoveUp || _keymapMoveDown)
				{
					_posX += _moveXFactor * MOVE_FACTOR_CONV_C;
					_posY += _moveYFactor * MOVE_FACTOR_CONV_C;
					ClampPos(ref _posX, _maxPosX);
					ClampPos(ref _posY, _maxPosY);
					_missionMapWindow.ScrollContent((int)_posX, (int)_posY);
				}
			}
			// Reached only with a nonzero zoom factor; a factor of 1 gives about 0.990, zooming
			// around the cached scroll position.
			if (_mapMoveZoomIn || _mapMoveZoomOut | _keymapMoveZoomIn | _keymapMoveZoomOut)
			{
				float multipler = (float)Math.Exp(-_zoomFactor * ZOOM_FACTOR_CONV_C);
				_missionMapWindow.ZoomView(multipler, new PointF(_posX, _posY));
			}
		}

		/// <summary>
		/// Keeps the position inside [0, max].
		/// </summary>
		private static void ClampPos(ref float result, float max)
		{
			if (result < 0)
				result = 0;
			if (result > max)
				result = max;
		}

		/// <summary>
		/// The map window is updated before the caption, which reads the same mission.
		/// </summary>
		public void OnMapChanged(Mission mission)
		{
			_missionMapWindow.OnMapChanged(mission);
			OnMissionNameChanged(mission);
		}

		/// <summary>
		/// Nothing happens until the control has a parent; a null mission shows the caption
		/// "Mission".
		/// </summary>
		public void OnMissionNameChanged(Mission mission)
		{
			if (Parent == null)
				return;
			if (mission == null)
				Parent.Text = "Mission";
			else
				Parent.Text = mission.Name;
		}

		/// <summary>
		/// Diagonal keys set two flags, and numpad 5 or Clear centres the view; Delete goes to the
		/// owner even while the view is locked.
		/// </summary>
		private void MissionMapWindow_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (!_lockMode)
			{
				if (Keys.NumPad5 == e.KeyCode | Keys.Clear == e.KeyCode)
					OnMapCenterOutButtonPressed();
				else if (Keys.NumPad8 == e.KeyCode | Keys.Up == e.KeyCode)
					_keymapMoveUp = true;
				else if (Keys.NumPad2 == e.KeyCode | Keys.Down == e.KeyCode)
					_keymapMoveDown = true;
				else if (Keys.NumPad6 == e.KeyCode | Keys.Right == e.KeyCode)
					_keymapMoveRight = true;
				else if (Keys.NumPad4 == e.KeyCode | Keys.Left == e.KeyCode)
					_keymapMoveLeft = true;
				else if (Keys.NumPad7 == e.KeyCode | Keys.Home == e.KeyCode)
				{
					_keymapMoveUp = true;
					_keymapMoveLeft = true;
				}
				else if (Keys.NumPad9 == e.KeyCode | Keys.Prior == e.KeyCode)
				{
					_keymapMoveUp = true;
					_keymapMoveRight = true;
				}
				else if (Keys.NumPad3 == e.KeyCode | Keys.Next == e.KeyCode)
				{
					_keymapMoveDown = true;
					_keymapMoveRight = true;
				}
				else if (Keys.NumPad1 == e.KeyCode | Keys.End == e.KeyCode)
				{
					_keymapMoveDown = true;
					_keymapMoveLeft = true;
				}
				else if (Keys.Add == e.KeyCode)
					_keymapMoveZoomIn = true;
				else if (Keys.Subtract == e.KeyCode)
					_keymapMoveZoomOut = true;
			}
			if (Keys.Delete == e.KeyCode)
				_owner.OnMapDeleteBtnPressed();
		}

		/// <summary>
		/// Runs whether or not the view is locked; releasing a diagonal clears both of its axes,
		/// even if an arrow key for one of them is still down.
		/// </summary>
		private void MissionMapWindow_KeyUp(object sender, KeyEventArgs e)
		{
			if (Keys.NumPad8 == e.KeyCode | Keys.Up == e.KeyCode)
				_keymapMoveUp = false;
			else if (Keys.NumPad2 == e.KeyCode | Keys.Down == e.KeyCode)
				_keymapMoveDown = false;
			else if (Keys.NumPad6 == e.KeyCode | Keys.Right == e.KeyCode)
				_keymapMoveRight = false;
			else if (Keys.NumPad4 == e.KeyCode | Keys.Left == e.KeyCode)
				_keymapMoveLeft = false;
			else if (Keys.NumPad7 == e.KeyCode | Keys.Home == e.KeyCode)
			{
				_keymapMoveUp = false;
				_keymapMoveLeft = false;
			}
			else if (Keys.NumPad9 == e.KeyCode | Keys.Prior == e.KeyCode)
			{
				_keymapMoveUp = false;
				_keymapMoveRight = false;
			}
			else if (Keys.NumPad3 == e.KeyCode | Keys.Next == e.KeyCode)
			{
				_keymapMoveDown = false;
				_keymapMoveRight = false;
			}
			else if (Keys.NumPad1 == e.KeyCode | Keys.End == e.KeyCode)
			{
				_keymapMoveDown = false;
				_keymapMoveLeft = false;
			}
			else if (Keys.Add == e.KeyCode)
				_keymapMoveZoomIn = false;
			else if (Keys.Subtract == e.KeyCode)
				_keymapMoveZoomOut = false;
		}

		/// <summary>
		/// After focus is lost no KeyUp arrives, so without this reset a key held at that moment
		/// would keep the map moving.
		/// </summary>
		private void MissionMapWindow_FocusLost(object sender, EventArgs e)
		{
			//reset map control variables
			_keymapMoveLeft = false;
			_keymapMoveRight = false;
			_keymapMoveUp = false;
			_keymapMoveDown = false;
			_keymapMoveZoomIn = false;
			_keymapMoveZoomOut = false;
		}

		/// <summary>
		/// The timer is stopped so that no tick reaches the map window after disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
				if (_mapControlTick != null)
				{
					_mapControlTick.Stop();
					_mapControlTick.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private IContainer components = null;

		/// <summary>
		/// Creates the map window and wires its key handlers; InitControls depends on
		/// _missionMapWindow being set here first.
		/// </summary>
		private void InitializeComponent()
		{
			this._missionMapWindow = new MissionEditor.Forms.Render.DirectXWindowControl(false);
			this.SuspendLayout();
			// 
			// _missionMapWindow
			// 
			this._missionMapWindow.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			            | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this._missionMapWindow.Location = new System.Drawing.Point(3, 3);
			this._missionMapWindow.Name = "_missionMapWindow";
			this._missionMapWindow.Size = new System.Drawing.Size(382, 361);
			this._missionMapWindow.TabIndex = 0;
			this._missionMapWindow.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.MissionMapWindow_PreviewKeyDown);
			this._missionMapWindow.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MissionMapWindow_KeyUp);
			// 
			// WW2WizardMapWrapper
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._missionMapWindow);
			this.Name = "WW2WizardMapWrapper";
			this.Size = new System.Drawing.Size(388, 367);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
