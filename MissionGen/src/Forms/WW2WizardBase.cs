/*
 * Acts as the window shell of a step-by-step mission wizard. It lays out a map area, map
 * navigation buttons, map layer toggles, mission summary labels, three error lines, and slots for
 * swappable left and bottom panels, and it passes user actions on to an owner implementing
 * IWW2WizardInterfaceForForm. The owner drives the form through setters: MissionInfo fills the
 * summary, LockedToLoadMap and LockedMapViewRect enable or disable map controls,
 * SetLeftBottomPanels swaps step panels, and MapView inserts the map control. The six direction
 * and zoom buttons are press-and-hold: a pressed flag per button makes the owner's handler see
 * alternating true and false calls, with false also sent on focus loss, form deactivation or
 * unlocking. Load, closing and closed events go to the owner, which can veto closing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using MissionGen.WizardLogic;
using MissionGen.Objects;
using System.Drawing;
using System.Threading;
using Editor;
using Editor.Utils;

namespace MissionGen.Forms
{
    /// <summary>
    /// Holds no wizard logic of its own: every map action or toggle is a call on the owner passed
    /// to the constructor, and all display state comes in through setters.
    /// </summary>
    public class WW2WizardBase : Form
    {
        private System.ComponentModel.IContainer components;
        private GroupBox _gbDescription;
        private GroupBox _gbMapControl;
        private Button _btnMapZoomIn;
        private Button _btnMapCenter;
        private Button _btnMapZoomOut;
        private Button _btnMapRight;
        private Button _btnMapDown;
        private Button _btnMapUp;
        private Button _btnMapLeft;
        private PictureBox _picStepTitle;
        private GroupBox _gbHorBottomBar;
        private GroupBox _gbMapName;
        private Label _lblStepTitle;
        private Label _lblValueWinConditions1;
        private Label _lblValueDate;
        private Label _lblValueSpecificity;
        private Label _lblValueMap;
        private Label _lblTitleWinConditions;
        private Label _lblTitleDate;
        private Label _lblTitleSpecificity;
        private Label _lblTitleMap;
        private Label _lblValueWinConditions6;
        private Label _lblValueWinConditions5;
        private Label _lblValueWinConditions4;
        private Label _lblValueWinConditions3;
        private Label _lblValueWinConditions2;
        private Label _lblMapCursorCoordinates;
        private Panel _panMapSetUp;
        private Panel _panWizardButtons;
        private Panel _panMap;
        private Label _lblObjectName;
        private PictureBox _picObjectName;
        private ImageList _imglMapToolbarImages;
        private TextBox _txtbStepDescription;
        private Label _lblMapLoading;
        /// <summary>
        /// Set only by LockedToLoadMap. While true, cursor coordinates and the map name are hidden
        /// and all map buttons and layer toggles are disabled.
        /// </summary>
        private bool _lockedToLoadMap;
        /// <summary>
        /// Combined with _lockedToLoadMap in UpdateMapZoomEnableState: map buttons are enabled only
        /// when both flags are false.
        /// </summary>
        private bool _lockedMapViewRect;
        private ToolTip _ttMapToolbar;
        private ToolStrip _tsMapToolbar;
        private ToolStripButton _tsbtnShowStatics;
        private ToolStripButton _tsbtnShowHeightField;
        private ToolStripButton _tsbtnShowIsolines;
        private ToolStripButton _tsbtnShowTrees;
        /// <summary>
        /// Pressed flag per registered hold button. Keys are added only by AddMapControlHandler, so
        /// it has the same keys as _mapControlsToHandler.
        /// </summary>
        private IDictionary<Button, bool> _mapControlsToState = new Dictionary<Button, bool>();
        private readonly IWW2WizardInterfaceForForm _owner;
        /// <summary>
        /// Receives true when a hold button goes down and false when it is released.
        /// </summary>
        private delegate void MapControlHandler(bool pressed);
        private IDictionary<Button, MapControlHandler> _mapControlsToHandler = new Dictionary<Button, MapControlHandler>();
        private Label _lblErrorDescription1;
        private Label _lblErrorDescription3;
        private Label _lblErrorDescription2;
        private Label _lblValueWeather;
        private Label _lblTitleWeather;
        /// <summary>
        /// Kept so that UpdateMapName can show the name again once the load lock is lifted.
        /// </summary>
        private string _loadedMapName;
        private WW2WizardBottomButtonsBase _bottomControl;
        /// <summary>
        /// The currently hosted left panel. SetLeftBottomPanels compares it by reference with the
        /// new one to decide whether to swap.
        /// </summary>
        private System.Windows.Forms.UserControl _leftControl;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the ImageList and the ToolTip created in InitializeComponent, so
            // disposing it frees both.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardBase));
            this._gbDescription = new System.Windows.Forms.GroupBox();
            this._lblErrorDescription3 = new System.Windows.Forms.Label();
            this._lblErrorDescription2 = new System.Windows.Forms.Label();
            this._lblErrorDescription1 = new System.Windows.Forms.Label();
            this._lblValueWinConditions6 = new System.Windows.Forms.Label();
            this._lblValueWinConditions5 = new System.Windows.Forms.Label();
            this._lblValueWinConditions4 = new System.Windows.Forms.Label();
            this._lblValueWinConditions3 = new System.Windows.Forms.Label();
            this._lblValueWinConditions2 = new System.Windows.Forms.Label();
            this._lblValueWinConditions1 = new System.Windows.Forms.Label();
            this._lblValueWeather = new System.Windows.Forms.Label();
            this._lblValueDate = new System.Windows.Forms.Label();
            this._lblValueSpecificity = new System.Windows.Forms.Label();
            this._lblValueMap = new System.Windows.Forms.Label();
            this._lblTitleWinConditions = new System.Windows.Forms.Label();
            this._lblTitleWeather = new System.Windows.Forms.Label();
            this._lblTitleDate = new System.Windows.Forms.Label();
            this._lblTitleSpecificity = new System.Windows.Forms.Label();
            this._lblTitleMap = new System.Windows.Forms.Label();
            this._gbMapControl = new System.Windows.Forms.GroupBox();
            this._btnMapRight = new System.Windows.Forms.Button();
            this._btnMapDown = new System.Windows.Forms.Button();
            this._btnMapUp = new System.Windows.Forms.Button();
            this._btnMapLeft = new System.Windows.Forms.Button();
            this._btnMapCenter = new System.Windows.Forms.Button();
            this._btnMapZoomOut = new System.Windows.Forms.Button();
            this._btnMapZoomIn = new System.Windows.Forms.Button();
            this._picStepTitle = new System.Windows.Forms.PictureBox();
            this._gbHorBottomBar = new System.Windows.Forms.GroupBox();
            this._gbMapName = new System.Windows.Forms.GroupBox();
            this._tsMapToolbar = new System.Windows.Forms.ToolStrip();
            this._tsbtnShowHeightField = new System.Windows.Forms.ToolStripButton();
            this._tsbtnShowIsolines = new System.Windows.Forms.ToolStripButton();
            this._tsbtnShowTrees = new System.Windows.Forms.ToolStripButton();
            this._tsbtnShowStatics = new System.Windows.Forms.ToolStripButton();
            this._lblObjectName = new System.Windows.Forms.Label();
            this._picObjectName = new System.Windows.Forms.PictureBox();
            this._panMap = new System.Windows.Forms.Panel();
            this._lblMapLoading = new System.Windows.Forms.Label();
            this._lblMapCursorCoordinates = new System.Windows.Forms.Label();
            this._imglMapToolbarImages = new System.Windows.Forms.ImageList(this.components);
            this._lblStepTitle = new System.Windows.Forms.Label();
            this._panMapSetUp = new System.Windows.Forms.Panel();
            this._panWizardButtons = new System.Windows.Forms.Panel();
            this._txtbStepDescription = new System.Windows.Forms.TextBox();
            this._ttMapToolbar = new System.Windows.Forms.ToolTip(this.components);
            this._gbDescription.SuspendLayout();
            this._gbMapControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picStepTitle)).BeginInit();
            this._gbMapName.SuspendLayout();
            this._tsMapToolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picObjectName)).BeginInit();
            this._panMap.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbDescription
            // 
            this._gbDescription.AccessibleDescription = null;
            this._gbDescription.AccessibleName = null;
            resources.ApplyResources(this._gbDescription, "_gbDescription");
            this._gbDescription.BackgroundImage = null;
            this._gbDescription.Controls.Add(this._lblErrorDescription3);
            this._gbDescription.Controls.Add(this._lblErrorDescription2);
            this._gbDescription.Controls.Add(this._lblErrorDescription1);
            this._gbDescription.Controls.Add(this._lblValueWinConditions6);
            this._gbDescription.Controls.Add(this._lblValueWinConditions5);
            this._gbDescription.Controls.Add(this._lblValueWinConditions4);
            this._gbDescription.Controls.Add(this._lblValueWinConditions3);
            this._gbDescription.Controls.Add(this._lblValueWinConditions2);
            this._gbDescription.Controls.Add(this._lblValueWinConditions1);
            this._gbDescription.Controls.Add(this._lblValueWeather);
            this._gbDescription.Controls.Add(this._lblValueDate);
            this._gbDescription.Controls.Add(this._lblValueSpecificity);
            this._gbDescription.Controls.Add(this._lblValueMap);
            this._gbDescription.Controls.Add(this._lblTitleWinConditions);
            this._gbDescription.Controls.Add(this._lblTitleWeather);
            this._gbDescription.Controls.Add(this._lblTitleDate);
            this._gbDescription.Controls.Add(this._lblTitleSpecificity);
            this._gbDescription.Controls.Add(this._lblTitleMap);
            this._gbDescription.Font = null;
            this._gbDescription.Name = "_gbDescription";
            this._gbDescription.TabStop = false;
            this._ttMapToolbar.SetToolTip(this._gbDescription, resources.GetString("_gbDescription.ToolTip"));
            // 
            // _lblErrorDescription3
            // 
            this._lblErrorDescription3.AccessibleDescription = null;
            this._lblErrorDescription3.AccessibleName = null;
            resources.ApplyResources(this._lblErrorDescription3, "_lblErrorDescription3");
            this._lblErrorDescription3.ForeColor = System.Drawing.Color.Red;
            this._lblErrorDescription3.Name = "_lblErrorDescription3";
            this._ttMapToolbar.SetToolTip(this._lblErrorDescription3, resources.GetString("_lblErrorDescription3.ToolTip"));
            // 
            // _lblErrorDescription2
            // 
            this._lblErrorDescription2.AccessibleDescription = null;
            this._lblErrorDescription2.AccessibleName = null;
            resources.ApplyResources(this._lblErrorDescription2, "_lblErrorDescription2");
            this._lblErrorDescription2.ForeColor = System.Drawing.Color.Red;
            this._lblErrorDescription2.Name = "_lblErrorDescription2";
            this._ttMapToolbar.SetToolTip(this._lblErrorDescription2, resources.GetString("_lblErrorDescription2.ToolTip"));
            // 
            // _lblErrorDescription1
            // 
            this._lblErrorDescription1.AccessibleDescription = null;
            this._lblErrorDescription1.AccessibleName = null;
            resources.ApplyResources(this._lblErrorDescription1, "_lblErrorDescription1");
            this._lblErrorDescription1.ForeColor = System.Drawing.Color.Red;
            this._lblErrorDescription1.Name = "_lblErrorDescription1";
            this._ttMapToolbar.SetToolTip(this._lblErrorDescription1, resources.GetString("_lblErrorDescription1.ToolTip"));
            // 
            // _lblValueWinConditions6
            // 
            this._lblValueWinConditions6.AccessibleDescription = null;
            this._lblValueWinConditions6.AccessibleName = null;
            resources.ApplyResources(this._lblValueWinConditions6, "_lblValueWinConditions6");
            this._lblValueWinConditions6.Font = null;
            this._lblValueWinConditions6.Name = "_lblValueWinConditions6";
            this._ttMapToolbar.SetToolTip(this._lblValueWinConditions6, resources.GetString("_lblValueWinConditions6.ToolTip"));
            // 
            // _lblValueWinConditions5
            // 
            this._lblValueWinConditions5.AccessibleDescription = null;
            this._lblValueWinConditions5.AccessibleName = null;
            resources.ApplyResources(this._lblValueWinConditions5, "_lblValueWinConditions5");
            this._lblValueWinConditions5.Font = null;
            this._lblValueWinConditions5.Name = "_lblValueWinConditions5";
            this._ttMapToolbar.SetToolTip(this._lblValueWinConditions5, resources.GetString("_lblValueWinConditions5.ToolTip"));
            // 
            // _lblValueWinConditions4
            // 
            this._lblValueWinConditions4.AccessibleDescription = null;
            this._lblValueWinConditions4.AccessibleName = null;
            resources.ApplyResources(this._lblValueWinConditions4, "_lblValueWinConditions4");
            this._lblValueWinConditions4.Font = null;
            this._lblValueWinConditions4.Name = "_lblValueWinConditions4";
            this._ttMapToolbar.SetToolTip(this._lblValueWinConditions4, resources.GetString("_lblValueWinConditions4.ToolTip"));
            // 
            // _lblValueWinConditions3
            // 
            this._lblValueWinConditions3.AccessibleDescription = null;
            this._lblValueWinConditions3.AccessibleName = null;
            resources.ApplyResources(this._lblValueWinConditions3, "_lblValueWinConditions3");
            this._lblValueWinConditions3.Font = null;
            this._lblValueWinConditions3.Name = "_lblValueWinConditions3";
            this._ttMapToolbar.SetToolTip(this._lblValueWinConditions3, resources.GetString("_lblValueWinConditions3.ToolTip"));
            // 
            // _lblValueWinConditions2
            // 
            this._lblValueWinConditions2.AccessibleDescription = null;
            this._lblValueWinConditions2.AccessibleName = null;
            resources.ApplyResources(this._lblValueWinConditions2, "_lblValueWinConditions2");
            this._lblValueWinConditions2.Font = null;
            this._lblValueWinConditions2.Name = "_lblValueWinConditions2";
            this._ttMapToolbar.SetToolTip(this._lblValueWinConditions2, resources.GetString("_lblValueWinConditions2.ToolTip"));
            // 
            // _lblValueWinConditions1
            // 
            this._lblValueWinConditions1.AccessibleDescription = null;
            this._lblValueWinConditions1.AccessibleName = null;
            resources.ApplyResources(this._lblValueWinConditions1, "_lblValueWinConditions1");
            this._lblValueWinConditions1.Font = null;
            this._lblValueWinConditions1.Name = "_lblValueWinConditions1";
            this._ttMapToolbar.SetToolTip(this._lblValueWinConditions1, resources.GetString("_lblValueWinConditions1.ToolTip"));
            // 
            // _lblValueWeather
            // 
            this._lblValueWeather.AccessibleDescription = null;
            this._lblValueWeather.AccessibleName = null;
            resources.ApplyResources(this._lblValueWeather, "_lblValueWeather");
            this._lblValueWeather.Font = null;
            this._lblValueWeather.Name = "_lblValueWeather";
            this._ttMapToolbar.SetToolTip(this._lblValueWeather, resources.GetString("_lblValueWeather.ToolTip"));
            // 
            // _lblValueDate
            // 
            this._lblValueDate.AccessibleDescription = null;
            this._lblValueDate.AccessibleName = null;
            resources.ApplyResources(this._lblValueDate, "_lblValueDate");
            this._lblValueDate.Font = null;
            this._lblValueDate.Name = "_lblValueDate";
            this._ttMapToolbar.SetToolTip(this._lblValueDate, resources.GetString("_lblValueDate.ToolTip"));
            // 
            // _lblValueSpecificity
            // 
            this._lblValueSpecificity.AccessibleDescription = null;
            this._lblValueSpecificity.AccessibleName = null;
            resources.ApplyResources(this._lblValueSpecificity, "_lblValueSpecificity");
            this._lblValueSpecificity.Font = null;
            this._lblValueSpecificity.Name = "_lblValueSpecificity";
            this._ttMapToolbar.SetToolTip(this._lblValueSpecificity, resources.GetString("_lblValueSpecificity.ToolTip"));
            // 
            // _lblValueMap
            // 
            this._lblValueMap.AccessibleDescription = null;
            this._lblValueMap.AccessibleName = null;
            resources.ApplyResources(this._lblValueMap, "_lblValueMap");
            this._lblValueMap.Font = null;
            this._lblValueMap.Name = "_lblValueMap";
            this._ttMapToolbar.SetToolTip(this._lblValueMap, resources.GetString("_lblValueMap.ToolTip"));
            // 
            // _lblTitleWinConditions
            // 
            this._lblTitleWinConditions.AccessibleDescription = null;
            this._lblTitleWinConditions.AccessibleName = null;
            resources.ApplyResources(this._lblTitleWinConditions, "_lblTitleWinConditions");
            this._lblTitleWinConditions.Font = null;
            this._lblTitleWinConditions.Name = "_lblTitleWinConditions";
            this._ttMapToolbar.SetToolTip(this._lblTitleWinConditions, resources.GetString("_lblTitleWinConditions.ToolTip"));
            // 
            // _lblTitleWeather
            // 
            this._lblTitleWeather.AccessibleDescription = null;
            this._lblTitleWeather.AccessibleName = null;
            resources.ApplyResources(this._lblTitleWeather, "_lblTitleWeather");
            this._lblTitleWeather.Font = null;
            this._lblTitleWeather.Name = "_lblTitleWeather";
            this._ttMapToolbar.SetToolTip(this._lblTitleWeather, resources.GetString("_lblTitleWeather.ToolTip"));
            // 
            // _lblTitleDate
            // 
            this._lblTitleDate.AccessibleDescription = null;
            this._lblTitleDate.AccessibleName = null;
            resources.ApplyResources(this._lblTitleDate, "_lblTitleDate");
            this._lblTitleDate.Font = null;
            this._lblTitleDate.Name = "_lblTitleDate";
            this._ttMapToolbar.SetToolTip(this._lblTitleDate, resources.GetString("_lblTitleDate.ToolTip"));
            // 
            // _lblTitleSpecificity
            // 
            this._lblTitleSpecificity.AccessibleDescription = null;
            this._lblTitleSpecificity.AccessibleName = null;
            resources.ApplyResources(this._lblTitleSpecificity, "_lblTitleSpecificity");
            this._lblTitleSpecificity.Font = null;
            this._lblTitleSpecificity.Name = "_lblTitleSpecificity";
            this._ttMapToolbar.SetToolTip(this._lblTitleSpecificity, resources.GetString("_lblTitleSpecificity.ToolTip"));
            // 
            // _lblTitleMap
            // 
            this._lblTitleMap.AccessibleDescription = null;
            this._lblTitleMap.AccessibleName = null;
            resources.ApplyResources(this._lblTitleMap, "_lblTitleMap");
            this._lblTitleMap.Font = null;
            this._lblTitleMap.Name = "_lblTitleMap";
            this._ttMapToolbar.SetToolTip(this._lblTitleMap, resources.GetString("_lblTitleMap.ToolTip"));
            // 
            // _gbMapControl
            // 
            this._gbMapControl.AccessibleDescription = null;
            this._gbMapControl.AccessibleName = null;
            resources.ApplyResources(this._gbMapControl, "_gbMapControl");
            this._gbMapControl.BackgroundImage = null;
            this._gbMapControl.Controls.Add(this._btnMapRight);
            this._gbMapControl.Controls.Add(this._btnMapDown);
            this._gbMapControl.Controls.Add(this._btnMapUp);
            this._gbMapControl.Controls.Add(this._btnMapLeft);
            this._gbMapControl.Controls.Add(this._btnMapCenter);
            this._gbMapControl.Controls.Add(this._btnMapZoomOut);
            this._gbMapControl.Controls.Add(this._btnMapZoomIn);
            this._gbMapControl.Font = null;
            this._gbMapControl.Name = "_gbMapControl";
            this._gbMapControl.TabStop = false;
            this._ttMapToolbar.SetToolTip(this._gbMapControl, resources.GetString("_gbMapControl.ToolTip"));
            // 
            // _btnMapRight
            // 
            this._btnMapRight.AccessibleDescription = null;
            this._btnMapRight.AccessibleName = null;
            resources.ApplyResources(this._btnMapRight, "_btnMapRight");
            this._btnMapRight.BackgroundImage = null;
            this._btnMapRight.Font = null;
            this._btnMapRight.Name = "_btnMapRight";
            this._ttMapToolbar.SetToolTip(this._btnMapRight, resources.GetString("_btnMapRight.ToolTip"));
            this._btnMapRight.UseVisualStyleBackColor = true;
            // 
            // _btnMapDown
            // 
            this._btnMapDown.AccessibleDescription = null;
            this._btnMapDown.AccessibleName = null;
            resources.ApplyResources(this._btnMapDown, "_btnMapDown");
            this._btnMapDown.BackgroundImage = null;
            this._btnMapDown.Font = null;
            this._btnMapDown.Name = "_btnMapDown";
            this._ttMapToolbar.SetToolTip(this._btnMapDown, resources.GetString("_btnMapDown.ToolTip"));
            this._btnMapDown.UseVisualStyleBackColor = true;
            // 
            // _btnMapUp
            // 
            this._btnMapUp.AccessibleDescription = null;
            this._btnMapUp.AccessibleName = null;
            resources.ApplyResources(this._btnMapUp, "_btnMapUp");
            this._btnMapUp.BackgroundImage = null;
            this._btnMapUp.Font = null;
            this._btnMapUp.Name = "_btnMapUp";
            this._ttMapToolbar.SetToolTip(this._btnMapUp, resources.GetString("_btnMapUp.ToolTip"));
            this._btnMapUp.UseVisualStyleBackColor = true;
            // 
            // _btnMapLeft
            // 
            this._btnMapLeft.AccessibleDescription = null;
            this._btnMapLeft.AccessibleName = null;
            resources.ApplyResources(this._btnMapLeft, "_btnMapLeft");
            this._btnMapLeft.BackgroundImage = null;
            this._btnMapLeft.Font = null;
            this._btnMapLeft.Name = "_btnMapLeft";
            this._ttMapToolbar.SetToolTip(this._btnMapLeft, resources.GetString("_btnMapLeft.ToolTip"));
            this._btnMapLeft.UseVisualStyleBackColor = true;
            // 
            // _btnMapCenter
            // 
            this._btnMapCenter.AccessibleDescription = null;
            this._btnMapCenter.AccessibleName = null;
            resources.ApplyResources(this._btnMapCenter, "_btnMapCenter");
            this._btnMapCenter.BackgroundImage = null;
            this._btnMapCenter.Font = null;
            this._btnMapCenter.Name = "_btnMapCenter";
            this._ttMapToolbar.SetToolTip(this._btnMapCenter, resources.GetString("_btnMapCenter.ToolTip"));
            this._btnMapCenter.UseVisualStyleBackColor = true;
            this._btnMapCenter.MouseDown += new MouseEventHandler(this.BtnMapCenter_MouseDown);
            this._btnMapCenter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BtnMapCenter_KeyDown);
            // 
            // _btnMapZoomOut
            // 
            this._btnMapZoomOut.AccessibleDescription = null;
            this._btnMapZoomOut.AccessibleName = null;
            resources.ApplyResources(this._btnMapZoomOut, "_btnMapZoomOut");
            this._btnMapZoomOut.BackgroundImage = null;
            this._btnMapZoomOut.Font = null;
            this._btnMapZoomOut.Name = "_btnMapZoomOut";
            this._ttMapToolbar.SetToolTip(this._btnMapZoomOut, resources.GetString("_btnMapZoomOut.ToolTip"));
            this._btnMapZoomOut.UseVisualStyleBackColor = true;
            // 
            // _btnMapZoomIn
            // 
            this._btnMapZoomIn.AccessibleDescription = null;
            this._btnMapZoomIn.AccessibleName = null;
            resources.ApplyResources(this._btnMapZoomIn, "_btnMapZoomIn");
            this._btnMapZoomIn.BackgroundImage = null;
            this._btnMapZoomIn.Font = null;
            this._btnMapZoomIn.Name = "_btnMapZoomIn";
            this._ttMapToolbar.SetToolTip(this._btnMapZoomIn, resources.GetString("_btnMapZoomIn.ToolTip"));
            this._btnMapZoomIn.UseVisualStyleBackColor = true;
            // 
            // _picStepTitle
            // 
            this._picStepTitle.AccessibleDescription = null;
            this._picStepTitle.AccessibleName = null;
            resources.ApplyResources(this._picStepTitle, "_picStepTitle");
            this._picStepTitle.BackColor = System.Drawing.Color.White;
            this._picStepTitle.BackgroundImage = null;
            this._picStepTitle.Font = null;
            this._picStepTitle.ImageLocation = null;
            this._picStepTitle.Name = "_picStepTitle";
            this._picStepTitle.TabStop = false;
            this._ttMapToolbar.SetToolTip(this._picStepTitle, resources.GetString("_picStepTitle.ToolTip"));
            // 
            // _gbHorBottomBar
            // 
            this._gbHorBottomBar.AccessibleDescription = null;
            this._gbHorBottomBar.AccessibleName = null;
            resources.ApplyResources(this._gbHorBottomBar, "_gbHorBottomBar");
            this._gbHorBottomBar.BackgroundImage = null;
            this._gbHorBottomBar.Font = null;
            this._gbHorBottomBar.Name = "_gbHorBottomBar";
            this._gbHorBottomBar.TabStop = false;
            this._ttMapToolbar.SetToolTip(this._gbHorBottomBar, resources.GetString("_gbHorBottomBar.ToolTip"));
            // 
            // _gbMapName
            // 
            this._gbMapName.AccessibleDescription = null;
            this._gbMapName.AccessibleName = null;
            resources.ApplyResources(this._gbMapName, "_gbMapName");
            this._gbMapName.BackgroundImage = null;
            this._gbMapName.Controls.Add(this._tsMapToolbar);
            this._gbMapName.Controls.Add(this._lblObjectName);
            this._gbMapName.Controls.Add(this._picObjectName);
            this._gbMapName.Controls.Add(this._panMap);
            this._gbMapName.Controls.Add(this._lblMapCursorCoordinates);
            this._gbMapName.Name = "_gbMapName";
            this._gbMapName.TabStop = false;
            this._ttMapToolbar.SetToolTip(this._gbMapName, resources.GetString("_gbMapName.ToolTip"));
            // 
            // _tsMapToolbar
            // 
            this._tsMapToolbar.AccessibleDescription = null;
            this._tsMapToolbar.AccessibleName = null;
            resources.ApplyResources(this._tsMapToolbar, "_tsMapToolbar");
            this._tsMapToolbar.BackgroundImage = null;
            this._tsMapToolbar.Font = null;
            this._tsMapToolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._tsMapToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsbtnShowHeightField,
            this._tsbtnShowIsolines,
            this._tsbtnShowTrees,
            this._tsbtnShowStatics});
            this._tsMapToolbar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this._tsMapToolbar.Name = "_tsMapToolbar";
            this._tsMapToolbar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._ttMapToolbar.SetToolTip(this._tsMapToolbar, resources.GetString("_tsMapToolbar.ToolTip"));
            // 
            // _tsbtnShowHeightField
            // 
            this._tsbtnShowHeightField.AccessibleDescription = null;
            this._tsbtnShowHeightField.AccessibleName = null;
            resources.ApplyResources(this._tsbtnShowHeightField, "_tsbtnShowHeightField");
            this._tsbtnShowHeightField.BackgroundImage = null;
            this._tsbtnShowHeightField.CheckOnClick = true;
            this._tsbtnShowHeightField.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbtnShowHeightField.Name = "_tsbtnShowHeightField";
            this._tsbtnShowHeightField.CheckedChanged += new System.EventHandler(this.TsbtnShowHeightField_CheckedChanged);
            // 
            // _tsbtnShowIsolines
            // 
            this._tsbtnShowIsolines.AccessibleDescription = null;
            this._tsbtnShowIsolines.AccessibleName = null;
            resources.ApplyResources(this._tsbtnShowIsolines, "_tsbtnShowIsolines");
            this._tsbtnShowIsolines.BackgroundImage = null;
            this._tsbtnShowIsolines.CheckOnClick = true;
            this._tsbtnShowIsolines.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbtnShowIsolines.Name = "_tsbtnShowIsolines";
            this._tsbtnShowIsolines.CheckedChanged += new System.EventHandler(this.TsbtnShowIsolines_CheckedChanged);
            // 
            // _tsbtnShowTrees
            // 
            this._tsbtnShowTrees.AccessibleDescription = null;
            this._tsbtnShowTrees.AccessibleName = null;
            resources.ApplyResources(this._tsbtnShowTrees, "_tsbtnShowTrees");
            this._tsbtnShowTrees.BackgroundImage = null;
            this._tsbtnShowTrees.CheckOnClick = true;
            this._tsbtnShowTrees.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbtnShowTrees.Name = "_tsbtnShowTrees";
            this._tsbtnShowTrees.CheckedChanged += new System.EventHandler(this.TsbtnShowTrees_CheckedChanged);
            // 
            // _tsbtnShowStatics
            // 
            this._tsbtnShowStatics.AccessibleDescription = null;
            this._tsbtnShowStatics.AccessibleName = null;
            resources.ApplyResources(this._tsbtnShowStatics, "_tsbtnShowStatics");
            this._tsbtnShowStatics.BackgroundImage = null;
            this._tsbtnShowStatics.CheckOnClick = true;
            this._tsbtnShowStatics.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbtnShowStatics.Name = "_tsbtnShowStatics";
            this._tsbtnShowStatics.CheckedChanged += new System.EventHandler(this.TsbtnShowStatics_CheckedChanged);
            // 
            // _lblObjectName
            // 
            this._lblObjectName.AccessibleDescription = null;
            this._lblObjectName.AccessibleName = null;
            resources.ApplyResources(this._lblObjectName, "_lblObjectName");
            this._lblObjectName.Name = "_lblObjectName";
            this._ttMapToolbar.SetToolTip(this._lblObjectName, resources.GetString("_lblObjectName.ToolTip"));
            // 
            // _picObjectName
            // 
            this._picObjectName.AccessibleDescription = null;
            this._picObjectName.AccessibleName = null;
            resources.ApplyResources(this._picObjectName, "_picObjectName");
            this._picObjectName.BackgroundImage = null;
            this._picObjectName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._picObjectName.Font = null;
            this._picObjectName.ImageLocation = null;
            this._picObjectName.Name = "_picObjectName";
            this._picObjectName.TabStop = false;
            this._ttMapToolbar.SetToolTip(this._picObjectName, resources.GetString("_picObjectName.ToolTip"));
            // 
            // _panMap
            // 
            this._panMap.AccessibleDescription = null;
            this._panMap.AccessibleName = null;
            resources.ApplyResources(this._panMap, "_panMap");
            this._panMap.BackgroundImage = null;
            this._panMap.Controls.Add(this._lblMapLoading);
            this._panMap.Font = null;
            this._panMap.Name = "_panMap";
            this._ttMapToolbar.SetToolTip(this._panMap, resources.GetString("_panMap.ToolTip"));
            // 
            // _lblMapLoading
            // 
            this._lblMapLoading.AccessibleDescription = null;
            this._lblMapLoading.AccessibleName = null;
            resources.ApplyResources(this._lblMapLoading, "_lblMapLoading");
            this._lblMapLoading.Font = null;
            this._lblMapLoading.Name = "_lblMapLoading";
            this._ttMapToolbar.SetToolTip(this._lblMapLoading, resources.GetString("_lblMapLoading.ToolTip"));
            // 
            // _lblMapCursorCoordinates
            // 
            this._lblMapCursorCoordinates.AccessibleDescription = null;
            this._lblMapCursorCoordinates.AccessibleName = null;
            resources.ApplyResources(this._lblMapCursorCoordinates, "_lblMapCursorCoordinates");
            this._lblMapCursorCoordinates.Font = null;
            this._lblMapCursorCoordinates.Name = "_lblMapCursorCoordinates";
            this._ttMapToolbar.SetToolTip(this._lblMapCursorCoordinates, resources.GetString("_lblMapCursorCoordinates.ToolTip"));
            // 
            // _imglMapToolbarImages
            // 
            this._imglMapToolbarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imglMapToolbarImages.ImageStream")));
            this._imglMapToolbarImages.TransparentColor = System.Drawing.Color.Transparent;
            this._imglMapToolbarImages.Images.SetKeyName(0, "terrain_altitude.bmp");
            this._imglMapToolbarImages.Images.SetKeyName(1, "terrain_isoline.bmp");
            this._imglMapToolbarImages.Images.SetKeyName(2, "flora.bmp");
            this._imglMapToolbarImages.Images.SetKeyName(3, "static.bmp");
            // 
            // _lblStepTitle
            // 
            this._lblStepTitle.AccessibleDescription = null;
            this._lblStepTitle.AccessibleName = null;
            resources.ApplyResources(this._lblStepTitle, "_lblStepTitle");
            this._lblStepTitle.BackColor = System.Drawing.Color.White;
            this._lblStepTitle.Name = "_lblStepTitle";
            this._ttMapToolbar.SetToolTip(this._lblStepTitle, resources.GetString("_lblStepTitle.ToolTip"));
            // 
            // _panMapSetUp
            // 
            this._panMapSetUp.AccessibleDescription = null;
            this._panMapSetUp.AccessibleName = null;
            resources.ApplyResources(this._panMapSetUp, "_panMapSetUp");
            this._panMapSetUp.BackgroundImage = null;
            this._panMapSetUp.Font = null;
            this._panMapSetUp.Name = "_panMapSetUp";
            this._ttMapToolbar.SetToolTip(this._panMapSetUp, resources.GetString("_panMapSetUp.ToolTip"));
            // 
            // _panWizardButtons
            // 
            this._panWizardButtons.AccessibleDescription = null;
            this._panWizardButtons.AccessibleName = null;
            resources.ApplyResources(this._panWizardButtons, "_panWizardButtons");
            this._panWizardButtons.BackgroundImage = null;
            this._panWizardButtons.Font = null;
            this._panWizardButtons.Name = "_panWizardButtons";
            this._ttMapToolbar.SetToolTip(this._panWizardButtons, resources.GetString("_panWizardButtons.ToolTip"));
            // 
            // _txtbStepDescription
            // 
            this._txtbStepDescription.AccessibleDescription = null;
            this._txtbStepDescription.AccessibleName = null;
            resources.ApplyResources(this._txtbStepDescription, "_txtbStepDescription");
            this._txtbStepDescription.BackColor = System.Drawing.Color.White;
            this._txtbStepDescription.BackgroundImage = null;
            this._txtbStepDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtbStepDescription.Cursor = System.Windows.Forms.Cursors.Arrow;
            this._txtbStepDescription.Font = null;
            this._txtbStepDescription.ForeColor = System.Drawing.SystemColors.WindowText;
            this._txtbStepDescription.Name = "_txtbStepDescription";
            this._txtbStepDescription.ReadOnly = true;
            this._txtbStepDescription.TabStop = false;
            this._ttMapToolbar.SetToolTip(this._txtbStepDescription, resources.GetString("_txtbStepDescription.ToolTip"));
            // 
            // WW2WizardBase
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._txtbStepDescription);
            this.Controls.Add(this._panWizardButtons);
            this.Controls.Add(this._panMapSetUp);
            this.Controls.Add(this._lblStepTitle);
            this.Controls.Add(this._gbMapName);
            this.Controls.Add(this._gbHorBottomBar);
            this.Controls.Add(this._picStepTitle);
            this.Controls.Add(this._gbMapControl);
            this.Controls.Add(this._gbDescription);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WW2WizardBase";
            this._ttMapToolbar.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Deactivate += new System.EventHandler(this.WW2WizardBase_Deactivate);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.WW2WizardBase_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WW2WizardBase_FormClosing);
            this.Load += new System.EventHandler(this.WW2WizardBase_Load);
            this._gbDescription.ResumeLayout(false);
            this._gbDescription.PerformLayout();
            this._gbMapControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._picStepTitle)).EndInit();
            this._gbMapName.ResumeLayout(false);
            this._gbMapName.PerformLayout();
            this._tsMapToolbar.ResumeLayout(false);
            this._tsMapToolbar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picObjectName)).EndInit();
            this._panMap.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Methods (2) 

        /// <summary>
        /// _owner is assigned first because the handler registrations below build delegates from
        /// its methods. InitializeComponent must run before them so the buttons exist. The center
        /// button is not registered as a hold button; it has its own one-shot handlers wired in
        /// InitializeComponent.
        /// </summary>
        public WW2WizardBase(IWW2WizardInterfaceForForm owner)
        {
            _owner = owner;

            this.InitializeComponent();

            this.AddMapControlHandler(this._btnMapDown, _owner.OnMapDownButton);
            this.AddMapControlHandler(this._btnMapUp, _owner.OnMapUpButton);
            this.AddMapControlHandler(this._btnMapLeft, _owner.OnMapLeftButton);
            this.AddMapControlHandler(this._btnMapRight, _owner.OnMapRightButton);
            this.AddMapControlHandler(this._btnMapZoomIn, _owner.OnMapZoomInButton);
            this.AddMapControlHandler(this._btnMapZoomOut, _owner.OnMapZoomOutButton);
        }

        /// <summary>
        /// Coordinates are rounded with Math.Round's default to-even rule, so x = 12.6, y = 3.4
        /// shows "X: 13  Y: 3", and x = 2.5 shows 2.
        /// </summary>
        public void SetMapMousePos(float x, float y, bool visible)
        {
            this._lblMapCursorCoordinates.Text = "X: " + (int)Math.Round(x) + "  Y: " + (int)Math.Round(y);
            this._lblMapCursorCoordinates.Visible = visible;
        }

        #endregion Methods 

        #region Properties (5) 

        /// <summary>
        /// Свойство на присвоение: панель для просмотра карты.
        /// </summary>
        public Control MapView
        {
            // The control is added only if it is not already a child. On that first add it is
            // sized to the panel's current size and placed at the top-left. Setting the same
            // control again does nothing, not even a resize. Other children of the panel, such as
            // the loading label, stay in place.
            set
            {
                if (!_panMap.Controls.Contains(value)) {
                    _panMap.Controls.Add(value);
                    value.Size = _panMap.Size;
                    value.Location = new Point(0, 0);
                }
            }
        }

        /// <summary>
        /// Свойство на присвоение: запретить и разрешить перерисовку левой управляющей панели. 
        /// </summary>
        public bool LockRedrawLeftPanel
        {
            // True suspends painting of the left panel through WinApiTools.SetRedraw. False
            // resumes painting and invalidates the panel with its children, so changes made while
            // locked get drawn. Callers are expected to pair the two calls.
            set
            {
                if (value)
                    WinApiTools.SetRedraw(_panMapSetUp, false);
                else {
                    WinApiTools.SetRedraw(_panMapSetUp, true);
                    _panMapSetUp.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Свойство на присвоение: заблокировать/разблокировать визуальные элементы, 
        /// отвечающие за управление частью картой, из-за отсутствия таковой.
        /// </summary>
        public bool LockedToLoadMap
        {
            set
            {
                // The flag is stored before the update helpers run, because UpdateVisibilityState,
                // UpdateMapZoomEnableState and UpdateMapName all read it.
                _lockedToLoadMap = value;
                if (!_lockedToLoadMap) {
                    // On unlocking, any hold button still marked pressed gets its false call, so
                    // the owner does not keep a press with no release.
                    UnpressAllMapControls();
                }
                if (value) {
                    _lblMapLoading.Show();
                    // Update paints the loading label at once rather than waiting for the next
                    // message loop pass.
                    _lblMapLoading.Update();
                }
                else {
                    _lblMapLoading.Hide();
                }
                _tsbtnShowHeightField.Enabled = !value;
                _tsbtnShowIsolines.Enabled = !value;
                _tsbtnShowTrees.Enabled = !value;
                _tsbtnShowStatics.Enabled = !value;
                UpdateVisibilityState();
                UpdateMapZoomEnableState();
                UpdateMapName();
                // Refresh repaints the whole form synchronously, so the new enabled and visible
                // states show before the caller continues.
                this.Refresh();
            }
        }

        /// <summary>
        /// Свойство на присвоение: заблокировать/разблокировать визуальные элементы, 
        /// отвечающие за управление прямоугольником, отображающим найденную область.
        /// </summary>
        public bool LockedMapViewRect
        {
            set
            {
                _lockedMapViewRect = value;
                // Affects only the seven map buttons; the layer toggles depend on the load lock
                // alone.
                UpdateMapZoomEnableState();
            }
        }

        public void SetStepDescription(string title, string description)
        {
            _lblStepTitle.Text = title;
            _txtbStepDescription.Text = description;
        }

        /// <summary>
        /// Установить новые левую и нижнюю управляющие панели.
        /// </summary>
        /// <param name="leftControl">новая левая управляющая панель</param>
        /// <param name="bottomControl">новая нижняя управляющая панель</param>
        public void SetLeftBottomPanels(System.Windows.Forms.UserControl leftControl, WW2WizardBottomButtonsBase bottomControl)
        {
            // Because the comparison is by reference, passing the panel already shown is a no-op.
            // Passing null removes the current panel and leaves the slot empty.
            if (!object.ReferenceEquals(_leftControl, leftControl)) {
                if (_leftControl != null)
                    _panMapSetUp.Controls.Remove(_leftControl);
                _leftControl = leftControl;
                if (_leftControl != null)
                    _panMapSetUp.Controls.Add(_leftControl);
            }
            if (!object.ReferenceEquals(_bottomControl, bottomControl)) {
                // Painting of the button area is suspended during the swap and restored in the
                // finally block. This way an exception cannot leave the area with painting turned
                // off.
                WinApiTools.SetRedraw(_panWizardButtons, false);
                try {
                    if (_bottomControl != null) {
                        // The form's CancelButton is cleared before the old panel is removed. It
                        // is then taken from the new panel, so Esc triggers the cancel button of
                        // whichever panel is hosted.
                        CancelButton = null;
                        _panWizardButtons.Controls.Remove(_bottomControl);
                    }
                    _bottomControl = bottomControl;
                    if (_bottomControl != null) {
                        CancelButton = _bottomControl.CancelButton;
                        _panWizardButtons.Controls.Add(_bottomControl);
                    }
                }
                finally {
                    WinApiTools.SetRedraw(_panWizardButtons, true);
                    _panWizardButtons.Invalidate(true);
                }
            }
        }

        public string MapObjectName
        {
            set
            {
                // There are three cases. Null hides both the picture and the label. An empty
                // string shows only the picture. Any other text, for example "Bridge", shows the
                // picture and the label with WW2WizardObjectPrefix followed by "Bridge".
                if (value == null) {
                    _picObjectName.Hide();
                    _lblObjectName.Hide();
                    return;
                }
                if (value.Length <= 0) {
                    _lblObjectName.Hide();
                } else {
                    _lblObjectName.Text = WW2WizardAdditionalLocalization.WW2WizardObjectPrefix + value;
                    _lblObjectName.Show();
                }
                // The picture is shown for any non-null value, including the empty string.
                _picObjectName.Show();;
            }
        }

        /// <summary>
        /// Задает описание текущей ошибки в редакторе. Строки описания могут равняться null, в этом случае соответствующая строка 
        /// не выводится на форму. Между строками описания ошибки не делается пропусков, 
        /// т.е. если должна выводиться лишь первая строчка описания ошибки, то ErrorDescription вызывается со строковым массивом, в который
        /// включена только первая строчка описания ошибки (другие строчки устанавливаются равными null).
        /// </summary>
        /// <exception cref="ArgumentNullException">при параметра null</exception>
        /// <exception cref="ArgumentException">если параметр не равен null, но его длинна не равна 3</exception>
        public string[] ErrorDescription
        {
            set
            {
                // Exactly three entries are required, one for each error label. Each line is shown
                // only when it is non-null and non-empty, otherwise hidden. For example, {"A",
                // null, ""} shows only the first label.
                if (value == null)
                    throw new ArgumentNullException("value");
                if (3 != value.Length)
                    throw new ArgumentException("value.Length was expected to be 3, but got " + value.Length);
                if (value[0] == null || value[0].Length < 1) {                    
                    _lblErrorDescription1.Hide();
                }
                else {
                    _lblErrorDescription1.Text = value[0];
                    _lblErrorDescription1.Show();
                }
                if (value[1] == null || value[1].Length < 1) {
                    _lblErrorDescription2.Hide();
                }
                else {
                    _lblErrorDescription2.Text = value[1];
                    _lblErrorDescription2.Show();
                }
                if (value[2] == null || value[2].Length < 1) {
                    _lblErrorDescription3.Hide();
                }
                else {
                    _lblErrorDescription3.Text = value[2];
                    _lblErrorDescription3.Show();
                }
            }
        }
        
        public MissionInfo MissionInfo
        {
            set
            {
                // Null is rejected. Missing parts inside the info, such as no mission type, no
                // weather or an undefined date, only hide the matching label.
                if (value == null)
                    throw new ArgumentNullException("value");
                // The name goes through UpdateMapName, so it stays hidden while the form is locked
                // for map loading.
                _loadedMapName = value.MapName;
                this.UpdateMapName();
                SetLabelText(this._lblValueSpecificity, value._missionType == null ? null : value._missionType.LocSpecificName);
                // The thread culture is switched to Root.Instance.InitialCurrentCulture only while
                // the date text is built, because the day and year numbers are turned into strings
                // with the current culture. The finally block restores the caller's culture even
                // if formatting throws.
                var culture = Thread.CurrentThread.CurrentCulture;
                try {
                    Thread.CurrentThread.CurrentCulture = Root.Instance.InitialCurrentCulture;
                    SetLabelText(this._lblValueDate, !value._dateTimeDefined ? null : GetLocDate(value._dateTime));
                }
                finally {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                SetLabelText(this._lblValueWeather, value._weather == null ? null : value._weather.LocName);
                // Up to six win-condition lines are shown. A two-entry array fills labels 1 and 2
                // and hides 3 to 6, and entries past the sixth are not displayed.
                string[] locConditions = value._winConditions == null ? null : value._winConditions.LocConditions;
                SetLabelText(this._lblValueWinConditions1, locConditions == null || locConditions.Length < 1 ? null : locConditions[0]);
                SetLabelText(this._lblValueWinConditions2, locConditions == null || locConditions.Length < 2 ? null : locConditions[1]);
                SetLabelText(this._lblValueWinConditions3, locConditions == null || locConditions.Length < 3 ? null : locConditions[2]);
                SetLabelText(this._lblValueWinConditions4, locConditions == null || locConditions.Length < 4 ? null : locConditions[3]);
                SetLabelText(this._lblValueWinConditions5, locConditions == null || locConditions.Length < 5 ? null : locConditions[4]);
                SetLabelText(this._lblValueWinConditions6, locConditions == null || locConditions.Length < 6 ? null : locConditions[5]);
            }
        }

        /// <summary>
        /// Null hides the label. Any non-null text, even an empty string, is set and shown; this
        /// differs from ErrorDescription, which treats empty as hidden.
        /// </summary>
        private static void SetLabelText(Label lblLabel, string text)
        {
            if (text == null) {
                lblLabel.Hide();
                return;
            }
            lblLabel.Text = text;
            lblLabel.Show();
        }

        #endregion Properties 

        /// <summary>
        /// Once unlocked, the coordinate label is shown even if the last SetMapMousePos call passed
        /// visible = false.
        /// </summary>
        private void UpdateVisibilityState()
        {
            if (_lockedToLoadMap) {
                _lblMapCursorCoordinates.Hide();
                return;
            }
            _lblMapCursorCoordinates.Show();
            _lblMapCursorCoordinates.Refresh();
        }

        /// <summary>
        /// Unlike the hold buttons, the center button is also covered here.
        /// </summary>
        private void UpdateMapZoomEnableState()
        {
            var state = !_lockedToLoadMap && !_lockedMapViewRect;
            _btnMapUp.Enabled = state;
            _btnMapDown.Enabled = state;
            _btnMapLeft.Enabled = state;
            _btnMapRight.Enabled = state;
            _btnMapCenter.Enabled = state;
            _btnMapZoomIn.Enabled = state;
            _btnMapZoomOut.Enabled = state;
        }

        /// <summary>
        /// While locked, both the value label and the group box title are cleared. Otherwise a null
        /// name hides the label and leaves the title as "".
        /// </summary>
        private void UpdateMapName()
        {
            if (_lockedToLoadMap) {
                SetLabelText(_lblValueMap, null);
                _gbMapName.Text = "";
                return;
            }
            SetLabelText(_lblValueMap, _loadedMapName);
            _gbMapName.Text = _loadedMapName == null ? "" : _loadedMapName;
        }

        private void WW2WizardBase_Load(object sender, EventArgs e)
        {
            // Runs on the form's Load event, so the owner is notified once the form and its
            // controls are created.
            _owner.OnWizardFormLoaded();
        }

        private void WW2WizardBase_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled, whatever the close reason, when the owner reports it cannot
            // close. In that case FormClosed does not follow.
            if (!_owner.CanCloseWizard()) {
                e.Cancel = true;
            }
        }

        private void WW2WizardBase_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs only after a close that was not cancelled in WW2WizardBase_FormClosing.
            _owner.OnWizardClosed();
        }

        private void TsbtnShowHeightField_CheckedChanged(object sender, EventArgs e)
        {
            // The toggles use CheckOnClick, so each click flips Checked and forwards the new
            // state. A change made in code also raises CheckedChanged and reaches the owner.
            _owner.OnShowMapHeightFieldChanged(_tsbtnShowHeightField.Checked);
        }

        private void TsbtnShowIsolines_CheckedChanged(object sender, EventArgs e)
        {
            _owner.OnShowMapIsolinesChanged(_tsbtnShowIsolines.Checked);
        }

        private void TsbtnShowTrees_CheckedChanged(object sender, EventArgs e)
        {
            _owner.OnShowMapTreesChanged(_tsbtnShowTrees.Checked);
        }

        private void TsbtnShowStatics_CheckedChanged(object sender, EventArgs e)
        {
            _owner.OnShowMapStaticsChanged(_tsbtnShowStatics.Checked);
        }

        /// <summary>
        /// Any mouse button triggers the call. It is a single action with no matching release call,
        /// unlike the hold buttons.
        /// </summary>
        private void BtnMapCenter_MouseDown(object sender, MouseEventArgs e)
        {
            _owner.OnMapCenterOutButtonPressed();
        }

        private void BtnMapCenter_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed while the button has focus triggers the call, not only Space.
            _owner.OnMapCenterOutButtonPressed();
        }

        private void WW2WizardBase_Deactivate(object sender, EventArgs e)
        {
            // Releases held buttons when the form loses activation, since the button's MouseUp or
            // KeyUp may never arrive then.
            UnpressAllMapControls();
        }

        private void AddMapControlHandler(Button btn, MapControlHandler handler)
        {
            // A second registration throws. Without this check the button would be subscribed to
            // the five events twice and would call its handler twice per change.
            if (_mapControlsToState.ContainsKey(btn))
                throw new ArgumentException("btn " + btn + " has already been registered");
            _mapControlsToState[btn] = false;
            _mapControlsToHandler[btn] = handler;
            btn.MouseDown += BtnMapControl_MouseDown;
            btn.MouseUp += BtnMapControl_MouseUp;
            btn.KeyDown += BtnMapControl_KeyDown;
            btn.KeyUp += BtnMapControl_KeyUp;
            btn.LostFocus += BtnMapControl_LostFocus;
        }

        private void UnpressAllMapControls()
        {
            // The loop enumerates _mapControlsToHandler's keys, so writing to _mapControlsToState
            // inside it does not disturb the enumeration.
            foreach (var btn in _mapControlsToHandler.Keys) {
                if (_mapControlsToState[btn]) {
                    _mapControlsToHandler[btn](false);
                    _mapControlsToState[btn] = false;
                }
            }
        }

        private void BtnMapControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is Button) {
                Button btn = (Button)sender;
                // The state check drops repeated downs, so a second press without a release
                // produces no second true call. The handler runs before the flag is set: if it
                // throws, the button stays marked released.
                if (_mapControlsToState.ContainsKey(btn) && !_mapControlsToState[btn]) {
                    _mapControlsToHandler[btn](true);
                    _mapControlsToState[btn] = true;
                }
            }
        }

        private void BtnMapControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (sender is Button) {
                Button btn = (Button)sender;
                // A release with no recorded press, such as a mouse-up after the lock was lifted,
                // is ignored.
                if (_mapControlsToState.ContainsKey(btn) && _mapControlsToState[btn]) {
                    _mapControlsToHandler[btn](false);
                    _mapControlsToState[btn] = false;
                }
            }
        }

        private void BtnMapControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Space counts. Auto-repeated KeyDown events while Space is held are dropped by
            // the state check, so the owner gets one true call.
            if (sender is Button && e.KeyCode == Keys.Space) {
                Button btn = (Button)sender;
                if (_mapControlsToState.ContainsKey(btn) && !_mapControlsToState[btn]) {
                    _mapControlsToHandler[btn](true);
                    _mapControlsToState[btn] = true;
                }
            }
        }

        private void BtnMapControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is Button && e.KeyCode == Keys.Space) {
                Button btn = (Button)sender;
                if (_mapControlsToState.ContainsKey(btn) && _mapControlsToState[btn]) {
                    _mapControlsToHandler[btn](false);
                    _mapControlsToState[btn] = false;
                }
            }
        }

        private void BtnMapControl_LostFocus(object sender, EventArgs e)
        {
            if (sender is Button) {
                Button btn = (Button)sender;
                // This covers focus leaving a held button, for example through a mouse click
                // elsewhere, which would otherwise leave the press without a release.
                if (_mapControlsToState.ContainsKey(btn) && _mapControlsToState[btn]) {
                    _mapControlsToHandler[btn](false);
                    _mapControlsToState[btn] = false;
                }
            }
        }

        private static string GetLocDate(DateTime dtime)
        {
            // The parts are joined with no separator added here, so any spacing must come from the
            // localized month strings. For day 5 of month 3 the result is "5", then the March
            // string, then the year digits.
            return dtime.Day + GetLocMonths(dtime.Month) + dtime.Year;
        }

        private static string GetLocMonths(int month)
        {
            // DateTime.Month is always 1 to 12, so the default branch is reached only by direct
            // calls with other values.
            switch (month) {
            case 1:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_January;
            case 2:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_February;
            case 3:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_March;
            case 4:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_April;
            case 5:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_May;
            case 6:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_June;
            case 7:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_July;
            case 8:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_August;
            case 9:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_September;
            case 10:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_October;
            case 11:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_November;
            case 12:
                return WW2WizardAdditionalLocalization.WW2WizardBase_Month_December;
            default:
                throw new ArgumentException("Unexpected value " + month);
            }
        }

    }
}
