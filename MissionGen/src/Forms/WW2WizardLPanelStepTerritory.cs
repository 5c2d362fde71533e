/*
 * A wizard panel that edits a rectangular territory through X, Y, width and height spinners,
 * together with square presets of 1280, 1024 and 512 and a user-defined choice. The constructor
 * stores a constraint rectangle and a minimum size. CopyToControls turns these into spinner
 * ranges, loads a Rect and checks the radio button whose preset matches the size. Picking a preset
 * sets position and size together, while editing width or height switches to user-defined; the
 * size spinners are enabled only in user-defined mode. _lockValueChangeHandlers mutes both event
 * handlers during programmatic updates, and user changes that pass the guards end by calling the
 * owner's OnControlsChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Editor.Utils;
using MissionGen.Forms.FormTools;

namespace MissionGen.Forms
{
    public class WW2WizardLPanelStepTerritory : UserControl
    {
        private readonly WizardLogic.IStepTerritoryWW2Wizard _owner;
        /// <summary>
        /// Outer bounds that the territory must fit in, filled from the constructor argument
        /// through Set.
        /// </summary>
        private readonly Rect _constraints = new Rect();
        private readonly float _minSize;
        /// <summary>
        /// Starts true, so events raised while InitializeComponent applies designer values, and
        /// before the first CopyToControls, are ignored.
        /// </summary>
        private bool _lockValueChangeHandlers = true;

        public WW2WizardLPanelStepTerritory(WizardLogic.IStepTerritoryWW2Wizard owner, Rect constraints, float minSize)
        {
            _owner = owner;
            _constraints.Set(constraints);
            _minSize = minSize;
            InitializeComponent();
        }

        public void CopyToControls(Rect rect, bool forceUserDefined)
        {
            _lockValueChangeHandlers = true;
            try
            {
                // X ranges from the constraint's left edge to its right edge minus the minimum
                // size, leaving room for the smallest allowed width; e.g. X 0, Width 2048, minSize
                // 2 gives 0..2046.
                _nudX.Minimum = (decimal)(int)_constraints.X;
                _nudX.Maximum = (decimal)Math.Ceiling(_constraints.X + _constraints.Width - _minSize);
                _nudY.Minimum = (decimal)(int)_constraints.Y;
                _nudY.Maximum = (decimal)Math.Ceiling(_constraints.Y + _constraints.Height - _minSize);
                // Position is loaded before the size maxima are recomputed, because those maxima
                // depend on the current X and Y.
                NumericUpDownTools.CopyClampedRoundedFloatToNud(rect.X, _nudX);
                NumericUpDownTools.CopyClampedRoundedFloatToNud(rect.Y, _nudY);
                RecalcNudWidthConstraints();
                _nudWidth.Minimum = (decimal)Math.Ceiling(_minSize);
                RecalcNudHeightConstraints();
                _nudHeight.Minimum = (decimal)Math.Ceiling(_minSize);
                // The rounded sizes both fill the spinners and pick the preset; e.g. 1023.6 rounds
                // to 1024 and checks the 1024 radio button. Only the size is matched, not the
                // position.
                int w = (int)Math.Round(rect.Width);
                int h = (int)Math.Round(rect.Height);
                NumericUpDownTools.CopyClampedIntToNud(w, _nudWidth);
                NumericUpDownTools.CopyClampedIntToNud(h, _nudHeight);
                // forceUserDefined wins even when the size equals a preset.
                if (forceUserDefined)
                {
                    _rbGZUserDefined.Checked = true;
                }
                else if (512 == w && 512 == h)
                {
                    _rbGZ512x512.Checked = true;
                }
                else if (1024 == w && 1024 == h)
                {
                    _rbGZ1024x1024.Checked = true;
                }
                else if (1280 == w && 1280 == h)
                {
                    _rbGZ1280x1280.Checked = true;
                }
                else
                {
                    _rbGZUserDefined.Checked = true;
                }
                UpdateWidthHeightEnabled();
            }
            finally
            {
                _lockValueChangeHandlers = false;
            }
        }

        public void CopyFromControls(Rect rect)
        {
            // The int casts drop any fractional part of the spinner values.
            rect.X = (int)_nudX.Value;
            rect.Y = (int)_nudY.Value;
            rect.Width = (int)_nudWidth.Value;
            rect.Height = (int)_nudHeight.Value;
        }

        public void SelectMainElement()
        {
            // Focuses whichever radio button is checked. Once CopyToControls has run, one of them
            // is checked, so the throw is reached only before that.
            if (_rbGZ1280x1280.Checked)
            {
                _rbGZ1280x1280.Select();
            }
            else if (_rbGZ1024x1024.Checked)
            {
                _rbGZ1024x1024.Select();
            }
            else if (_rbGZ512x512.Checked)
            {
                _rbGZ512x512.Select();
            }
            else if (_rbGZUserDefined.Checked)
            {
                _rbGZUserDefined.Select();
            }
            else
            {
                throw new InvalidOperationException(
                    "Unexpected _rbGZUser* controls state (all radio buttons are unchecked");
            }
        }

        private void Nud_ValueChanged(object sender, EventArgs e)
        {
            if (_lockValueChangeHandlers)
                return;
            // Moving X or Y changes the room left toward the far edge, so only the matching size
            // maximum is recomputed.
            if (sender == _nudX)
            {
                RecalcNudWidthConstraints();
            }
            else if (sender == _nudY)
            {
                RecalcNudHeightConstraints();
            }
            else
            {
                // Width or height was edited. The mute keeps Radio_CheckChanged from running when
                // user-defined becomes checked, so the owner is notified only once, below.
                _lockValueChangeHandlers = true;
                try
                {
                    _rbGZUserDefined.Checked = true;
                }
                finally
                {
                    _lockValueChangeHandlers = false;
                }
                UpdateWidthHeightEnabled();
            }
            _owner.OnControlsChanged();
        }

        private void Radio_CheckChanged(object sender, EventArgs e)
        {
            if (_lockValueChangeHandlers)
                return;
            RadioButton radioButton = (RadioButton)sender;
            // Checking one radio button unchecks another and raises two events; ignoring the
            // unchecked one makes the work run once.
            if (!radioButton.Checked)
                return;
            if (!_rbGZUserDefined.Checked)
            {
                _lockValueChangeHandlers = true;
                try
                {
                    // Each preset puts its square's centre at (1024, 1024): 384 + 1280/2, 512 +
                    // 1024/2 and 768 + 512/2.
                    if (_rbGZ1280x1280.Checked)
                    {
                        _nudX.Value = 384m;
                        _nudY.Value = 384m;
                        // The maxima are recomputed after X and Y change and before the size is
                        // set, so the size is checked against the new position's limit rather than
                        // the old one.
                        RecalcNudWidthConstraints();
                        RecalcNudHeightConstraints();

                        _nudWidth.Value = 1280m;
                        _nudHeight.Value = 1280m;
                    }
                    else if (_rbGZ1024x1024.Checked)
                    {
                        _nudX.Value = 512m;
                        _nudY.Value = 512m;
                        RecalcNudWidthConstraints();
                        RecalcNudHeightConstraints();

                        _nudWidth.Value = 1024m;
                        _nudHeight.Value = 1024m;
                    }
                    else if (_rbGZ512x512.Checked)
                    {
                        _nudX.Value = 768m;
                        _nudY.Value = 768m;
                        RecalcNudWidthConstraints();
                        RecalcNudHeightConstraints();

                        _nudWidth.Value = 512m;
                        _nudHeight.Value = 512m;
                    }
                    else
                    {
                        throw new InvalidOperationException(
                            "Unexpected _rbGZUser* controls state (all radio buttons are unchecked");
                    }
                }
                finally
                {
                    _lockValueChangeHandlers = false;
                }
            }
            UpdateWidthHeightEnabled();
            _owner.OnControlsChanged();
        }

        private void RecalcNudWidthConstraints()
        {
            // Width may reach the constraint's right edge from the current X; e.g. constraint X 0,
            // Width 2048 and X 384 give a maximum of 1664.
            _nudWidth.Maximum = (decimal)Math.Ceiling(_constraints.X + _constraints.Width - (int)_nudX.Value);
        }

        private void RecalcNudHeightConstraints()
        {
            // Same rule vertically: the constraint's bottom edge minus the current Y.
            _nudHeight.Maximum = (decimal)Math.Ceiling(_constraints.Y + _constraints.Height - (int)_nudY.Value);
        }

        private void UpdateWidthHeightEnabled()
        {
            // Presets fix width and height, so only user-defined mode lets them be edited.
            bool enable = _rbGZUserDefined.Checked;
            _nudWidth.Enabled = enable;
            _nudHeight.Enabled = enable;
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox _gbUserSettings;
        private System.Windows.Forms.GroupBox _gbStandardTerritory;
        private System.Windows.Forms.RadioButton _rbGZ1280x1280;
        private System.Windows.Forms.RadioButton _rbGZ1024x1024;
        private System.Windows.Forms.RadioButton _rbGZ512x512;
        private System.Windows.Forms.RadioButton _rbGZUserDefined;
        private System.Windows.Forms.NumericUpDown _nudHeight;
        private System.Windows.Forms.Label _lblX;
        private System.Windows.Forms.Label _lblHeight;
        private System.Windows.Forms.NumericUpDown _nudX;
        private System.Windows.Forms.NumericUpDown _nudWidth;
        private System.Windows.Forms.Label _lblY;
        private System.Windows.Forms.Label _lblWidth;
        private System.Windows.Forms.NumericUpDown _nudY;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardLPanelStepTerritory));
            this._gbUserSettings = new System.Windows.Forms.GroupBox();
            this._nudHeight = new System.Windows.Forms.NumericUpDown();
            this._lblX = new System.Windows.Forms.Label();
            this._lblHeight = new System.Windows.Forms.Label();
            this._nudX = new System.Windows.Forms.NumericUpDown();
            this._nudWidth = new System.Windows.Forms.NumericUpDown();
            this._lblY = new System.Windows.Forms.Label();
            this._lblWidth = new System.Windows.Forms.Label();
            this._nudY = new System.Windows.Forms.NumericUpDown();
            this._gbStandardTerritory = new System.Windows.Forms.GroupBox();
            this._rbGZ1280x1280 = new System.Windows.Forms.RadioButton();
            this._rbGZ1024x1024 = new System.Windows.Forms.RadioButton();
            this._rbGZ512x512 = new System.Windows.Forms.RadioButton();
            this._rbGZUserDefined = new System.Windows.Forms.RadioButton();
            this._gbUserSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudY)).BeginInit();
            this._gbStandardTerritory.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbUserSettings
            // 
            this._gbUserSettings.AccessibleDescription = null;
            this._gbUserSettings.AccessibleName = null;
            resources.ApplyResources(this._gbUserSettings, "_gbUserSettings");
            this._gbUserSettings.BackgroundImage = null;
            this._gbUserSettings.Controls.Add(this._nudHeight);
            this._gbUserSettings.Controls.Add(this._lblX);
            this._gbUserSettings.Controls.Add(this._lblHeight);
            this._gbUserSettings.Controls.Add(this._nudX);
            this._gbUserSettings.Controls.Add(this._nudWidth);
            this._gbUserSettings.Controls.Add(this._lblY);
            this._gbUserSettings.Controls.Add(this._lblWidth);
            this._gbUserSettings.Controls.Add(this._nudY);
            this._gbUserSettings.Font = null;
            this._gbUserSettings.Name = "_gbUserSettings";
            this._gbUserSettings.TabStop = false;
            // 
            // _nudHeight
            // 
            this._nudHeight.AccessibleDescription = null;
            this._nudHeight.AccessibleName = null;
            resources.ApplyResources(this._nudHeight, "_nudHeight");
            this._nudHeight.Font = null;
            this._nudHeight.Maximum = new decimal(new int[] {
            2047,
            0,
            0,
            0});
            this._nudHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._nudHeight.Name = "_nudHeight";
            this._nudHeight.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._nudHeight.ValueChanged += new System.EventHandler(this.Nud_ValueChanged);
            // 
            // _lblX
            // 
            this._lblX.AccessibleDescription = null;
            this._lblX.AccessibleName = null;
            resources.ApplyResources(this._lblX, "_lblX");
            this._lblX.Font = null;
            this._lblX.Name = "_lblX";
            // 
            // _lblHeight
            // 
            this._lblHeight.AccessibleDescription = null;
            this._lblHeight.AccessibleName = null;
            resources.ApplyResources(this._lblHeight, "_lblHeight");
            this._lblHeight.Font = null;
            this._lblHeight.Name = "_lblHeight";
            // 
            // _nudX
            // 
            this._nudX.AccessibleDescription = null;
            this._nudX.AccessibleName = null;
            resources.ApplyResources(this._nudX, "_nudX");
            this._nudX.Font = null;
            this._nudX.Maximum = new decimal(new int[] {
            2046,
            0,
            0,
            0});
            this._nudX.Name = "_nudX";
            this._nudX.ValueChanged += new System.EventHandler(this.Nud_ValueChanged);
            // 
            // _nudWidth
            // 
            this._nudWidth.AccessibleDescription = null;
            this._nudWidth.AccessibleName = null;
            resources.ApplyResources(this._nudWidth, "_nudWidth");
            this._nudWidth.Font = null;
            this._nudWidth.Maximum = new decimal(new int[] {
            2047,
            0,
            0,
            0});
            this._nudWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._nudWidth.Name = "_nudWidth";
            this._nudWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._nudWidth.ValueChanged += new System.EventHandler(this.Nud_ValueChanged);
            // 
            // _lblY
            // 
            this._lblY.AccessibleDescription = null;
            this._lblY.AccessibleName = null;
            resources.ApplyResources(this._lblY, "_lblY");
            this._lblY.Font = null;
            this._lblY.Name = "_lblY";
            // 
            // _lblWidth
            // 
            this._lblWidth.AccessibleDescription = null;
            this._lblWidth.AccessibleName = null;
            resources.ApplyResources(this._lblWidth, "_lblWidth");
            this._lblWidth.Font = null;
            this._lblWidth.Name = "_lblWidth";
            // 
            // _nudY
            // 
            this._nudY.AccessibleDescription = null;
            this._nudY.AccessibleName = null;
            resources.ApplyResources(this._nudY, "_nudY");
            this._nudY.Font = null;
            this._nudY.Maximum = new decimal(new int[] {
            2046,
            0,
            0,
            0});
            this._nudY.Name = "_nudY";
            this._nudY.ValueChanged += new System.EventHandler(this.Nud_ValueChanged);
            // 
            // _gbStandardTerritory
            // 
            this._gbStandardTerritory.AccessibleDescription = null;
            this._gbStandardTerritory.AccessibleName = null;
            resources.ApplyResources(this._gbStandardTerritory, "_gbStandardTerritory");
            this._gbStandardTerritory.BackgroundImage = null;
            this._gbStandardTerritory.Controls.Add(this._rbGZ1280x1280);
            this._gbStandardTerritory.Controls.Add(this._rbGZ1024x1024);
            this._gbStandardTerritory.Controls.Add(this._rbGZ512x512);
            this._gbStandardTerritory.Controls.Add(this._rbGZUserDefined);
            this._gbStandardTerritory.Font = null;
            this._gbStandardTerritory.Name = "_gbStandardTerritory";
            this._gbStandardTerritory.TabStop = false;
            // 
            // _rbGZ1280x1280
            // 
            this._rbGZ1280x1280.AccessibleDescription = null;
            this._rbGZ1280x1280.AccessibleName = null;
            resources.ApplyResources(this._rbGZ1280x1280, "_rbGZ1280x1280");
            this._rbGZ1280x1280.BackgroundImage = null;
            this._rbGZ1280x1280.Font = null;
            this._rbGZ1280x1280.Name = "_rbGZ1280x1280";
            this._rbGZ1280x1280.TabStop = true;
            this._rbGZ1280x1280.UseVisualStyleBackColor = true;
            this._rbGZ1280x1280.CheckedChanged += new System.EventHandler(this.Radio_CheckChanged);
            // 
            // _rbGZ1024x1024
            // 
            this._rbGZ1024x1024.AccessibleDescription = null;
            this._rbGZ1024x1024.AccessibleName = null;
            resources.ApplyResources(this._rbGZ1024x1024, "_rbGZ1024x1024");
            this._rbGZ1024x1024.BackgroundImage = null;
            this._rbGZ1024x1024.Font = null;
            this._rbGZ1024x1024.Name = "_rbGZ1024x1024";
            this._rbGZ1024x1024.TabStop = true;
            this._rbGZ1024x1024.UseVisualStyleBackColor = true;
            this._rbGZ1024x1024.CheckedChanged += new System.EventHandler(this.Radio_CheckChanged);
            // 
            // _rbGZ512x512
            // 
            this._rbGZ512x512.AccessibleDescription = null;
            this._rbGZ512x512.AccessibleName = null;
            resources.ApplyResources(this._rbGZ512x512, "_rbGZ512x512");
            this._rbGZ512x512.BackgroundImage = null;
            this._rbGZ512x512.Font = null;
            this._rbGZ512x512.Name = "_rbGZ512x512";
            this._rbGZ512x512.TabStop = true;
            this._rbGZ512x512.UseVisualStyleBackColor = true;
            this._rbGZ512x512.CheckedChanged += new System.EventHandler(this.Radio_CheckChanged);
            // 
            // _rbGZUserDefined
            // 
            this._rbGZUserDefined.AccessibleDescription = null;
            this._rbGZUserDefined.AccessibleName = null;
            resources.ApplyResources(this._rbGZUserDefined, "_rbGZUserDefined");
            this._rbGZUserDefined.BackgroundImage = null;
            this._rbGZUserDefined.Font = null;
            this._rbGZUserDefined.Name = "_rbGZUserDefined";
            this._rbGZUserDefined.TabStop = true;
            this._rbGZUserDefined.UseVisualStyleBackColor = true;
            this._rbGZUserDefined.CheckedChanged += new System.EventHandler(this.Radio_CheckChanged);
            // 
            // WW2WizardLPanelStepTerritory
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._gbUserSettings);
            this.Controls.Add(this._gbStandardTerritory);
            this.Font = null;
            this.Name = "WW2WizardLPanelStepTerritory";
            this._gbUserSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._nudHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudY)).EndInit();
            this._gbStandardTerritory.ResumeLayout(false);
            this._gbStandardTerritory.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
