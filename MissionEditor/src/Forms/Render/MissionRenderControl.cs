/*
 * Hosts the DirectX map view together with a horizontal and a vertical scroll bar, and keeps them
 * in step. When the map window raises OnNeedUpdateScroll, or the control is resized, the scroll
 * bars take their ranges and positions from the map window. When the user scrolls, both bar values
 * are passed back to the map window. Cursor moves go to the shared Selection, the plus and minus
 * keys zoom the map, and the parent's caption shows the current mission's name.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;
using MissionEditor.Render;

namespace MissionEditor.Forms.Render
{
  public class MissionRenderControl : Control
  {
    private DirectXWindowControl _missionMapWindow;

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    public MissionRenderControl()
    {
      InitializeComponent();
      // Must follow InitializeComponent, because it subscribes to events of _missionMapWindow,
      // which is created there.
      InitControls();
    }

    private void InitControls()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      UpdateStyles();

      Dock = DockStyle.Fill;

      _missionMapWindow.OnNeedUpdateScroll += UpdateScrolls;
      _missionMapWindow.OnMouseCursorPosChanged += UpdateMousePos;
    }

    public Device Device
    {
      get
      {
        return _missionMapWindow.Device;
      }
    }

    public MissionRenderFlags RenderFlags
    {
      get
      {
        // Unlike the other accessors, this one returns null when the map window does not exist
        // instead of dereferencing it.
        return _missionMapWindow != null ? _missionMapWindow.RenderFlags : null;
      }
    }

    public DirectXWindowControl MissionMapWindow
    {
      get { return _missionMapWindow; }
    }

  	public float RenderDragLength
  	{
  		get
  		{
  			return _missionMapWindow.RenderDragLength;
  		}
  	}

    private void UpdateScrolls(object sender, System.EventArgs e)
    {
      _hScrollBar.Maximum = _missionMapWindow.ScrollHBarMaximum;
      _hScrollBar.Value   = _missionMapWindow.ScrollHBarValue;
      _vScrollBar.Maximum = _missionMapWindow.ScrollVBarMaximum;
      _vScrollBar.Value   = _missionMapWindow.ScrollVBarValue;
    }

    private void UpdateMousePos(PointF pos, bool valid)
    {
      Selection.Instance.SetCurMousePos(pos, valid);
    }

    public void FireRenderKeydown(KeyEventArgs e) 
    {
      _missionMapWindow.FireRenderKeydown(e);
    }

		public void ScrollToObjPoint(PointF pt)
		{
			_missionMapWindow.ScrollToObjPoint(pt);
		}

    protected void OnScroll(object sender, ScrollEventArgs e)
    {
      // Both bars share this handler, so each scroll sends both current values, not just the one
      // that moved.
      _missionMapWindow.ScrollContent(_hScrollBar.Value, _vScrollBar.Value);
    }

    protected override void OnResize(System.EventArgs e)
    {
      base.OnResize(e);
      // After a resize, the scroll bars are refreshed from the map window's current values.
      UpdateScrolls(this, System.EventArgs.Empty);
    }

    public void OnMapChanged(Mission mission)
    {
      _missionMapWindow.OnMapChanged(mission);
      OnMissionNameChanged(mission);
    }

    public void OnMissionNameChanged(Mission mission)
    {
      if (Parent != null)
      {
        if (mission == null)
        {
          Parent.Text = "Mission";
          return;
        }

        Parent.Text = mission.Name;
      }
    }

    private void MissionMapWindow_KeyDown(object sender, KeyEventArgs e)
    {
      const float zoomFactor = 1.04f;
      if (e.KeyCode == Keys.Add)
      {
        // Plus passes the reciprocal of the factor, about 0.962, while minus passes 1.04 itself.
        _missionMapWindow.ZoomView(1f / zoomFactor, Point.Empty);
      }
      else if (e.KeyCode == Keys.Subtract)
      {
        _missionMapWindow.ZoomView(zoomFactor, Point.Empty);
      }
      // Any key pressed in the map, not only the zoom keys, clears the unit pending insertion.
      Selection.Instance.UnitToInsert = null;
    }

    #region Component Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._vScrollBar = new System.Windows.Forms.VScrollBar();
      this._hScrollBar = new System.Windows.Forms.HScrollBar();
      this._missionMapWindow = new DirectXWindowControl(true);
      this.SuspendLayout();
      this._vScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this._vScrollBar.Location = new System.Drawing.Point(720, 0);
      this._vScrollBar.Name = "_vScrollBar";
      this._vScrollBar.Size = new System.Drawing.Size(16, 576);
      this._vScrollBar.TabIndex = 0;
      this._vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScroll);
      this._hScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this._hScrollBar.Location = new System.Drawing.Point(0, 576);
      this._hScrollBar.Name = "_hScrollBar";
      this._hScrollBar.Size = new System.Drawing.Size(720, 16);
      this._hScrollBar.TabIndex = 1;
      this._hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScroll);
      this._missionMapWindow.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
      | System.Windows.Forms.AnchorStyles.Left)
      | System.Windows.Forms.AnchorStyles.Right)));
      this._missionMapWindow.BackColor = System.Drawing.Color.Silver;
      this._missionMapWindow.Location = new System.Drawing.Point(0, 0);
      this._missionMapWindow.Name = "_missionMapWindow";
      this._missionMapWindow.Size = new System.Drawing.Size(720, 576);
      this._missionMapWindow.TabIndex = 2;
      this._missionMapWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MissionMapWindow_KeyDown);
      this.Controls.Add(this._missionMapWindow);
      this.Controls.Add(this._vScrollBar);
      this.Controls.Add(this._hScrollBar);
      this.Size = new System.Drawing.Size(736, 592);
      this.ResumeLayout(false);
    }

    #endregion

    private VScrollBar _vScrollBar;
    private HScrollBar _hScrollBar;
  }
}
