/*
 * Hosts the mission editor: it builds the toolbar, the map render control, tab pages holding the
 * tree and list docks, the property grid and the main menu, then keeps them in step with the
 * current mission. Mission commands from the menu and toolbar go through MissionSDI, and its
 * current-mission event leads to OnCurMissionChanged, which rebuilds every view. DocumentManager
 * calls UpdateView when a mission, its sounds, effects or triggers change, and Selection events
 * mirror the shared selection into the mission tree and the property grid. Dispose removes the
 * DocumentManager registrations and the Selection and mission name handlers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Editor;
using Editor.Features;
using Editor.GameObjects;
using Editor.Utils;
using Editor.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

using MissionEditor.EditorLogic;
using MissionEditor.Forms.Objects;
using MissionEditor.Forms.Objects.Effects;
using MissionEditor.Forms.Objects.Sounds;
using MissionEditor.Forms.Render;
using MissionEditor.Forms.TriggerEditor;
using MissionEditor.Objects;
using MissionEditor.Objects.Effects;
using MissionEditor.Objects.Sounds;
using MissionEditor.Render;
using MissionEditor.TriggerEditor;

namespace MissionEditor.Forms
{
	/// <summary>
	/// Main view of the mission editor: the map in the middle, the docks around it, the property
	/// grid, the toolbar and the plug-in menu. It shows the current mission of MissionSDI.
	/// </summary>
	public class MissionEditorControl : UserControl, IView
	{
		#region Member Variables

		MainMenu _menu;
		/// <summary>
		/// Save and Close are kept as fields so that OnCurMissionChanged can enable them only while
		/// a mission is open.
		/// </summary>
		MenuItem _menuSave;
		MenuItem _menuClose;

		ToolBar _toolBar;
		ImageList _toolBarImages;
		ToolBarButton _btnNew;
		ToolBarButton _btnOpen;
		ToolBarButton _btnSave;
		ToolBarButton _btnUnitMode;
		ToolBarButton _btnRectMode;
		ToolBarButton _btnEffects;
		ToolBarButton _btnSounds;
		/// <summary>
		/// Groups the unit and rect mode toggles; their pushed state is set from Selection.EditMode
		/// in OnEditModeChanged.
		/// </summary>
		ToolBarButtonSwitch _editModeSwitch;

		MissionRenderControl _renderControl;
		TabControl _leftTabs;
		TabControl _bottomTabs;
		PropertyGridEx _propertyGrid;

		MissionTreeViewDock _missionTree;
		RectsTreeViewDock _rectsTree;
		TriggerTreeViewDock _triggerTree;
		EffectsTreeViewDock _effectsTree;
		SoundsTreeViewDock _soundsTree;
		UnitListViewDock _unitList;
		TriggerEditorDock _triggerEditor;
		TriggerDiagrammDock _triggerDiagramm;

		/// <summary>
		/// The mission shown, kept to tell a new mission from a refresh of the same one.
		/// </summary>
		Mission _mission;

		#endregion

		/// <summary>
		/// The order matters: OnCurMissionChanged and OnEditModeChanged use the trees, the mode
		/// buttons, _btnSave and _menuSave, so InitControls and InitMenu must create them first.
		/// </summary>
		public MissionEditorControl()
		{
			InitControls();
			InitMenu();

			DocumentManager2.Instance.RegisterView(typeof(MissionSDI), OnMissionSDIEvent);
			DocumentManager.Instance.RegisterView(typeof(Mission), this);
			DocumentManager.Instance.RegisterView(typeof(MissionSounds), this);
			DocumentManager.Instance.RegisterView(typeof(MissionEffects), this);
			DocumentManager.Instance.RegisterView(typeof(TriggerDoc), this);
			Selection.Instance.SelectionChanged += OnSelectionChanged;
			Selection.Instance.EditModeChanged += OnEditModeChanged;

			// Syncs the views with whatever mission MissionSDI already holds, since no change
			// event has fired for it yet.
			OnCurMissionChanged();
		}

		#region public

		public Menu GetMenu()
		{
			return _menu;
		}

		/// <summary>
		/// Opens the mission named by "-campaign C -mission M" (the campaign may be left out).
		/// Returns false when the arguments name no mission or it could not be opened.
		/// </summary>
		public bool OpenFromCommandLine(string[] args)
		{
			// For example, "-campaign C1 -mission M2" opens MissionsFullPath/C1/M2/Mission.xml;
			// without "-campaign" it opens MissionsFullPath/M2/Mission.xml.
			CommandLineParsingEngine cmd = new CommandLineParsingEngine(args);
			if (!cmd.Exists("mission"))
				return false;

			string folder = ACDataRequests.MissionsFullPath;
			if (cmd.Exists("campaign"))
				folder = Path.Combine(folder, cmd["campaign"]);
			MissionSDI.OpenMission(Path.Combine(Path.Combine(folder, cmd["mission"]), "Mission.xml"));
			// Success is judged only by whether MissionSDI holds a mission once the open call
			// returns.
			return MissionSDI.Mission != null;
		}

		/// <summary>
		/// Makes the army of the tree node (or of its nearest army parent) the selected army of
		/// the current mission, so that a paste onto that node goes into it.
		/// </summary>
		public static void upateMPSelectedArmy(TreeNode node)
		{
			// Walks up from the node through its parents, and the first army found wins. If no
			// ancestor carries a MissionArmy, or no mission is open, nothing changes.
			for (; node != null; node = node.Parent)
			{
				MissionArmy army = node.Tag as MissionArmy;
				if (army != null && MissionSDI.Mission != null)
				{
					MissionSDI.Mission.SelectedArmyID = army.Index;
					return;
				}
			}
		}

		#endregion

		#region Init Stuff

		void InitControls()
		{
			SuspendLayout();

			_toolBar = new ToolBar();
			_toolBarImages = new ImageList();
			_toolBar.ImageList = _toolBarImages;
			_toolBar.ButtonSize = new Size(23, 22);
			_toolBar.ButtonClick += OnToolBarButtonClick;

			// Buttons appear in the order they are added, and each one takes the next image index,
			// so these calls fix the toolbar layout.
			_btnNew = AddButton(Properties.Resources._new, "New mission", ToolBarButtonStyle.PushButton);
			_btnOpen = AddButton(Properties.Resources.open, "Open mission", ToolBarButtonStyle.PushButton);
			_btnSave = AddButton(Properties.Resources.save, "Save mission", ToolBarButtonStyle.PushButton);
			AddSeparator();
			_btnUnitMode = AddButton(Properties.Resources.unit_mode, "Edit units", ToolBarButtonStyle.ToggleButton);
			_btnRectMode = AddButton(Properties.Resources.rect_mode, "Edit rects", ToolBarButtonStyle.ToggleButton);
			_editModeSwitch = new ToolBarButtonSwitch(_toolBar);
			_editModeSwitch.Add(_btnUnitMode);
			_editModeSwitch.Add(_btnRectMode);
			AddSeparator();

			_renderControl = new MissionRenderControl();
			_renderControl.Dock = DockStyle.Fill;

			// One toggle per render flag; the button's Tag sets the flag.
			MissionRenderFlags flags = _renderControl.RenderFlags;
			AddFlagButton(Properties.Resources.units, "Units", flags.Units, delegate(bool on) { flags.Units = on; });
			AddFlagButton(Properties.Resources.group_rects, "Group rects", flags.GroupRects, delegate(bool on) { flags.GroupRects = on; });
			AddFlagButton(Properties.Resources.formation, "Formation", flags.Formation, delegate(bool on) { flags.Formation = on; });
			AddFlagButton(Properties.Resources.selector, "Selectors", flags.Selectors, delegate(bool on) { flags.Selectors = on; });
			AddFlagButton(Properties.Resources.rects, "Rects", flags.Rects, delegate(bool on) { flags.Rects = on; });
			AddFlagButton(Properties.Resources.roads, "Roads", flags.Roads, delegate(bool on) { flags.Roads = on; });
			AddFlagButton(Properties.Resources.terrain, "Terrain", flags.Terrain, delegate(bool on) { flags.Terrain = on; });
			AddFlagButton(Properties.Resources.terrain_altitude, "Height map", flags.HeightMap, delegate(bool on) { flags.HeightMap = on; });
			AddFlagButton(Properties.Resources.terrain_isoline, "Isolines", flags.Isolines, delegate(bool on) { flags.Isolines = on; });
			AddFlagButton(Properties.Resources.statics, "Statics", flags.Statics, delegate(bool on) { flags.Statics = on; });
			AddFlagButton(Properties.Resources.flora, "Trees", flags.Trees, delegate(bool on) { flags.Trees = on; });
			AddSeparator();
			_btnEffects = AddButton(Properties.Resources.effectsdock, "Effects", ToolBarButtonStyle.PushButton);
			_btnSounds = AddButton(Properties.Resources.soundsdock, "Sounds", ToolBarButtonStyle.PushButton);
			// Sets the initial pushed state of the mode buttons, because EditModeChanged only
			// fires on a later change.
			OnEditModeChanged(this, EventArgs.Empty);

			_missionTree = new MissionTreeViewDock();
			_rectsTree = new RectsTreeViewDock();
			_triggerTree = new TriggerTreeViewDock();
			_effectsTree = new EffectsTreeViewDock();
			_soundsTree = new SoundsTreeViewDock();
			_unitList = new UnitListViewDock();
			_triggerEditor = new TriggerEditorDock();
			_triggerDiagramm = new TriggerDiagrammDock();

			// The tree objects' own menus (Add Army, Add New Group, Paste, Delete, ...).
			new Feature_TreeView_ContextMenu(_missionTree.TreeView).Activate();

			_propertyGrid = new PropertyGridEx();
			_propertyGrid.Dock = DockStyle.Fill;
			new Feature_PropertyGrid_ContextMenu(_propertyGrid).Activate();
			// Only these five tree docks feed the property grid this way; the unit list and the
			// trigger docks are not bound here.
			foreach (TreeViewDock dock in new TreeViewDock[] { _missionTree, _rectsTree, _triggerTree, _effectsTree, _soundsTree })
				new Feature_TreeViewMultySelection_ToPropertyGridBinder(dock.TreeViewSelection, _propertyGrid).Activate();

			_leftTabs = NewTabs(DockStyle.Left, 345, _missionTree, _rectsTree, _triggerTree);

			// Inside the right panel the same docking rule holds. The unit tabs, added last, take
			// the top, the splitter sits below them, and the property grid fills the rest.
			Panel right = new Panel();
			right.Dock = DockStyle.Right;
			right.Width = 300;
			TabControl unitTabs = NewTabs(DockStyle.Top, 360, _unitList, _effectsTree, _soundsTree);
			right.Controls.Add(_propertyGrid);
			right.Controls.Add(NewSplitter(DockStyle.Top));
			right.Controls.Add(unitTabs);

			_bottomTabs = NewTabs(DockStyle.Bottom, 220, _triggerEditor, _triggerDiagramm);
			// The trigger editor shows itself when a trigger is opened for editing.
			_triggerEditor.VisibleChanged += OnTriggerEditorVisibleChanged;

			Panel center = new Panel();
			center.Dock = DockStyle.Fill;
			center.Controls.Add(_renderControl);

			// Fill first, then the edges from the inside out: the last added docks outermost.
			Controls.Add(center);
			Controls.Add(NewSplitter(DockStyle.Bottom));
			Controls.Add(_bottomTabs);
			Controls.Add(NewSplitter(DockStyle.Right));
			Controls.Add(right);
			Controls.Add(NewSplitter(DockStyle.Left));
			Controls.Add(_leftTabs);
			// Added last so it docks outermost, along the top edge above the side and bottom tabs.
			Controls.Add(_toolBar);

			Size = new Size(1024, 700);
			// Passing false resumes layout without forcing an immediate layout pass; the control
			// lays out when it is shown.
			ResumeLayout(false);
		}

		void InitMenu()
		{
			_menu = new MainMenu();
			MenuItem mission = _menu.MenuItems.Add("Mission");
			mission.MenuItems.Add(new MenuItem("New", OnNew, Shortcut.CtrlN));
			mission.MenuItems.Add(new MenuItem("Open...", OnOpen, Shortcut.CtrlO));
			_menuSave = new MenuItem("Save", OnSave, Shortcut.CtrlS);
			mission.MenuItems.Add(_menuSave);
			_menuClose = new MenuItem("Close", OnClose);
			mission.MenuItems.Add(_menuClose);
			mission.MenuItems.Add("-");
			mission.MenuItems.Add(new MenuItem("Save as army template...", OnSaveArmyTemplate));
			mission.MenuItems.Add(new MenuItem("Save as mission template...", OnSaveMissionTemplate));
			mission.MenuItems.Add("-");
			mission.MenuItems.Add(new MenuItem("Insert unit into selected group", OnInsertUnit));
			mission.MenuItems.Add(new MenuItem("Insert unit into army composition", OnInsertUnitToArmyComposition));
		}

		ToolBarButton AddButton(Image image, string toolTip, ToolBarButtonStyle style)
		{
			ToolBarButton button = new ToolBarButton();
			_toolBarImages.Images.Add(image);
			// The image was added just before, so its index is the last one; this keeps each
			// button paired with its own image.
			button.ImageIndex = _toolBarImages.Images.Count - 1;
			button.ToolTipText = toolTip;
			button.Style = style;
			_toolBar.Buttons.Add(button);
			return button;
		}

		void AddSeparator()
		{
			ToolBarButton separator = new ToolBarButton();
			separator.Style = ToolBarButtonStyle.Separator;
			_toolBar.Buttons.Add(separator);
		}

		void AddFlagButton(Image image, string toolTip, bool pushed, Action<bool> setFlag)
		{
			ToolBarButton button = AddButton(image, toolTip, ToolBarButtonStyle.ToggleButton);
			button.Pushed = pushed;
			button.Tag = setFlag;
		}

		/// <summary>
		/// Tab pages holding the docks as child forms (a DockContent works without a DockPanel
		/// when it is not top level).
		/// </summary>
		static TabControl NewTabs(DockStyle dock, int size, params DockContent[] docks)
		{
			TabControl tabs = new TabControl();
			tabs.Dock = dock;
			// For side docks the size is a width, and for top or bottom docks it is a height.
			if (dock == DockStyle.Left || dock == DockStyle.Right)
				tabs.Width = size;
			else
				tabs.Height = size;

			foreach (DockContent content in docks)
			{
				TabPage page = new TabPage(content.Text);
				page.ToolTipText = content.ToolTipText;
				// The trigger editor names its trigger in its title.
				content.TextChanged += delegate { page.Text = content.Text; };
				// A Form has to stop being top level before it can be added to another control's
				// Controls. Its border is removed so it fills the page like a plain panel.
				content.TopLevel = false;
				content.FormBorderStyle = FormBorderStyle.None;
				content.Dock = DockStyle.Fill;
				page.Controls.Add(content);
				tabs.TabPages.Add(page);
				// Without Show, the child form would stay hidden inside its page.
				content.Show();
			}
			return tabs;
		}

		static Splitter NewSplitter(DockStyle dock)
		{
			Splitter splitter = new Splitter();
			splitter.Dock = dock;
			return splitter;
		}

		#endregion

		#region Mission commands

		void OnNew(object sender, EventArgs e)
		{
			// Nothing is created when the user cancels or saving the old mission fails.
			if (ConfirmClose())
				MissionSDI.CreateMission();
		}

		void OnOpen(object sender, EventArgs e)
		{
			if (!ConfirmClose())
				return;

			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = "Open mission";
				dialog.Filter = "Mission (Mission.xml)|*.xml";
				// The start folder is set only when the missions folder exists; otherwise the
				// dialog picks its own default.
				if (Directory.Exists(ACDataRequests.MissionsFullPath))
					dialog.InitialDirectory = Path.GetFullPath(ACDataRequests.MissionsFullPath);
				if (dialog.ShowDialog(this) == DialogResult.OK)
					MissionSDI.OpenMission(dialog.FileName);
			}
		}

		void OnSave(object sender, EventArgs e)
		{
			SaveMission();
		}

		void OnClose(object sender, EventArgs e)
		{
			if (ConfirmClose())
				MissionSDI.CloseMission();
		}

		/// <summary>
		/// Saves the current mission; the reason of a failure is shown, not thrown. Returns true
		/// when the mission was saved.
		/// </summary>
		bool SaveMission()
		{
			Mission mission = MissionSDI.Mission;
			if (mission == null)
				return false;

			// Save reports success with null and a failure with a message, which is shown instead
			// of being thrown.
			string msg = mission.Save();
			if (msg != null)
			{
				MessageBox.Show(msg, "Error when saving mission", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Asks to save a modified mission before it is replaced. False means the user cancelled.
		/// </summary>
		bool ConfirmClose()
		{
			Mission mission = MissionSDI.Mission;
			// A change to the trigger document alone also counts as modified.
			bool modified = mission != null &&
				(mission.Modified || (mission.TriggerDoc != null && mission.TriggerDoc.Modified));
			if (!modified)
				return true;

			// Yes saves, and a failed save cancels the close. No goes on and discards the changes.
			// Cancel, or closing the box, keeps the current mission.
			switch (MessageBox.Show("Save changes of mission " + mission.Name + "?", "MissionEditor",
				MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
			{
				case DialogResult.Yes:
					return SaveMission();
				case DialogResult.No:
					return true;
				default:
					return false;
			}
		}

		void OnSaveArmyTemplate(object sender, EventArgs e)
		{
			SaveTemplate(Mission.MissionTemplateType.ARMY_TEMPLATE);
		}

		void OnSaveMissionTemplate(object sender, EventArgs e)
		{
			SaveTemplate(Mission.MissionTemplateType.MISSION_TEMPLATE);
		}

		/// <summary>
		/// Saves the current mission as a template of the given type into a file the user picks.
		/// </summary>
		void SaveTemplate(Mission.MissionTemplateType templateType)
		{
			if (MissionSDI.Mission == null)
				return;

			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Title = "Save template";
				dialog.Filter = "Template (*.xml)|*.xml";
				if (dialog.ShowDialog(this) == DialogResult.OK)
					MissionSDI.Mission.SaveTemplate(dialog.FileName, templateType);
			}
		}

		void OnInsertUnit(object sender, EventArgs e)
		{
			InsertUnit(false);
		}

		void OnInsertUnitToArmyComposition(object sender, EventArgs e)
		{
			InsertUnit(true);
		}

		/// <summary>
		/// Inserts the unit picked in the unit list; an error code is shown to the user.
		/// </summary>
		void InsertUnit(bool toArmyComposition)
		{
			// On failure the result value's name is shown in the warning.
			Selection.UNIT_TO_INSERT_RESULT result = Selection.Instance.InsertUnitToInsert(toArmyComposition, MissionSDI.Mission);
			if (result != Selection.UNIT_TO_INSERT_RESULT.OK)
				MessageBox.Show("Unit was not inserted: " + result, "MissionEditor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		#endregion

		#region Event processing routines

		void OnToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Dispatch is by button identity. Any button that is not one of the named ones is
			// handled only if its Tag holds a flag setter, as set up in AddFlagButton. Separators
			// carry no Tag, so they do nothing.
			if (e.Button == _btnNew)
				OnNew(sender, e);
			else if (e.Button == _btnOpen)
				OnOpen(sender, e);
			else if (e.Button == _btnSave)
				OnSave(sender, e);
			else if (e.Button == _btnUnitMode)
				Selection.Instance.EditMode = EditMode.Units;
			else if (e.Button == _btnRectMode)
				Selection.Instance.EditMode = EditMode.Rects;
			else if (e.Button == _btnEffects)
				ShowDock(_effectsTree);
			else if (e.Button == _btnSounds)
				ShowDock(_soundsTree);
			else if (e.Button.Tag is Action<bool>)
				((Action<bool>)e.Button.Tag)(e.Button.Pushed);
		}

		static void ShowDock(DockContent dock)
		{
			// Brings the dock's tab page to the front; a dock that is not inside a tab page is
			// left alone.
			TabPage page = dock.Parent as TabPage;
			if (page != null && page.Parent is TabControl)
				((TabControl)page.Parent).SelectedTab = page;
		}

		void OnTriggerEditorVisibleChanged(object sender, EventArgs e)
		{
			// Only showing the editor switches tabs; hiding it leaves the bottom tabs as they are.
			if (_triggerEditor.Visible)
				ShowDock(_triggerEditor);
		}

		void OnEditModeChanged(object sender, EventArgs e)
		{
			// Each button is pushed only for its own mode, so any other mode leaves both unpushed.
			_btnUnitMode.Pushed = Selection.Instance.EditMode == EditMode.Units;
			_btnRectMode.Pushed = Selection.Instance.EditMode == EditMode.Rects;
		}

		void OnMissionSDIEvent(object sender, EventArgs args)
		{
			// Other MissionSDI events are ignored here.
			if (args == MissionSDI.EventCurMissionChanged)
				OnCurMissionChanged();
		}

		/// <summary>
		/// Rebuilds every view for the current mission. The selection of another mission is
		/// dropped.
		/// </summary>
		void OnCurMissionChanged()
		{
			Mission mission = MissionSDI.Mission;
			// Only a different mission object clears the selection and moves the name handler, so
			// a refresh of the same mission keeps the selection. Unhooking the old mission stops
			// its name changes from reaching the render control.
			if (mission != _mission)
			{
				Selection.Instance.ClearAll();
				if (_mission != null)
					_mission.MissionNameChanged -= OnMissionNameChanged;
				_mission = mission;
				if (_mission != null)
					_mission.MissionNameChanged += OnMissionNameChanged;
			}

			_missionTree.UpdateTree(true);
			_rectsTree.UpdateTree();
			_triggerTree.UpdateTree();
			_effectsTree.UpdateTree();
			_soundsTree.UpdateTree();
			// With no mission this is null, which empties the grid.
			_propertyGrid.SelectedObject = mission;
			_renderControl.OnMapChanged(mission);

			// Save and Close are enabled only while a mission is open; New and Open stay
			// available.
			_menuSave.Enabled = _menuClose.Enabled = _btnSave.Enabled = mission != null;
		}

		void OnMissionNameChanged(object sender, EventArgs e)
		{
			_renderControl.OnMissionNameChanged(_mission);
		}

		/// <summary>
		/// The map and the docks share Selection: the grid shows it, and the trees select its
		/// objects. A change of the mission structure rebuilds the mission tree first.
		/// </summary>
		void OnSelectionChanged(eUpdateViewAction action)
		{
			// A Replace action is taken to come from the mission tree itself, so the tree
			// selection is not rebuilt for it.
			bool fromMissionTree = action == eUpdateViewAction.Replace;
			bool selectionOnly = fromMissionTree
				|| action == eUpdateViewAction.SelectionChanged
				|| action == eUpdateViewAction.ViewportSelection
				|| action == eUpdateViewAction.FocusOnObject
				|| action == eUpdateViewAction.All;
			// Any action that is not about the selection alone may have changed the mission
			// structure. The tree is rebuilt first, so that the lookup below can find nodes for
			// new objects.
			if (!selectionOnly)
				_missionTree.UpdateTree(false);

			if (!fromMissionTree)
			{
				Feature_TreeView_MultySelection treeSelection = _missionTree.TreeViewSelection;
				// The tree selection is rebuilt from Selection: each selected object that has a
				// node is selected and scrolled into view, and objects without a node are skipped.
				treeSelection.ClearSelection(false);
				foreach (object o in Selection.Instance)
				{
					TreeNode node = TreeViewHelper.FindNode(_missionTree.TreeView, o, true);
					if (node != null)
					{
						treeSelection.SelectNode(node, false);
						node.EnsureVisible();
					}
				}
			}

			_effectsTree.updateTreeViewSelection();
			_soundsTree.updateTreeViewSelection();
			// An empty selection leaves the grid showing what it had, such as the mission set by
			// OnCurMissionChanged.
			if (!Selection.Instance.IsEmpty())
				_propertyGrid.SelectedObjects = Selection.Instance.Tags;
		}

		#endregion

		#region IView Members

		/// <summary>
		/// Called by DocumentManager when the mission, its sounds, effects or triggers change.
		/// </summary>
		public void UpdateView(IDocument doc, UpdateViewArgs args)
		{
			// A mission rebuilds its mission, rect and trigger trees; sounds and trigger documents
			// rebuild their own tree. Any other document, which here means MissionEffects,
			// rebuilds the effects tree.
			if (args.HasAction(eUpdateViewAction.BuildTree))
			{
				if (doc is Mission)
				{
					_missionTree.UpdateTree(false);
					_rectsTree.UpdateTree();
					_triggerTree.UpdateTree();
				}
				else if (doc is MissionSounds)
					_soundsTree.UpdateTree();
				else if (doc is TriggerDoc)
					_triggerTree.UpdateTree();
				else
					_effectsTree.UpdateTree();
			}
			// Refresh redraws the values of the objects already shown, without changing which
			// objects are selected in the grid.
			if (args.HasAction(eUpdateViewAction.UpdatePropertyGrid))
				_propertyGrid.Refresh();
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// These registrations match the ones made in the constructor, which keeps
				// DocumentManager and Selection from calling a disposed control.
				DocumentManager.Instance.DeregisterView(typeof(Mission), this);
				DocumentManager.Instance.DeregisterView(typeof(MissionSounds), this);
				DocumentManager.Instance.DeregisterView(typeof(MissionEffects), this);
				DocumentManager.Instance.DeregisterView(typeof(TriggerDoc), this);
				Selection.Instance.SelectionChanged -= OnSelectionChanged;
				Selection.Instance.EditModeChanged -= OnEditModeChanged;
				if (_mission != null)
					_mission.MissionNameChanged -= OnMissionNameChanged;
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
