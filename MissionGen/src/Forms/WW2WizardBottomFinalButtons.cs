/*
 * A button strip for the wizard's final step, built on the wizard's bottom-button base, that holds
 * five buttons: back, exit, save and exit, save and launch the editor, and save and launch the
 * game. Each button's click is passed to the matching method on the owner interface, which the
 * constructor hands to the base class. Two write-only flags, one for saving and one for running
 * the game, are stored and then combined by UpdateBtnsEnableState after every set. Exit also
 * serves as the cancel button. Text and layout come from the resources applied in
 * InitializeComponent.
 */
namespace MissionGen.Forms
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class WW2WizardBottomFinalButtons : WW2WizardBottomButtonsBase
    {
        /// <summary>
        /// These flags take effect only through UpdateBtnsEnableState, because the setters are the
        /// only way to change them.
        /// </summary>
        private bool _saveBtnsEnabled;
        private bool _runGameBtnEnabled;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _btnBack;
        private System.Windows.Forms.Button _btnSaveAndLaunchTheGame;
        private System.Windows.Forms.Button _btnExit;
        private System.Windows.Forms.Button _btnSaveAndExit;
        private System.Windows.Forms.Button _btnSaveAndLaunchTheEditor;

        public WW2WizardBottomFinalButtons(MissionGen.WizardLogic.IWW2WizardInterfaceForForm owner) : base(owner)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes exit as the cancel button; InitializeComponent gives it DialogResult.Cancel, so
        /// the dialog result is Cancel when it is used that way.
        /// </summary>
        public override System.Windows.Forms.Button CancelButton
        {
            get
            {
                return _btnExit;
            }
        }

        public bool SaveBtnsEnabled
        {
            set
            {
                _saveBtnsEnabled = value;
                UpdateBtnsEnableState();
            }
        }

        public bool RunGameBtnEnabled
        {
            set
            {
                _runGameBtnEnabled = value;
                UpdateBtnsEnableState();
            }
        }

        /// <summary>
        /// Recomputes all three save buttons from both flags, so it does not matter which setter is
        /// called first. For example, save true and run-game false leaves the editor and
        /// save-and-exit buttons enabled and launch-the-game disabled. Back and exit are not
        /// touched here.
        /// </summary>
        private void UpdateBtnsEnableState()
        {
            _btnSaveAndLaunchTheGame.Enabled = _saveBtnsEnabled && _runGameBtnEnabled;
            _btnSaveAndLaunchTheEditor.Enabled = _saveBtnsEnabled;
            _btnSaveAndExit.Enabled = _saveBtnsEnabled;
        }

        private void BtnSaveAndExit_Click(object sender, EventArgs e)
        {
            _owner.OnSaveAndExitButtonPressed();
        }

        private void BtnSaveAndLaunchTheEditor_Click(object sender, EventArgs e)
        {
            _owner.OnSaveAndLaunchTheEditorButtonPressed();
        }

        private void BtnBack_Click(object sender, EventArgs e)
        {
            _owner.OnBackButtonPressed();
        }

        private void BtnSaveAndLaunchTheGame_Click(object sender, EventArgs e)
        {
            _owner.OnSaveAndLaunchTheGameButtonPressed();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardBottomFinalButtons));
            this._btnBack = new System.Windows.Forms.Button();
            this._btnSaveAndLaunchTheGame = new System.Windows.Forms.Button();
            this._btnExit = new System.Windows.Forms.Button();
            this._btnSaveAndExit = new System.Windows.Forms.Button();
            this._btnSaveAndLaunchTheEditor = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _btnBack
            // 
            this._btnBack.AccessibleDescription = null;
            this._btnBack.AccessibleName = null;
            resources.ApplyResources(this._btnBack, "_btnBack");
            this._btnBack.BackgroundImage = null;
            this._btnBack.Font = null;
            this._btnBack.Name = "_btnBack";
            this._btnBack.UseVisualStyleBackColor = true;
            this._btnBack.Click += new System.EventHandler(this.BtnBack_Click);
            // 
            // _btnSaveAndLaunchTheGame
            // 
            this._btnSaveAndLaunchTheGame.AccessibleDescription = null;
            this._btnSaveAndLaunchTheGame.AccessibleName = null;
            resources.ApplyResources(this._btnSaveAndLaunchTheGame, "_btnSaveAndLaunchTheGame");
            this._btnSaveAndLaunchTheGame.BackgroundImage = null;
            this._btnSaveAndLaunchTheGame.Font = null;
            this._btnSaveAndLaunchTheGame.Name = "_btnSaveAndLaunchTheGame";
            this._btnSaveAndLaunchTheGame.UseVisualStyleBackColor = true;
            this._btnSaveAndLaunchTheGame.Click += new System.EventHandler(this.BtnSaveAndLaunchTheGame_Click);
            // 
            // _btnExit
            // 
            this._btnExit.AccessibleDescription = null;
            this._btnExit.AccessibleName = null;
            resources.ApplyResources(this._btnExit, "_btnExit");
            this._btnExit.BackgroundImage = null;
            this._btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnExit.Font = null;
            this._btnExit.Name = "_btnExit";
            this._btnExit.UseVisualStyleBackColor = true;
            this._btnExit.Click += new System.EventHandler(this.BtnExit_Click);
            // 
            // _btnSaveAndExit
            // 
            this._btnSaveAndExit.AccessibleDescription = null;
            this._btnSaveAndExit.AccessibleName = null;
            resources.ApplyResources(this._btnSaveAndExit, "_btnSaveAndExit");
            this._btnSaveAndExit.BackgroundImage = null;
            this._btnSaveAndExit.Font = null;
            this._btnSaveAndExit.Name = "_btnSaveAndExit";
            this._btnSaveAndExit.UseVisualStyleBackColor = true;
            this._btnSaveAndExit.Click += new System.EventHandler(this.BtnSaveAndExit_Click);
            // 
            // _btnSaveAndLaunchTheEditor
            // 
            this._btnSaveAndLaunchTheEditor.AccessibleDescription = null;
            this._btnSaveAndLaunchTheEditor.AccessibleName = null;
            resources.ApplyResources(this._btnSaveAndLaunchTheEditor, "_btnSaveAndLaunchTheEditor");
            this._btnSaveAndLaunchTheEditor.BackgroundImage = null;
            this._btnSaveAndLaunchTheEditor.Font = null;
            this._btnSaveAndLaunchTheEditor.Name = "_btnSaveAndLaunchTheEditor";
            this._btnSaveAndLaunchTheEditor.UseVisualStyleBackColor = true;
            this._btnSaveAndLaunchTheEditor.Click += new System.EventHandler(this.BtnSaveAndLaunchTheEditor_Click);
            // 
            // WW2WizardBottomFinalButtons
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._btnSaveAndLaunchTheEditor);
            this.Controls.Add(this._btnSaveAndExit);
            this.Controls.Add(this._btnBack);
            this.Controls.Add(this._btnSaveAndLaunchTheGame);
            this.Controls.Add(this._btnExit);
            this.Font = null;
            this.Name = "WW2WizardBottomFinalButtons";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
