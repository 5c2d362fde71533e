namespace MissionGen.Forms
{
    partial class WW2WizardLPanelStepArmy
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardLPanelStepArmy));
            this._gbChooseArmy = new System.Windows.Forms.GroupBox();
            this._cbArmyNumber = new System.Windows.Forms.ComboBox();
            this._nudArmiesCount = new System.Windows.Forms.NumericUpDown();
            this._lblArmyNumber = new System.Windows.Forms.Label();
            this._lblArmiesCount = new System.Windows.Forms.Label();
            this._gbSelectedArmySettings = new System.Windows.Forms.GroupBox();
            this._cbCountry = new System.Windows.Forms.ComboBox();
            this._lblCountry = new System.Windows.Forms.Label();
            this._gbSetUpZone = new System.Windows.Forms.GroupBox();
            this._nudHeight = new System.Windows.Forms.NumericUpDown();
            this._lblHeight = new System.Windows.Forms.Label();
            this._nudWidth = new System.Windows.Forms.NumericUpDown();
            this._lblWidth = new System.Windows.Forms.Label();
            this._nudY = new System.Windows.Forms.NumericUpDown();
            this._lblY = new System.Windows.Forms.Label();
            this._nudX = new System.Windows.Forms.NumericUpDown();
            this._lblX = new System.Windows.Forms.Label();
            this._gbChooseArmy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudArmiesCount)).BeginInit();
            this._gbSelectedArmySettings.SuspendLayout();
            this._gbSetUpZone.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudX)).BeginInit();
            this.SuspendLayout();
            // 
            // _gbChooseArmy
            // 
            this._gbChooseArmy.Controls.Add(this._cbArmyNumber);
            this._gbChooseArmy.Controls.Add(this._nudArmiesCount);
            this._gbChooseArmy.Controls.Add(this._lblArmyNumber);
            this._gbChooseArmy.Controls.Add(this._lblArmiesCount);
            resources.ApplyResources(this._gbChooseArmy, "_gbChooseArmy");
            this._gbChooseArmy.Name = "_gbChooseArmy";
            this._gbChooseArmy.TabStop = false;
            // 
            // _cbArmyNumber
            // 
            this._cbArmyNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbArmyNumber.FormattingEnabled = true;
            resources.ApplyResources(this._cbArmyNumber, "_cbArmyNumber");
            this._cbArmyNumber.Name = "_cbArmyNumber";
            this._cbArmyNumber.SelectedIndexChanged += new System.EventHandler(this.CbArmyNumber_SelectedIndexChanged);
            // 
            // _nudArmiesCount
            // 
            resources.ApplyResources(this._nudArmiesCount, "_nudArmiesCount");
            this._nudArmiesCount.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this._nudArmiesCount.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this._nudArmiesCount.Name = "_nudArmiesCount";
            this._nudArmiesCount.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this._nudArmiesCount.ValueChanged += new System.EventHandler(this.NudArmiesCount_ValueChanged);
            // 
            // _lblArmyNumber
            // 
            resources.ApplyResources(this._lblArmyNumber, "_lblArmyNumber");
            this._lblArmyNumber.Name = "_lblArmyNumber";
            // 
            // _lblArmiesCount
            // 
            resources.ApplyResources(this._lblArmiesCount, "_lblArmiesCount");
            this._lblArmiesCount.Name = "_lblArmiesCount";
            // 
            // _gbSelectedArmySettings
            // 
            this._gbSelectedArmySettings.Controls.Add(this._cbCountry);
            this._gbSelectedArmySettings.Controls.Add(this._lblCountry);
            this._gbSelectedArmySettings.Controls.Add(this._gbSetUpZone);
            resources.ApplyResources(this._gbSelectedArmySettings, "_gbSelectedArmySettings");
            this._gbSelectedArmySettings.Name = "_gbSelectedArmySettings";
            this._gbSelectedArmySettings.TabStop = false;
            // 
            // _cbCountry
            // 
            this._cbCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbCountry.FormattingEnabled = true;
            resources.ApplyResources(this._cbCountry, "_cbCountry");
            this._cbCountry.Name = "_cbCountry";
            this._cbCountry.SelectedIndexChanged += new System.EventHandler(this.CbCountry_SelectedIndexChanged);
            // 
            // _lblCountry
            // 
            resources.ApplyResources(this._lblCountry, "_lblCountry");
            this._lblCountry.Name = "_lblCountry";
            // 
            // _gbSetUpZone
            // 
            this._gbSetUpZone.Controls.Add(this._nudHeight);
            this._gbSetUpZone.Controls.Add(this._lblHeight);
            this._gbSetUpZone.Controls.Add(this._nudWidth);
            this._gbSetUpZone.Controls.Add(this._lblWidth);
            this._gbSetUpZone.Controls.Add(this._nudY);
            this._gbSetUpZone.Controls.Add(this._lblY);
            this._gbSetUpZone.Controls.Add(this._nudX);
            this._gbSetUpZone.Controls.Add(this._lblX);
            resources.ApplyResources(this._gbSetUpZone, "_gbSetUpZone");
            this._gbSetUpZone.Name = "_gbSetUpZone";
            this._gbSetUpZone.TabStop = false;
            // 
            // _nudHeight
            // 
            resources.ApplyResources(this._nudHeight, "_nudHeight");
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
            this._nudHeight.ValueChanged += new System.EventHandler(this.NudHeight_ValueChanged);
            // 
            // _lblHeight
            // 
            resources.ApplyResources(this._lblHeight, "_lblHeight");
            this._lblHeight.Name = "_lblHeight";
            // 
            // _nudWidth
            // 
            resources.ApplyResources(this._nudWidth, "_nudWidth");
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
            this._nudWidth.ValueChanged += new System.EventHandler(this.NudWidth_ValueChanged);
            // 
            // _lblWidth
            // 
            resources.ApplyResources(this._lblWidth, "_lblWidth");
            this._lblWidth.Name = "_lblWidth";
            // 
            // _nudY
            // 
            resources.ApplyResources(this._nudY, "_nudY");
            this._nudY.Maximum = new decimal(new int[] {
            2046,
            0,
            0,
            0});
            this._nudY.Name = "_nudY";
            this._nudY.ValueChanged += new System.EventHandler(this.NudY_ValueChanged);
            // 
            // _lblY
            // 
            resources.ApplyResources(this._lblY, "_lblY");
            this._lblY.Name = "_lblY";
            // 
            // _nudX
            // 
            resources.ApplyResources(this._nudX, "_nudX");
            this._nudX.Maximum = new decimal(new int[] {
            2046,
            0,
            0,
            0});
            this._nudX.Name = "_nudX";
            this._nudX.ValueChanged += new System.EventHandler(this.NudX_ValueChanged);
            // 
            // _lblX
            // 
            resources.ApplyResources(this._lblX, "_lblX");
            this._lblX.Name = "_lblX";
            // 
            // WW2WizardLPanelStepArmy
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gbSelectedArmySettings);
            this.Controls.Add(this._gbChooseArmy);
            this.Name = "WW2WizardLPanelStepArmy";
            this._gbChooseArmy.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._nudArmiesCount)).EndInit();
            this._gbSelectedArmySettings.ResumeLayout(false);
            this._gbSetUpZone.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._nudHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudX)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox _gbChooseArmy;
        private System.Windows.Forms.GroupBox _gbSelectedArmySettings;
        private System.Windows.Forms.GroupBox _gbSetUpZone;
        private System.Windows.Forms.Label _lblArmyNumber;
        private System.Windows.Forms.Label _lblArmiesCount;
        private System.Windows.Forms.ComboBox _cbArmyNumber;
        private System.Windows.Forms.NumericUpDown _nudArmiesCount;
        private System.Windows.Forms.ComboBox _cbCountry;
        private System.Windows.Forms.Label _lblCountry;
        private System.Windows.Forms.NumericUpDown _nudX;
        private System.Windows.Forms.Label _lblX;
        private System.Windows.Forms.NumericUpDown _nudHeight;
        private System.Windows.Forms.Label _lblHeight;
        private System.Windows.Forms.NumericUpDown _nudWidth;
        private System.Windows.Forms.Label _lblWidth;
        private System.Windows.Forms.NumericUpDown _nudY;
        private System.Windows.Forms.Label _lblY;
    }
}
