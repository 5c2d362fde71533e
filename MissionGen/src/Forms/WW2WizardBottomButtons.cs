/*
 * Provides a bar of Back, Next and Exit buttons whose clicks are passed on to the owner's
 * handlers. The requested enabled state of Back and Next is kept apart from a map-loading lock.
 * Every setter works both out again from those flags, so releasing the lock brings back what was
 * last asked for.
 */
namespace MissionGen.Forms
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Back / Next / Exit button bar of the wizard steps before the final one. Each button only
    /// forwards its click to the owner, which decides what the action does.
    /// </summary>
    public class WW2WizardBottomButtons : WW2WizardBottomButtonsBase
    {
        /// <summary>
        /// These are the requested states, not the buttons' actual ones, and both start enabled.
        /// </summary>
        private bool _backBtnEnabled = true;
        private bool _nextBtnEnabled = true;
        private bool _lockedToLoadMap;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _btnBack;
        private System.Windows.Forms.Button _btnNext;
        private System.Windows.Forms.Button _btnExit;

        public WW2WizardBottomButtons(MissionGen.WizardLogic.IWW2WizardInterfaceForForm owner) : base(owner)
        {
            // This must run before any setter, because UpdateBtnsEnableState uses the button
            // fields it creates.
            InitializeComponent();
        }

        /// <summary>
        /// The Exit button, whose DialogResult is set to Cancel when the buttons are built.
        /// </summary>
        public override System.Windows.Forms.Button CancelButton
        {
            get
            {
                return _btnExit;
            }
        }

        public bool BackBtnEnabled
        {
            set
            {
                _backBtnEnabled = value;
                UpdateBtnsEnableState();
            }
        }

        public bool NextBtnEnabled
        {
            set
            {
                _nextBtnEnabled = value;
                UpdateBtnsEnableState();
            }
        }

        /// <summary>
        /// While a map loads Back and Next are disabled; afterwards they take the states last set.
        /// </summary>
        public bool LockedToLoadMap
        {
            set
            {
                _lockedToLoadMap = value;
                UpdateBtnsEnableState();
            }
        }

        private void UpdateBtnsEnableState()
        {
            // For example, if Next is requested on while a map loads, it stays disabled. Once
            // LockedToLoadMap is set to false, it becomes enabled again.
            _btnBack.Enabled = _backBtnEnabled && !_lockedToLoadMap;
            _btnNext.Enabled = _nextBtnEnabled && !_lockedToLoadMap;
        }

        private void BtnBack_Click(object sender, EventArgs e)
        {
            _owner.OnBackButtonPressed();
        }

        private void BtnNext_Click(object sender, EventArgs e)
        {
            _owner.OnNextButtonPressed();
        }

        private void BtnExit_Click(object sender, EventArgs e)
        {
            _owner.OnExitButtonPressed();
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardBottomButtons));
            this._btnBack = new System.Windows.Forms.Button();
            this._btnNext = new System.Windows.Forms.Button();
            this._btnExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _btnBack
            // 
            resources.ApplyResources(this._btnBack, "_btnBack");
            this._btnBack.Name = "_btnBack";
            this._btnBack.UseVisualStyleBackColor = true;
            this._btnBack.Click += new System.EventHandler(this.BtnBack_Click);
            // 
            // _btnNext
            // 
            resources.ApplyResources(this._btnNext, "_btnNext");
            this._btnNext.Name = "_btnNext";
            this._btnNext.UseVisualStyleBackColor = true;
            this._btnNext.Click += new System.EventHandler(this.BtnNext_Click);
            // 
            // _btnExit
            // 
            resources.ApplyResources(this._btnExit, "_btnExit");
            this._btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnExit.Name = "_btnExit";
            this._btnExit.UseVisualStyleBackColor = true;
            this._btnExit.Click += new System.EventHandler(this.BtnExit_Click);
            // 
            // WW2WizardBottomButtons
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnBack);
            this.Controls.Add(this._btnNext);
            this.Controls.Add(this._btnExit);
            this.Name = "WW2WizardBottomButtons";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
