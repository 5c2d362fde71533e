using MissionGen.Objects;
using MissionGen.WizardLogic;
using System;
using System.Windows.Forms;

namespace MissionGen.Forms
{
    /// <summary>
    /// User control for MissionTypeWizard.LPanelStepMisType.
    /// Used to input mission type and victory conditions.
    /// </summary>
    public class WW2WizardLPanelStepMisType : UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>See InitializeComponent().</summary>
        private System.Windows.Forms.GroupBox _gbWinConditions;

        /// <summary>See InitializeComponent().</summary>
        private System.Windows.Forms.GroupBox _gbGameType;

        /// <summary>See InitializeComponent().</summary>
        private MissionGen.Forms.CustomControls.TimeUpDown _tudTimeLimit;

        /// <summary>See InitializeComponent().</summary>
        private System.Windows.Forms.RadioButton _rbGTypeMPAttackDefend;

        /// <summary>See InitializeComponent().</summary>
        private System.Windows.Forms.RadioButton _rbGTypeSPDefend;

        /// <summary>See InitializeComponent().</summary>
        private System.Windows.Forms.RadioButton _rbGTypeSPAttack;

        /// <summary>See InitializeComponent().</summary>
        private System.Windows.Forms.CheckBox _chbTimeLimited;

        /// <summary>
        /// The wizard.
        /// </summary>
        private readonly IStepMisTypeWW2WizardForForm _owner;

        /// <summary>
        /// Min value for the time limit (in seconds).
        /// </summary>
        private readonly int _minTimeLimit;

        /// <summary>
        /// Max value for the time limit (in seconds).
        /// </summary>
        private readonly int _maxTimeLimit;

        /// <summary>
        /// Default value for the time limit (in seconds).
        /// </summary>
        private readonly int _defTimeLimit;

