/*
 * A wizard panel that edits the final step's folder name, mission name, mission description and
 * task name, and tells its owner whenever any of these texts changes. CopyToControls loads an INFO
 * into the text boxes with notifications muted, then sends one notification of its own.
 * CopyFromControls writes the boxes and the stored task-name flag back into an INFO. The flag from
 * the INFO decides whether the task-name box and its label are visible.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MissionGen.WizardLogic;

namespace MissionGen.Forms
{
    public class WW2WizardLPanelStepFinal : UserControl
    {
        private readonly IStepFinalWW2WizardForForm _owner;
        /// <summary>
        /// Set while CopyToControls fills the boxes, so each Text assignment does not raise its own
        /// owner notification.
        /// </summary>
        private bool _lockTextNotify = false;
        /// <summary>
        /// Kept from the last loaded INFO and handed back by CopyFromControls unchanged, because no
        /// control on this panel edits it.
        /// </summary>
        private bool _showTaskName;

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

        private System.Windows.Forms.TextBox _txtbDirName;
        private System.Windows.Forms.Label _lblMissionDescription;
        private System.Windows.Forms.Label _lblDirName;
        private System.Windows.Forms.TextBox _txtbMissionDescription;
        private System.Windows.Forms.TextBox _txtbSubmissionDescription;
        private System.Windows.Forms.Label _lblSubmissionDescription;
        private System.Windows.Forms.TextBox _txtbMissionName;
        private System.Windows.Forms.Label _lblMissionName;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardLPanelStepFinal));
            this._txtbDirName = new System.Windows.Forms.TextBox();
            this._lblMissionDescription = new System.Windows.Forms.Label();
            this._lblDirName = new System.Windows.Forms.Label();
            this._txtbMissionDescription = new System.Windows.Forms.TextBox();
            this._txtbSubmissionDescription = new System.Windows.Forms.TextBox();
            this._lblSubmissionDescription = new System.Windows.Forms.Label();
            this._txtbMissionName = new System.Windows.Forms.TextBox();
            this._lblMissionName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _txtbDirName
            // 
            this._txtbDirName.AccessibleDescription = null;
            this._txtbDirName.AccessibleName = null;
            resources.ApplyResources(this._txtbDirName, "_txtbDirName");
            this._txtbDirName.BackgroundImage = null;
            this._txtbDirName.Font = null;
            this._txtbDirName.Name = "_txtbDirName";
            this._txtbDirName.TextChanged += new System.EventHandler(this.Txtb_TextChanged);
            // 
            // _lblMissionDescription
            // 
            this._lblMissionDescription.AccessibleDescription = null;
            this._lblMissionDescription.AccessibleName = null;
            resources.ApplyResources(this._lblMissionDescription, "_lblMissionDescription");
            this._lblMissionDescription.Font = null;
            this._lblMissionDescription.Name = "_lblMissionDescription";
            // 
            // _lblDirName
            // 
            this._lblDirName.AccessibleDescription = null;
            this._lblDirName.AccessibleName = null;
            resources.ApplyResources(this._lblDirName, "_lblDirName");
            this._lblDirName.Font = null;
            this._lblDirName.Name = "_lblDirName";
            // 
            // _txtbMissionDescription
            // 
            this._txtbMissionDescription.AccessibleDescription = null;
            this._txtbMissionDescription.AccessibleName = null;
            resources.ApplyResources(this._txtbMissionDescription, "_txtbMissionDescription");
            this._txtbMissionDescription.BackgroundImage = null;
            this._txtbMissionDescription.Font = null;
            this._txtbMissionDescription.Name = "_txtbMissionDescription";
            this._txtbMissionDescription.TextChanged += new System.EventHandler(this.Txtb_TextChanged);
            // 
            // _txtbSubmissionDescription
            // 
            this._txtbSubmissionDescription.AccessibleDescription = null;
            this._txtbSubmissionDescription.AccessibleName = null;
            resources.ApplyResources(this._txtbSubmissionDescription, "_txtbSubmissionDescription");
            this._txtbSubmissionDescription.BackgroundImage = null;
            this._txtbSubmissionDescription.Font = null;
            this._txtbSubmissionDescription.Name = "_txtbSubmissionDescription";
            this._txtbSubmissionDescription.TextChanged += new System.EventHandler(this.Txtb_TextChanged);
            // 
            // _lblSubmissionDescription
            // 
            this._lblSubmissionDescription.AccessibleDescription = null;
            this._lblSubmissionDescription.AccessibleName = null;
            resources.ApplyResources(this._lblSubmissionDescription, "_lblSubmissionDescription");
            this._lblSubmissionDescription.Font = null;
            this._lblSubmissionDescription.Name = "_lblSubmissionDescription";
            // 
            // _txtbMissionName
            // 
            this._txtbMissionName.AccessibleDescription = null;
            this._txtbMissionName.AccessibleName = null;
            resources.ApplyResources(this._txtbMissionName, "_txtbMissionName");
            this._txtbMissionName.BackgroundImage = null;
            this._txtbMissionName.Font = null;
            this._txtbMissionName.Name = "_txtbMissionName";
            this._txtbMissionName.TextChanged += new System.EventHandler(this.Txtb_TextChanged);
            // 
            // _lblMissionName
            // 
            this._lblMissionName.AccessibleDescription = null;
            this._lblMissionName.AccessibleName = null;
            resources.ApplyResources(this._lblMissionName, "_lblMissionName");
            this._lblMissionName.Font = null;
            this._lblMissionName.Name = "_lblMissionName";
            // 
            // WW2WizardLPanelStepFinal
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._txtbMissionName);
            this.Controls.Add(this._lblMissionName);
            this.Controls.Add(this._txtbSubmissionDescription);
            this.Controls.Add(this._lblSubmissionDescription);
            this.Controls.Add(this._txtbMissionDescription);
            this.Controls.Add(this._txtbDirName);
            this.Controls.Add(this._lblMissionDescription);
            this.Controls.Add(this._lblDirName);
            this.Font = null;
            this.Name = "WW2WizardLPanelStepFinal";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public WW2WizardLPanelStepFinal(IStepFinalWW2WizardForForm owner)
        {
            _owner = owner;
            InitializeComponent();
        }

        /// <summary>
        /// Focuses the folder-name box and selects all its text, so typing replaces the current
        /// name.
        /// </summary>
        public void SelectMainElement()
        {
            _txtbDirName.Select();
            _txtbDirName.SelectAll();
        }

        public void CopyToControls(INFO info)
        {
            // Muting happens before any Text assignment; the finally block clears it even if an
            // assignment throws.
            _lockTextNotify = true;
            try
            {
                _showTaskName = info._showTaskName;
                _txtbDirName.Text = info._dirName;
                _txtbMissionName.Text = info._missionName;
                _txtbMissionDescription.Text = info._missionDescription;
                _txtbSubmissionDescription.Text = info._taskName;
                _txtbSubmissionDescription.Visible = _showTaskName;
                _lblSubmissionDescription.Visible = _showTaskName;
            }
            finally
            {
                _lockTextNotify = false;
            }
            // Runs after the mute is released, so the owner gets exactly one notification per
            // load, whether or not any text actually changed.
            Txtb_TextChanged(this, EventArgs.Empty);
        }

        public void CopyFromControls(INFO result)
        {
            result._dirName = _txtbDirName.Text;
            result._missionName = _txtbMissionName.Text;
            result._missionDescription = _txtbMissionDescription.Text;
            // The task name is copied even when its box is hidden.
            result._taskName = _txtbSubmissionDescription.Text;
            result._showTaskName = _showTaskName;
        }

        private void Txtb_TextChanged(object sender, EventArgs e)
        {
            // Skips the owner while CopyToControls is loading values.
            if (_lockTextNotify)
                return;
            _owner.OnMissionInfoChanged();
        }

        /// <summary>
        /// Plain data holder passed between the owner and this panel; fields are read and written
        /// directly.
        /// </summary>
        public class INFO
        {
            public string _dirName;
            public string _missionName;
            public string _missionDescription;
            public string _taskName;
            public bool _showTaskName;
        }
    }
}
