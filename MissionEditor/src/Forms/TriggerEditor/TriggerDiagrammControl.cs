/*
 * A WinForms control that draws a mission's trigger diagram as boxes for triggers and arrows for
 * the statements that link them. It lets the user select nodes or links, drag nodes, and start a
 * new link. DocumentManager2 notifications keep it in step with diagram updates, trigger selection
 * and the current mission, and SetTriggerDiagramm swaps the shown diagram and resets all
 * interaction state. The mouse handlers share the drag and pending-link fields, which OnPaint
 * reads. RecalcControlSize shifts the nodes to a fixed margin and resizes the control, and
 * UpdateContextMenu rebuilds the right-click menu whenever the selection or diagram changes.
 */
namespace MissionEditor.Forms.TriggerEditor
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using MissionEditor;
	using MissionEditor.EditorLogic;
	using MissionEditor.TriggerEditor;
	using MissionEditor.TriggerEditor.Parser;
	using Editor;
	using Editor.Utils;
	using Editor.Math2D;
	using PointF = System.Drawing.PointF;

	/// <summary>
	/// Expects its Parent to be a Panel: ProcessMouseDown casts Parent to Panel to read
	/// AutoScrollPosition, so hosting it in any other container throws on the first click.
	/// </summary>
	public class TriggerDiagrammControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components = null;

		private TriggerDiagramm _triggerDiagramm = null;

		/// <summary>
		/// Mouse position at the press, in control coordinates; together with _dragObjStartPoint it
		/// turns later mouse deltas into a new node position.
		/// </summary>
		private Point _dragStartPoint = new Point();
		/// <summary>
		/// Pending-link mode is active only while both this node and _newLinkStatementName are
		/// non-null; CancelNewLinkMode clears both together.
		/// </summary>
		private TriggerDiagrammNode _newLinkFromNode = null;
		private string _newLinkStatementName = null;
		/// <summary>
		/// Last mouse position while a link is pending; DrawNewLink ends its rubber-band line here.
		/// </summary>
		private int _newLinkTargetX;
		private int _newLinkTargetY;

		/// <summary>
		/// Non-null only from a left press on a node until mouse up or a diagram switch.
		/// </summary>
		private TriggerDiagrammNode _dndNode = null;
		private PointF _dragObjStartPoint;

		/// <summary>
		/// Holds a TriggerDiagrammNode, a TriggerDiagrammLink or null; drawing and menu code
		/// compare it by reference to pick highlight pens and menu items.
		/// </summary>
		private object _selectedObj = null;

		/// <summary>
		/// Static pens shared by every instance of the control.
		/// </summary>
		private static readonly Pen penLinkMulty;
		private static readonly Pen penLinkSelected;
		private static readonly Pen penLinkDestroy;

		///////////////////////////////////////////////////////////////////
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		///////////////////////////////////////////////////////////////////
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TriggerDiagrammControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DoubleBuffered = true;
			this.Name = "TriggerDiagrammControl";
			this.Size = new System.Drawing.Size(304, 136);
			this.ResumeLayout(false);

		}

		///////////////////////////////////////////////////////////////////
		static TriggerDiagrammControl()
		{
			// Green marks links carrying more than one statement, white marks the selected link,
			// and red dash-dot marks destroy statements (see DrawNodeLinks for their priority).
			penLinkMulty = new Pen(Color.Green, 2);
			penLinkSelected = new Pen(Color.White, 2);
			penLinkDestroy = new Pen(Color.Red, 2);
			penLinkDestroy.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
		}

		///////////////////////////////////////////////////////////////////
		public TriggerDiagrammControl()
		{
			InitializeComponent();
			InitControls();
		}

		private void InitControls()
		{
			MouseDown		+= new MouseEventHandler(OnMouseDown);
			MouseMove		+= new MouseEventHandler(OnMouseMove);
			Paint			+= new PaintEventHandler(OnPaint);
			MouseUp			+= new MouseEventHandler(OnMouseUp);
			DoubleClick		+= new EventHandler(OnDoubleClick);
			MouseEnter		+= new EventHandler(OnMouseEnter);
			KeyDown			+= new KeyEventHandler(OnKeyDown);

			// Handlers are registered per document type, so each handler must filter by sender and
			// args itself.
			DocumentManager2.Instance.RegisterView(typeof(TriggerDiagramm), new EventHandler(OnTriggerDiagrammUpdate));
			DocumentManager2.Instance.RegisterView(typeof(Trigger), new EventHandler(OnTriggerUpdate));
			DocumentManager2.Instance.RegisterView(typeof(MissionSDI), new EventHandler(OnMissionSDIEvent));
		}

		///////////////////////////////////////////////////////////////////
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			// Following the parent's size lets RecalcControlSize keep the control at least as
			// large as the visible area.
			if (this.Parent != null)
			{
				this.Parent.SizeChanged += new EventHandler(OnSizeChanged);
			}
		}

		///////////////////////////////////////////////////////////////////
		private void OnTriggerDiagrammUpdate(object sender, EventArgs args)
		{
			// Ignores notifications from any diagram other than the one currently shown.
			if (_triggerDiagramm == null || sender != _triggerDiagramm)
			{
				return;
			}

			// Compares by reference against the shared static event-args object, so only that
			// exact instance triggers a resize.
			if (TriggerDiagramm.eventUpdateTriggerDiagrammView == args)
			{
				RecalcControlSize();
			}
		}

		///////////////////////////////////////////////////////////////////
		private void OnTriggerUpdate(object sender, EventArgs args)
		{
			if (_triggerDiagramm == null)
			{
				return;
			}

			if (sender is Trigger && args is EventArg<Trigger.Message>)
			{
				Trigger trigger = (Trigger)sender;
				EventArg<Trigger.Message> eventArg = (EventArg<Trigger.Message>)args;
				// A trigger selected elsewhere becomes the selected node here, keeping the two
				// views in step.
				if (eventArg.Arg == Trigger.Message.Selected)
				{
					_selectedObj = _triggerDiagramm.GetNode(trigger);
				}
			}
		}

		///////////////////////////////////////////////////////////////////
		private void OnMissionSDIEvent(object sender, EventArgs args)
		{
			if (args == MissionSDI.EventCurMissionChanged)
			{
				// Falls back to null when there is no mission or trigger document, which hides the
				// control.
				this.SetTriggerDiagramm((MissionSDI.Mission != null && MissionSDI.Mission.TriggerDoc != null) ? MissionSDI.Mission.TriggerDoc.TriggerDiagramm : null);
			}
		}

		///////////////////////////////////////////////////////////////////
		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Escape abandons a pending link; the repaint removes its rubber-band line.
			if (e.KeyData == Keys.Escape)
			{
				CancelNewLinkMode();
				this.Invalidate();
			}
		}
		
		///////////////////////////////////////////////////////////////////
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			// Both buttons select, so a right click builds the context menu for the clicked
			// object; only the left button starts a drag.
			if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
			{
				if (this.CanFocus)
				{
					this.Focus();
				}
				ProcessMouseDown(e.X, e.Y, e.Button == MouseButtons.Left);
			}
		}
		
		///////////////////////////////////////////////////////////////////
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (_dndNode != null)
			{
				// Dropping the node recomputes the layout, which may shift every node so the
				// bounding box starts at the margin again.
				_dndNode = null;

				RecalcControlSize();
			}
		}
		
		///////////////////////////////////////////////////////////////////
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && _dndNode != null)
			{
				// Example: press at (100,50) on a node at (20,30), mouse now at (110,45): dx=10,
				// dy=-5, so the node moves to (30,25).
				int dx = e.X - _dragStartPoint.X;
				int dy = e.Y - _dragStartPoint.Y;

				if (dx != 0 || dy != 0)
				{
					_dndNode.SetPos(_dragObjStartPoint.X + dx, _dragObjStartPoint.Y + dy);
					// Marks the diagram as changed after each actual move.
					_triggerDiagramm.Modified = true;
					this.Invalidate();
				}
			}

			// The rubber-band line tracks the mouse only while no button is held, matching the
			// check in OnPaint.
			if (e.Button == MouseButtons.None && _newLinkFromNode != null && _newLinkStatementName != null)
			{
				_newLinkTargetX = e.X;
				_newLinkTargetY = e.Y;

				this.Invalidate();
			}
		}
		
		///////////////////////////////////////////////////////////////////
		private void OnDoubleClick(object sender, EventArgs e)
		{
			ProcessDoubleClick();
		}

		///////////////////////////////////////////////////////////////////
		private void OnMouseEnter(object sender, EventArgs e)
		{
			UpdateContextMenu();
		}

		///////////////////////////////////////////////////////////////////
		private void OnSizeChanged(object sender, EventArgs e)
		{
			RecalcControlSize();
		}

		///////////////////////////////////////////////////////////////////
		private void OnRemoveStatement(object sender, EventArgs e)
		{
			// The statement travels in the menu item's Tag, set in GetLinkContextMenu.
			MenuItemWithTag menuItem = sender as MenuItemWithTag;
			if (menuItem != null)
			{
				TriggerStatement statement = menuItem.Tag as TriggerStatement;
				if (statement != null)
				{
					statement.Delete();
				}
			}
		}

		///////////////////////////////////////////////////////////////////
		private void OnGotoStatement(object sender, EventArgs e)
		{
			MenuItemWithTag menuItem = sender as MenuItemWithTag;
			if (menuItem != null)
			{
				TriggerStatement statement = menuItem.Tag as TriggerStatement;
				// Opens the statement's owning trigger in the editor first, then selects the
				// statement within it.
				_triggerDiagramm.TriggerDoc.Edit(statement.Owner);
				statement.Select();
			}
		}
		
		///////////////////////////////////////////////////////////////////
		private void AddLinkStarted(object sender, EventArgs e)
		{
			// The clicked item's text (RunTrigger, CallTrigger, …) is used verbatim as the
			// statement keyword later written into the trigger text.
			MenuItem menuItem = sender as MenuItem;
			if (menuItem != null && _selectedObj is TriggerDiagrammNode)
			{
				AddLinkStarted((TriggerDiagrammNode)_selectedObj, menuItem.Text);
			}
		}

		///////////////////////////////////////////////////////////////////
		private bool IsAddLinkStarted()
		{
			return _newLinkFromNode != null && _newLinkStatementName != null;
		}

		///////////////////////////////////////////////////////////////////
		private void OnSaveTriggerDiagramm(object sender, EventArgs e)
		{
			// Save errors are shown to the user instead of propagating out of the menu handler.
			try
			{
				_triggerDiagramm.Save();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Error when saving triggger diagramm", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		///////////////////////////////////////////////////////////////////
		private void OnLoadTriggerDiagramm(object sender, EventArgs e)
		{
			// Reloads from the trigger document's file name, with no error handling here.
			_triggerDiagramm.Load(_triggerDiagramm.TriggerDoc.FileName);
		}

		///////////////////////////////////////////////////////////////////
		private void OnPaint(object sender, PaintEventArgs e)
		{
			if (_triggerDiagramm != null)
			{
				Graphics g = e.Graphics;
				// Nodes first, then arrows on top, then the pending-link line last.
				DrawNodes(this.Font, g);
				DrawNodeLinks(g);
				if (Control.MouseButtons == MouseButtons.None)
				{
					DrawNewLink(g);
				}
			}
		}

		///////////////////////////////////////////////////////////////////
		private void SetTriggerDiagramm(TriggerDiagramm triggerDiagramm)
		{
			// Re-setting the same diagram keeps the current selection and drag state.
			if (triggerDiagramm == _triggerDiagramm)
			{
				return;
			}

			_triggerDiagramm = triggerDiagramm;
			// Clears link mode, drag node and selection so none of them refers to a node of the
			// previous diagram.
			CancelNewLinkMode();

			_dndNode = null;
			_selectedObj = null;

			UpdateContextMenu();

			Form parentForm = this.ParentForm;
			if (parentForm != null)
			{
				// The cast requires the parent form to be a TriggerDiagrammDock; any other form
				// type throws InvalidCastException.
				TriggerDiagrammDock form = (TriggerDiagrammDock)parentForm;
				form.UpdateButtonsState();
			}

			if (triggerDiagramm == null)
			{
				this.Hide();
			}
			else
			{
				this.Show();
				RecalcControlSize();
			}
		}

		///////////////////////////////////////////////////////////////////
		private void ProcessMouseDown(int pressX, int pressY, bool mouseLeft)
		{
			if (_triggerDiagramm == null)
			{
				return;
			}

			// Node hit-testing uses the cursor relative to the parent Panel minus
			// AutoScrollPosition, which is zero or negative when scrolled, giving diagram
			// coordinates; link hit-testing below uses the press point in control coordinates.
			Point ptScrollPos = ((Panel)Parent).AutoScrollPosition;
			Point pntCursor = Parent.PointToClient(Control.MousePosition);
			TriggerDiagrammNode newSelectedNode = _triggerDiagramm.GetNodeByPoint(pntCursor.X - ptScrollPos.X,  pntCursor.Y - ptScrollPos.Y);
			if (newSelectedNode != null)
			{
				if (mouseLeft)
				{
					// Clicking the source node itself keeps the link pending; that node still
					// becomes the drag target below.
					if (IsAddLinkStarted() && newSelectedNode != _newLinkFromNode)
					{
						Trigger triggerFrom = _newLinkFromNode.Trigger;
						triggerFrom.Text += string.Format("\n//autogenerated: move next statement to the proper place!!!\n{0} ( \"{1}\" )\n", _newLinkStatementName, newSelectedNode.Trigger.Name);
						this.Invalidate();
						CancelNewLinkMode();
					}
					
					_dndNode = newSelectedNode;
					_dragStartPoint.X = pressX;
					_dragStartPoint.Y = pressY;
					// Records where the node started so OnMouseMove can add mouse deltas to it.
					_dragObjStartPoint = newSelectedNode.Rect.Location;
				}
				
				_selectedObj = newSelectedNode;

				// Passes the selection on to the trigger document.
				_triggerDiagramm.TriggerDoc.Select(newSelectedNode.Trigger);
			}
			else
			{
				// Clicking empty space that hits no link leaves the previous selection unchanged.
				TriggerDiagrammLink newSelectedLink = _triggerDiagramm.GetLinkByPoint(pressX, pressY);
				if (newSelectedLink != null)
				{
					_selectedObj = newSelectedLink;
				}
			}

			// Rebuilt before the right-click menu can show, so it reflects the object just
			// selected.
			UpdateContextMenu();

			this.Invalidate();
		}

		///////////////////////////////////////////////////////////////////
		private void ProcessDoubleClick()
		{
			if (_triggerDiagramm == null)
			{
				return;
			}

			// Double-click hit-tests in this control's own coordinates, without the scroll
			// adjustment used in ProcessMouseDown.
			Point pntCursor = this.PointToClient(Control.MousePosition);
			TriggerDiagrammNode newSelectedNode = _triggerDiagramm.GetNodeByPoint(pntCursor.X, pntCursor.Y);
			if (newSelectedNode != null)
			{
				_triggerDiagramm.TriggerDoc.Edit(newSelectedNode.Trigger);
			}
			else
			{
				TriggerDiagrammLink newSelectedLink = _triggerDiagramm.GetLinkByPoint(pntCursor.X, pntCursor.Y);
				if (newSelectedLink != null)
				{
					_selectedObj = newSelectedLink;
					// Opens the link's trigger and selects its statement, so the user lands on the
					// line that creates the arrow.
					_triggerDiagramm.TriggerDoc.Edit(newSelectedLink.Trigger);
					newSelectedLink.Statement.Select();
				}
			}
		}

		///////////////////////////////////////////////////////////////////
		public TriggerDiagramm TriggerDiagramm
		{
			get { return _triggerDiagramm; }
		}
		
		///////////////////////////////////////////////////////////////////
		public void SetViewRunTrigger(bool bCheck)
		{
			// The view filter setters only store the flag on the diagram; they do nothing without
			// a diagram and do not repaint.
			if (_triggerDiagramm != null)
				_triggerDiagramm.ViewRunTrigger = bCheck;
		}

		///////////////////////////////////////////////////////////////////
		public void SetViewCallTrigger(bool bCheck)
		{
			if (_triggerDiagramm != null)
				_triggerDiagramm.ViewCallTrigger = bCheck;
		}

		///////////////////////////////////////////////////////////////////
		public void SetViewDestroyTrigger(bool bCheck)
		{
			if (_triggerDiagramm != null)
				_triggerDiagramm.ViewDestroyTrigger = bCheck;
		}

		///////////////////////////////////////////////////////////////////
		public void SetViewRunTriggerInstance(bool bCheck)
		{
			if (_triggerDiagramm != null)
				_triggerDiagramm.ViewRunTriggerInstance = bCheck;
		}

		///////////////////////////////////////////////////////////////////
		public void SetViewCallTriggerInstance(bool bCheck)
		{
			if (_triggerDiagramm != null)
				_triggerDiagramm.ViewCallTriggerInstance = bCheck;
		}

		///////////////////////////////////////////////////////////////////
		public void SetViewDestroyTriggerInstance(bool bCheck)
		{
			if (_triggerDiagramm != null)
				_triggerDiagramm.ViewDestroyTriggerInstance = bCheck;
		}

		///////////////////////////////////////////////////////////////////
		private void RecalcControlSize()
		{
			if (_triggerDiagramm == null)
			{
				return;
			}

			Rect boundRect = new Rect();
			foreach (TriggerDiagrammNode node in _triggerDiagramm.Nodes)
			{
				// The first node seeds the box's origin; Merge then widens the box to cover every
				// node.
				if (boundRect.IsEmpty)
				{
					boundRect.X = node.Rect.X;
					boundRect.Y = node.Rect.Y;
				}

				boundRect.Merge(node.Rect);
			}

			foreach (TriggerDiagrammNode node in _triggerDiagramm.Nodes)
			{
				// Shifts every node so the box's top-left lands at (4,4). Example: nodes spanning
				// x 100 to 380 move to start at x 4, and the width becomes 280+10 = 290.
				node.Rect = new RectangleF(node.Rect.X - boundRect.X + 4, node.Rect.Y - boundRect.Y + 4, node.Rect.Width, node.Rect.Height);
			}

			int width = (int)boundRect.Width + 10;
			int height = (int)boundRect.Height + 10;

			if (Parent != null)
			{
				// Never smaller than the parent, so the whole visible area belongs to the control
				// and receives clicks.
				width = Math.Max(width, Parent.Size.Width);
				height = Math.Max(height, Parent.Size.Height);
			}

			// Assigns Size only when it differs, avoiding a needless resize.
			if (Size.Width != width || Size.Height != height)
			{
				Size = new Size(width, height);
			}

			Invalidate();
		}

		///////////////////////////////////////////////////////////////////
		private void AddLinkStarted(TriggerDiagrammNode node, string name)
		{
			 _newLinkFromNode = node;
			 _newLinkStatementName = name;
		}

		///////////////////////////////////////////////////////////////////
		private void CancelNewLinkMode()
		{
			_newLinkStatementName = null;
			_newLinkFromNode = null;
		}

		///////////////////////////////////////////////////////////////////
		private void DrawNewLink(Graphics g)
		{
			if (_newLinkFromNode != null && _newLinkStatementName != null)
			{
				// Draws from the centre of the source node to the last tracked mouse position.
				g.DrawLine(Pens.Blue, 
					_newLinkFromNode.Rect.X + _newLinkFromNode.Rect.Width / 2,
					_newLinkFromNode.Rect.Y + _newLinkFromNode.Rect.Height / 2,
					_newLinkTargetX,
					_newLinkTargetY);
			}
		}
		
		///////////////////////////////////////////////////////////////////
		private void DrawNodeLinks(Graphics g)
		{
			foreach (TriggerDiagrammLink link in _triggerDiagramm.Links)
			{
				// Statements whose source or target trigger has no node are skipped, as are those
				// hidden by the view filter.
				TriggerDiagrammNode nodeFrom = _triggerDiagramm.GetNode(link.Trigger);
				foreach (TriggerStatement statement in link.Statements)
				{
					TriggerDiagrammNode nodeTo = _triggerDiagramm.GetNode(statement.ParamTrigger);
					if (nodeFrom != null && nodeTo != null)
					{
						bool visible = _triggerDiagramm.StatementMatchesFilter(statement);
						if (visible)
						{
							Pen pen;
							// Pen priority: selected link, then destroy statement, then a link
							// with several statements, else black.
							if (link == _selectedObj)
							{
								pen = penLinkSelected;
							}
							else if (statement.IsDestroyTrigger())
							{
								pen = penLinkDestroy;
							}
							else if (link.Statements.Count > 1)
							{
								pen = penLinkMulty;
							}
							else
							{
								pen = Pens.Black;
							}
         
							Segment segment = _triggerDiagramm.GetLinkSegment(statement);
							if (segment != null)
							{
								Point2D p1 = segment.Point1;
								Point2D p2 = segment.Point2;
								
								g.DrawLine(pen, p1.X, p1.Y, p2.X, p2.Y);
         
								// Arrowhead: a point 8 units from p2 along the normalized vector
								// is rotated by ±π/12 (15°) around p2, giving the two barb ends.
								Vector2D vec = new Vector2D(p2, p1);
								vec = vec.Normalize();
								vec = vec.Mul(8);
								Point2D pt = p2.Sum(vec);
         
								Point2D ptDown1 = Algorithm.RotatePoint(pt.X, pt.Y, p2.X, p2.Y, - (Math.PI / 12));
								Point2D ptDown2 = Algorithm.RotatePoint(pt.X, pt.Y, p2.X, p2.Y, + (Math.PI / 12));
							
								g.DrawLine(pen, p2.X, p2.Y, ptDown1.X, ptDown1.Y);
								g.DrawLine(pen, p2.X, p2.Y, ptDown2.X, ptDown2.Y);
							}
						}
					}
				}	
			}
		}

		///////////////////////////////////////////////////////////////////
		private void DrawNodes(Font font, Graphics g)
		{
			foreach (TriggerDiagrammNode node in _triggerDiagramm.Nodes)
			{
				RectangleF rect = node.Rect;

				g.FillRectangle(Brushes.LightGray, rect);
				if (node.Trigger.HasAutogeneratedComment)
				{
					g.FillRectangle(Brushes.Red, rect);
				}

				Pen pen = Pens.Red;
				// The selected node is outlined in white, all others in red.
				if (node == _selectedObj)
				{
					pen = Pens.White;
				}

				g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
				g.DrawString(node.Trigger.Name, font, Brushes.Blue, rect);
			}
		}
		
		///////////////////////////////////////////////////////////////////
		private void UpdateContextMenu()
		{
			if (_triggerDiagramm == null)
			{
				// Without a diagram an empty menu replaces any stale items.
				this.ContextMenu = new ContextMenu();
				return;
			}
			
			ContextMenu cm = new ContextMenu();

			MenuItem mi;
			mi = new MenuItem("Save");
			mi.Click += new EventHandler(OnSaveTriggerDiagramm);
			cm.MenuItems.Add(mi);

			mi = new MenuItem("Reload");
			mi.Click += new EventHandler(OnLoadTriggerDiagramm);
			cm.MenuItems.Add(mi);

			// The menu is built as Save and Reload, then the document's menu, then items for the
			// current selection.
			cm.MergeMenu(_triggerDiagramm.TriggerDoc.GetContextMenu());

			if (_selectedObj is TriggerDiagrammNode)
			{
				Menu menu = GetNodeContextMenu((TriggerDiagrammNode)_selectedObj);
				if (menu != null)
				{
					cm.MergeMenu(menu);
				}
			}
			else if (_selectedObj is TriggerDiagrammLink)
			{
				Menu menu = GetLinkContextMenu((TriggerDiagrammLink)_selectedObj);
				if (menu != null)
				{
					cm.MergeMenu(menu);
				}
			}

			this.ContextMenu = cm;
		}
		
		///////////////////////////////////////////////////////////////////
		private ContextMenu GetNodeContextMenu(TriggerDiagrammNode node)
		{
			// Starts from the trigger's own menu and appends an Add Link submenu with six
			// statement kinds, all routed to AddLinkStarted.
			ContextMenu cm = node.Trigger.GetContextMenu();

			MenuItem mi = new MenuItem("Add Link");
			MenuItem miStatement;
			miStatement = new MenuItem("RunTrigger");
			miStatement.Click += new EventHandler(AddLinkStarted);
			mi.MenuItems.Add(miStatement);

			miStatement = new MenuItem("CallTrigger");
			miStatement.Click += new EventHandler(AddLinkStarted);
			mi.MenuItems.Add(miStatement);

			miStatement = new MenuItem("DestroyTrigger");
			miStatement.Click += new EventHandler(AddLinkStarted);
			mi.MenuItems.Add(miStatement);

			miStatement = new MenuItem("RunTriggerInstance");
			miStatement.Click += new EventHandler(AddLinkStarted);
			mi.MenuItems.Add(miStatement);

			miStatement = new MenuItem("CallTriggerInstance");
			miStatement.Click += new EventHandler(AddLinkStarted);
			mi.MenuItems.Add(miStatement);

			miStatement = new MenuItem("DestroyTriggerInstance");
			miStatement.Click += new EventHandler(AddLinkStarted);
			mi.MenuItems.Add(miStatement);

			cm.MenuItems.Add(mi);

			return cm;
		}

		///////////////////////////////////////////////////////////////////
		private ContextMenu GetLinkContextMenu(TriggerDiagrammLink link)
		{
			ContextMenu cm = new ContextMenu();
			MenuItem mi;

			// Two passes put all RemoveLink items before all GotoLink items; only statements
			// passing the current view filter are listed.
			foreach (TriggerStatement statement in link.Statements)
			{
				if (_triggerDiagramm.StatementMatchesFilter(statement))
				{
					mi = new MenuItemWithTag("RemoveLink " + statement.FullText, statement);
					mi.Click += new System.EventHandler(OnRemoveStatement);
					cm.MenuItems.Add(mi);
				}
			}

			foreach (TriggerStatement statement in link.Statements)
			{
				if (_triggerDiagramm.StatementMatchesFilter(statement))
				{
					mi = new MenuItemWithTag("GotoLink " + statement.FullText, statement);
					mi.Click += new System.EventHandler(OnGotoStatement);
					cm.MenuItems.Add(mi);
				}
			}

			return cm;
		}
	}
}