        /// <summary>
        /// A flag indicating that CopyToControls() is in progress 
        /// and _owner.OnInfoChanged() should not be called on
        /// controls events.
        /// </summary>
        private bool _lockControlsHandlers;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardLPanelStepMisType));
            this._gbWinConditions = new System.Windows.Forms.GroupBox();
            this._chbTimeLimited = new System.Windows.Forms.CheckBox();
            this._tudTimeLimit = new MissionGen.Forms.CustomControls.TimeUpDown();
            this._gbGameType = new System.Windows.Forms.GroupBox();
            this._rbGTypeMPAttackDefend = new System.Windows.Forms.RadioButton();
            this._rbGTypeSPDefend = new System.Windows.Forms.RadioButton();
            this._rbGTypeSPAttack = new System.Windows.Forms.RadioButton();
            this._gbWinConditions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tudTimeLimit)).BeginInit();
            this._gbGameType.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbWinConditions
            // 
            this._gbWinConditions.Controls.Add(this._chbTimeLimited);
            this._gbWinConditions.Controls.Add(this._tudTimeLimit);
            resources.ApplyResources(this._gbWinConditions, "_gbWinConditions");
            this._gbWinConditions.Name = "_gbWinConditions";
            this._gbWinConditions.TabStop = false;
            // 
            // _chbTimeLimited
            // 
            resources.ApplyResources(this._chbTimeLimited, "_chbTimeLimited");
            this._chbTimeLimited.Name = "_chbTimeLimited";
            this._chbTimeLimited.UseVisualStyleBackColor = true;
            this._chbTimeLimited.CheckedChanged += new System.EventHandler(this.ChbTimeLimited_CheckedChanged);
            // 
            // _tudTimeLimit
            // 
            resources.ApplyResources(this._tudTimeLimit, "_tudTimeLimit");
            this._tudTimeLimit.Name = "_tudTimeLimit";
            this._tudTimeLimit.SecondsOrMinutes = 0;
            this._tudTimeLimit.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._tudTimeLimit.X_XXStyle = false;
            // 
            // _gbGameType
            // 
            this._gbGameType.Controls.Add(this._rbGTypeMPAttackDefend);
            this._gbGameType.Controls.Add(this._rbGTypeSPDefend);
            this._gbGameType.Controls.Add(this._rbGTypeSPAttack);
            resources.ApplyResources(this._gbGameType, "_gbGameType");
            this._gbGameType.Name = "_gbGameType";
            this._gbGameType.TabStop = false;
            // 
            // _rbGTypeMPAttackDefend
            // 
            resources.ApplyResources(this._rbGTypeMPAttackDefend, "_rbGTypeMPAttackDefend");
            this._rbGTypeMPAttackDefend.Name = "_rbGTypeMPAttackDefend";
            this._rbGTypeMPAttackDefend.TabStop = true;
            this._rbGTypeMPAttackDefend.UseVisualStyleBackColor = true;
            this._rbGTypeMPAttackDefend.CheckedChanged += new System.EventHandler(this.RbGType_CheckedChanged);
            // 
            // _rbGTypeSPDefend
            // 
            resources.ApplyResources(this._rbGTypeSPDefend, "_rbGTypeSPDefend");
            this._rbGTypeSPDefend.Name = "_rbGTypeSPDefend";
            this._rbGTypeSPDefend.TabStop = true;
            this._rbGTypeSPDefend.UseVisualStyleBackColor = true;
            this._rbGTypeSPDefend.CheckedChanged += new System.EventHandler(this.RbGType_CheckedChanged);
            // 
            // _rbGTypeSPAttack
            // 
            resources.ApplyResources(this._rbGTypeSPAttack, "_rbGTypeSPAttack");
            this._rbGTypeSPAttack.Name = "_rbGTypeSPAttack";
            this._rbGTypeSPAttack.TabStop = true;
            this._rbGTypeSPAttack.UseVisualStyleBackColor = true;
            this._rbGTypeSPAttack.CheckedChanged += new System.EventHandler(this.RbGType_CheckedChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gbWinConditions);
            this.Controls.Add(this._gbGameType);
            this.Name = "WW2WizardLPanelStepMisType";
            this._gbWinConditions.ResumeLayout(false);
            this._gbWinConditions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tudTimeLimit)).EndInit();
            this._gbGameType.ResumeLayout(false);
            this._gbGameType.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">The wizard (the owner).</param>
        /// <param name="minTimeLimit">See _minTimeLimit.</param>
        /// <param name="maxTimeLimit">See _maxTimeLimit.</param>
        /// <param name="defTimeLimit">See _defTimeLimit.</param>
        public WW2WizardLPanelStepMisType(IStepMisTypeWW2WizardForForm owner,
            int minTimeLimit, int maxTimeLimit, int defTimeLimit)
        {
            _owner = owner;
            _minTimeLimit = minTimeLimit;
            _maxTimeLimit = maxTimeLimit;
            _defTimeLimit = defTimeLimit;

            // The owner and the limits are assigned before InitializeComponent, so any handler
            // raised while resources are applied already finds them set.
            InitializeComponent();
        }

        #region CopyToControls, CopyFromControls, SelectMainElement

        /// <summary>
        /// Sets controls on this panel to values from the specified info structure.
        /// 
        /// <para>
        /// In fact it's not a controls but some user controls -
        /// check boxes, radio buttons, etc.
        /// </para>
        /// </summary>
        public void CopyToControls(Info src)
        {
            // While set, the control event handlers return early, so the values written below do
            // not reach _owner.OnInfoChanged(). The finally block clears the flag even when an
            // unknown mission type throws.
            _lockControlsHandlers = true;
            try
            {
                switch (src._missionType)
                {
                    case MissionType.Types.SINGLE_PLAYER_ATTACK:
                        _rbGTypeSPAttack.Checked = true;
                        break;
                    case MissionType.Types.SINGLE_PLAYER_DEFEND:
                        _rbGTypeSPDefend.Checked = true;
                        break;
                    case MissionType.Types.MULTIPLAYER_ATTACK_DEFEND:
                        _rbGTypeMPAttackDefend.Checked = true;
                        break;
                    default:
                        // The src argument must hold one of the three mission types this panel
                        // offers.
                        throw new ArgumentException("src._missionType: unknown value " +
                            src._missionType);
                }

                // Any negative limit means no limit. CopyFromControls writes -1 for this, and zero
                // still counts as a limit.
                bool timeLimited = (src._timeLimit >= 0);
                _chbTimeLimited.Checked = timeLimited;
                // Called directly because ChbTimeLimited_CheckedChanged returns early while the
                // flag is set, and it does not fire at all when Checked already had this value.
                UpdateTimeLimitEnabled(timeLimited);
                if (timeLimited)
                {
                    // This runs after UpdateTimeLimitEnabled, which sets the range and resets
                    // Value to _defTimeLimit, so the stored limit is applied last.
                    _tudTimeLimit.SecondsOrMinutes = src._timeLimit;
                }
            }
            finally
            {
                _lockControlsHandlers = false;
            }
        }

        /// <summary>
        /// Saves inputs of this panel's controls (user controls,
        /// not MissionGen.Forms.CustomControls.WizardControl) to the
        /// specified info structure.
        /// </summary>
        public void CopyFromControls(Info dst)
        {
            if (_rbGTypeSPAttack.Checked)
            {
                dst._missionType = MissionType.Types.SINGLE_PLAYER_ATTACK;
            }
            else if (_rbGTypeSPDefend.Checked)
            {
                dst._missionType = MissionType.Types.SINGLE_PLAYER_DEFEND;
            }
            else if (_rbGTypeMPAttackDefend.Checked)
            {
                dst._missionType = MissionType.Types.MULTIPLAYER_ATTACK_DEFEND;
            }
            else
            {
                // This happens only when no game type button is checked, such as before
                // CopyToControls has set one.
                throw new InvalidOperationException("Unexpected game type controls state " +
                    "(all radio buttons are unchecked");
            }

            if (_chbTimeLimited.Checked)
            {
                dst._timeLimit = _tudTimeLimit.SecondsOrMinutes;
            }
            else
            {
                // This is the no-limit marker that CopyToControls reads back as any negative
                // value.
                dst._timeLimit = -1;
            }
        }

        /// <summary>
        /// Selects (for input focus) the most logical GUI element on this panel.
        /// </summary>
        public void SelectMainElement()
        {
            // Focus goes to the checked game type button. This has the same precondition as
            // CopyFromControls: exactly one of them must be checked.
            if (_rbGTypeSPAttack.Checked)
            {
                _rbGTypeSPAttack.Select();
            }
            else if (_rbGTypeSPDefend.Checked)
            {
                _rbGTypeSPDefend.Select();
            }
            else if (_rbGTypeMPAttackDefend.Checked)
            {
                _rbGTypeMPAttackDefend.Select();
            }
            else
            {
                throw new InvalidOperationException("None of _rbGType* controls is checked");
            }
        }

        #endregion

        #region Controls event handlers

        /// <summary>
        /// Called when _chbTimeLimited.CheckedChanged event occurs.
        /// </summary>
        private void ChbTimeLimited_CheckedChanged(object sender, EventArgs e)
        {
            if (_lockControlsHandlers) return;

            // Each time the user checks the box, the range is set again and Value goes back to
            // _defTimeLimit, so a value typed earlier is not kept.
            UpdateTimeLimitEnabled(_chbTimeLimited.Checked);
            _owner.OnInfoChanged();
        }

        /// <summary>
        /// Called when _chbDestroyVehicles.CheckedChanged event occurs.
        /// </summary>
        private void ChbDestroyVehicles_CheckedChanged(object sender, EventArgs e)
        {
            if (_lockControlsHandlers) return;

            _owner.OnInfoChanged();
        }

        /// <summary>
        /// Called when _chbDestroyInfantry.CheckedChanged event occurs.
        /// </summary>
        private void ChbDestroyInfantry_CheckedChanged(object sender, EventArgs e)
        {
            if (_lockControlsHandlers) return;

            _owner.OnInfoChanged();
        }

        /// <summary>
        /// Called when one of GTypes radio buttons (_rbGType*) 
        /// Checked property changes to true or false.
        /// </summary>
        private void RbGType_CheckedChanged(object sender, EventArgs e)
        {
            if (_lockControlsHandlers) return;

            RadioButton radioButton = (RadioButton)sender;
            // Switching between radio buttons in the same group box also raises CheckedChanged on
            // the button being unchecked. Ignoring that event gives one OnInfoChanged call per
            // switch.
            if (!radioButton.Checked) return;  // Ignore unchecking events

            _owner.OnInfoChanged();
        }

        #endregion

        /// <summary>
        /// Updates _tudTimeLimit to match specified state of _chbTimeLimited.
        /// </summary>
        /// <param name="timeLimited">Current CheckState of _chbTimeLimited.</param>
        private void UpdateTimeLimitEnabled(bool timeLimited)
        {
            if (timeLimited)
            {
                // The range is set only while the box is checked. The limits are in seconds.
                _tudTimeLimit.Minimum = _minTimeLimit;
                _tudTimeLimit.Maximum = _maxTimeLimit;
                _tudTimeLimit.Value = _defTimeLimit;
                _tudTimeLimit.Enabled = true;
            }
            else
            {
                // With the box unchecked the range collapses to zero and the control is disabled.
                // CopyFromControls does not read it in this state.
                _tudTimeLimit.Minimum = 0;
                _tudTimeLimit.Maximum = 0;
                _tudTimeLimit.Enabled = false;
            }
        }

        /// <summary>
        /// Input of CopyToControls, output of CopyFromControls.
        /// </summary>
        public class Info
        {
            public MissionType.Types _missionType;
            public bool _destroyInfantry;
            public bool _destroyVehicles;
            /// <summary>
            /// In seconds.
            /// </summary>
            public int _timeLimit;
        }
    }
}
