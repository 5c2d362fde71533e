/*
 * Hosts the Direct3D mission map view as a WinForms control: it builds a MissionMapEditor for
 * view, zoom and mouse logic and a MissionRender that draws the scene, and forwards mouse, wheel
 * and key input to them. Redraws come from idle-time invalidation, from paint events and directly
 * after input or view changes that call for one. View rectangle and zoom changes from the map
 * editor raise OnNeedUpdateScroll so the host can refresh its scroll bars, and cursor moves are
 * reported in world coordinates through OnMouseCursorPosChanged. Most members check _render and
 * _mapEditor for null, because OnHandleDestroyed releases the renderer and sets it to null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MissionEditor.Render;
using Editor.Utils;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;
using PointF = System.Drawing.PointF;

namespace MissionEditor.Forms.Render
{
    public partial class DirectXWindowControl : UserControl
    {
        /// <summary>
        /// The flag is true only while the mouse is inside the control; otherwise pos is the cursor
        /// or the control's centre, as chosen by UpdateCurMousePos.
        /// </summary>
        public delegate void MouseCursorPosChanged(PointF pos, bool valid);

        public event EventHandler OnNeedUpdateScroll;
        public event MouseCursorPosChanged OnMouseCursorPosChanged;

        public DirectXWindowControl(bool missionEditorStyle)
        {
            InitializeComponent();
            InitDirectXGraphics(missionEditorStyle);
            // Idle is subscribed only after the renderer exists, so the first idle pass already
            // has something to draw.
            Application.Idle += OnIdle;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            Utils.Resources.Instance.Dispose();
            // Unsubscribing keeps Application.Idle from invalidating a control whose handle is
            // gone; nulling _render makes the null checks elsewhere skip rendering from then on.
            Application.Idle -= OnIdle;
            if (_render != null)
            {
                _render.Dispose();
                _render = null;
            }

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Инициализируем наше рабочее окружение. В случае ошибки выкидывается исключение
        /// </summary>
        public void InitDirectXGraphics(bool missionEditorStyle)
        {
            // The map editor is created first because the renderer's constructor takes it.
            _mapEditor = new MissionMapEditor(this);
            _render = new MissionRender(this, _mapEditor, missionEditorStyle);
            _mapEditor.ViewRectChanged += OnRenderViewRectChanged;
            _mapEditor.ZoomChanged += OnRenderViewRectChanged;
            // When called from the constructor no cursor handler is attached yet, so this returns
            // at once.
            UpdateCurMousePos();
        }

        public Microsoft.DirectX.Direct3D.Device Device
        {
            // Returns null while the renderer is in its reset state, so callers must not cache the
            // device.
            get { return (_render != null && !_render.InResetState) ? _render.Device : null; }
        }

        public MissionRenderFlags RenderFlags
        {
            get { return (_render != null) ? _render.RenderFlags : null; }
        }

        public bool MissionEditorStyle
        {
            get { return _render.MissionEditorStyle; }
        }

        public float RenderDragLength
        {
            get { return (_mapEditor != null) ? _mapEditor.Length : 0; }
        }

        public float MaxZoomRatio
        {
            set { _mapEditor.MaxZoomRatio = value; }
        }

        public int ScrollHBarMaximum
        {
            // Example: TexWidth 2048 and view width 500 give 1548; a view wider than the texture
            // gives 0 rather than a negative maximum.
            get { return (_mapEditor != null) ? Math.Max(0, (int)(TexWidth - _mapEditor.ViewRegion.Width)) : 0; }
        }

        public int ScrollHBarValue
        {
            get { return (_mapEditor != null) ? (int)_mapEditor.ViewRegion.X : 0; }
        }

        public int ScrollVBarMaximum
        {
            get { return (_mapEditor != null) ? Math.Max(0, (int)(TexHeight - _mapEditor.ViewRegion.Height)) : 0; }
        }

        public int ScrollVBarValue
        {
            get { return (_mapEditor != null) ? (int)_mapEditor.ViewRegion.Y : 0; }
        }

        public void GetViewRect(Rect result)
        {
            // Copies into the caller's Rect through Set, so the caller does not receive the
            // editor's own ViewRegion object.
            result.Set(_mapEditor.ViewRegion);
        }

        public void SetLockedViewRect(bool locked, Rect rect)
        {
            _mapEditor.SetLockedViewRect(locked, rect);
        }

        /// <summary>
        /// Вызывается при передаче кнопки rendercontrol из редактора
        /// </summary>
        public void FireRenderKeydown(KeyEventArgs e)
        {
            // Keys are routed only once the renderer exists.
            if (_render != null) OnKeyDown(e);
        }

        public void ScrollContent(int x, int y)
        {
            if (_render == null || _mapEditor == null || _mapEditor.LockedViewRect)
                return;
            _mapEditor.ViewRegion.X = x;
            _mapEditor.ViewRegion.Y = y;
            // X and Y are written directly into the editor's region, and UpdateViewRect(true) is
            // then called to apply the new position before the scene is drawn.
            _mapEditor.UpdateViewRect(true);
            _render.RenderScene();
        }

        /// <summary>
        /// Маштабирование окна через колесико мыши
        /// </summary>
        /// <param name="e">мышь</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            const double sensitivityF = 1;
            var magnitude = 1.04 * sensitivityF;
            if (magnitude < 0)
                magnitude = 1 / -magnitude;

            // A positive delta zooms by 1.04, any other delta by 1/1.04 (about 0.9615), so one
            // notch in and one out cancel; zooming centres on the cursor.
            ZoomView(e.Delta > 0 ? (float)magnitude : (float)(1 / magnitude), new Point(e.X, e.Y));
            base.OnMouseWheel(e);
        }

        public void ZoomView(float factor, PointF center)
        {
            if (_mapEditor != null) _mapEditor.ZoomView(factor, center);
        }

        public void ScrollToObjPoint(PointF point)
        {
            if (_mapEditor == null || _mapEditor.LockedViewRect)
                return;
            Rect viewRect = _mapEditor.ViewRegion;
            float halfWidth = viewRect.Width / 2.0f;
            float halfHeight = viewRect.Height / 2.0f;
            viewRect.X = point.X - halfWidth;
            // Y is flipped against the texture height to centre the view. Example: TexHeight 2048,
            // point.Y 500 and view height 400 give Y = 2048 - 500 - 200 = 1348.
            viewRect.Y = TexHeight - point.Y - halfHeight;
            _mapEditor.UpdateViewRect(true);
        }

        /// <summary>
        /// По сигналу Idle перечерчиваем рабочее окно
        /// </summary>
        private void OnIdle(object sender, EventArgs e)
        {
            // While the control is visible, an idle pass queues a repaint, at most one a frame
            // (16 ms): Mono raises Idle again after each repaint, and an unpaced loop of repaints
            // leaves no turn to the mouse and keyboard.
            if (Visible && Environment.TickCount - _lastIdleRepaint >= 16)
            {
                // Environment.TickCount is in milliseconds; because the subtraction is unchecked
                // int arithmetic, the 16 ms test still works when the counter wraps.
                _lastIdleRepaint = Environment.TickCount;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_render != null)
                _render.RenderScene();
        }

        /// <summary>
        /// Leaving this empty stops the default background fill from being drawn before the
        /// Direct3D scene covers it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        public void OnMapChanged(Mission mission)
        {
            if (_render == null)
                throw new InvalidOperationException("render is not initialized");
            // The mission is stored before the editor is told, so editor code that reads Mission
            // sees the new one.
            _mission = mission;
            _mapEditor.OnMissionChanged();

            if (mission != null)
            {
                if (OnNeedUpdateScroll != null)
                    OnNeedUpdateScroll(this, EventArgs.Empty);
                // Textures are built on the current device before InitZoomView sets the starting
                // zoom.
                _mission.UpdateMissionTextures(_render.Device);
                _mapEditor.InitZoomView();
            }
        }

        internal Mission Mission
        {
            get { return _mission; }
        }

        /// <summary>
        /// Handles both ViewRectChanged and ZoomChanged. While the mouse is inside, the editor's
        /// mouse-move logic runs again because the same screen point now maps to another world
        /// point; its redraw flag is ignored since a full render follows anyway.
        /// </summary>
        private void OnRenderViewRectChanged(object sender, EventArgs args)
        {
            if (OnNeedUpdateScroll != null)
                OnNeedUpdateScroll(this, EventArgs.Empty);
            UpdateCurMousePos();
            if (_mouseEntered)
            {
                bool redraw = false;
                _mapEditor.OnMouseMove(ref redraw);
            }
            _render.RenderScene();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (_mapEditor != null)
                _mapEditor.OnMouseDown(e);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_mapEditor != null)
            {
                bool redraw = false;
                _mapEditor.OnMouseUp(e, ref redraw);
                // The scene is redrawn only when the editor asks for it and the control is shown.
                if (redraw && _render != null && Visible)
                    _render.RenderScene();
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The cursor position is reported before the editor handles the move, whether or not a
            // redraw follows.
            UpdateCurMousePos();

            if (_mapEditor != null)
            {
                bool redraw = false;
                _mapEditor.OnMouseMove(ref redraw);
                if (redraw && _render != null && Visible)
                    _render.RenderScene();
            }
            base.OnMouseMove(e);
        }

        public bool MouseEntered
        {
            get { return _mouseEntered; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _mouseEntered = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _mouseEntered = false;
            UpdateCurMousePos();
            base.OnMouseLeave(e);
        }

        #region properties

        public int TexWidth
        {
            get
            {
                // Falls back to 2048 when there is no mission, no renderer, no texture map or the
                // renderer is resetting; TexHeight uses the same rule.
                if (_mission == null || _render == null || _render.InResetState || _mission._textures.m_texMap == null)
                    return 2048;
                // Width of mip level 0, the full-size texture.
                return _mission._textures.m_texMap.GetLevelDescription(0).Width;
            }
        }

        public int TexHeight
        {
            get
            {
                if (_mission == null || _render == null || _render.InResetState || _mission._textures.m_texMap == null)
                    return 2048;
                return _mission._textures.m_texMap.GetLevelDescription(0).Height;
            }
        }

        #endregion properties

        internal void UpdateCurMousePos()
        {
            // With no renderer or no subscriber there is nothing to report.
            if (_render == null || OnMouseCursorPosChanged == null) return;
            Point curMousePos = PointToClient(MousePosition);
            // Inside the control the cursor point is reported as valid; just outside the entered
            // state but still within ClientRectangle it is reported as invalid; otherwise the
            // control's centre is converted and reported as invalid.
            if (_mouseEntered)
            {
                OnMouseCursorPosChanged(_mapEditor.GetWorldFromWin(curMousePos.X, curMousePos.Y), true);
            }
            else if (ClientRectangle.Contains(curMousePos))
            {
                OnMouseCursorPosChanged(_mapEditor.GetWorldFromWin(curMousePos.X, curMousePos.Y), false);
            }
            else
            {
                OnMouseCursorPosChanged(_mapEditor.GetWorldFromWin(Width / 2, Height / 2), false);
            }
        }

        #region Member Variables

        private MissionRender _render;
        private MissionMapEditor _mapEditor;
        private Mission _mission;
        private bool _mouseEntered;
        /// <summary>
        /// Environment.TickCount of the last idle-driven Invalidate, read by OnIdle to space
        /// repaints at least 16 ms apart.
        /// </summary>
        private int _lastIdleRepaint;

        #endregion Member Variables
    }
}
