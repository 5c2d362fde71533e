namespace MissionGen.Forms
{
	partial class WW2WizardLPanelStepSupport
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
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardLPanelStepSupport));
            this._gbSupportSettings = new System.Windows.Forms.GroupBox();
            this._tudTime = new MissionGen.Forms.CustomControls.TimeUpDown();
            this._tudDelay = new MissionGen.Forms.CustomControls.TimeUpDown();
            this._lblType = new System.Windows.Forms.Label();
            this._cbType = new System.Windows.Forms.ComboBox();
            this._btnRemove = new System.Windows.Forms.Button();
            this._btnAdd = new System.Windows.Forms.Button();
            this._lblSupports = new System.Windows.Forms.Label();
            this._lstbSupports = new System.Windows.Forms.ListBox();
            this._lblTime = new System.Windows.Forms.Label();
            this._lblDelay = new System.Windows.Forms.Label();
            this._nudY = new System.Windows.Forms.NumericUpDown();
            this._lblX = new System.Windows.Forms.Label();
            this._lblY = new System.Windows.Forms.Label();
            this._nudX = new System.Windows.Forms.NumericUpDown();
            this._gbChooseArmy = new System.Windows.Forms.GroupBox();
            this._cbArmyNumber = new System.Windows.Forms.ComboBox();
            this._lblArmyNumber = new System.Windows.Forms.Label();
            this._gbSupportSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tudTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tudDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudX)).BeginInit();
            this._gbChooseArmy.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbSupportSettings
            // 
            this._gbSupportSettings.Controls.Add(this._tudTime);
            this._gbSupportSettings.Controls.Add(this._tudDelay);
            this._gbSupportSettings.Controls.Add(this._lblType);
            this._gbSupportSettings.Controls.Add(this._cbType);
            this._gbSupportSettings.Controls.Add(this._btnRemove);
            this._gbSupportSettings.Controls.Add(this._btnAdd);
            this._gbSupportSettings.Controls.Add(this._lblSupports);
            this._gbSupportSettings.Controls.Add(this._lstbSupports);
            this._gbSupportSettings.Controls.Add(this._lblTime);
            this._gbSupportSettings.Controls.Add(this._lblDelay);
            this._gbSupportSettings.Controls.Add(this._nudY);
            this._gbSupportSettings.Controls.Add(this._lblX);
            this._gbSupportSettings.Controls.Add(this._lblY);
            this._gbSupportSettings.Controls.Add(this._nudX);
            resources.ApplyResources(this._gbSupportSettings, "_gbSupportSettings");
            this._gbSupportSettings.Name = "_gbSupportSettings";
            this._gbSupportSettings.TabStop = false;
            // 
            // _tudTime
            // 
            resources.ApplyResources(this._tudTime, "_tudTime");
            this._tudTime.Maximum = new decimal(new int[] {
            1259,
            0,
            0,
            0});
            this._tudTime.Name = "_tudTime";
            this._tudTime.SecondsOrMinutes = 0;
            this._tudTime.ValueChanged += new System.EventHandler(this.TudTime_ValueChanged);
            // 
            // _tudDelay
            // 
            resources.ApplyResources(this._tudDelay, "_tudDelay");
            this._tudDelay.Maximum = new decimal(new int[] {
            1259,
            0,
            0,
            0});
            this._tudDelay.Name = "_tudDelay";
            this._tudDelay.SecondsOrMinutes = 0;
            this._tudDelay.ValueChanged += new System.EventHandler(this.TudDelay_ValueChanged);
            // 
            // _lblType
            // 
            resources.ApplyResources(this._lblType, "_lblType");
            this._lblType.Name = "_lblType";
            // 
            // _cbType
            // 
            this._cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbType.FormattingEnabled = true;
            resources.ApplyResources(this._cbType, "_cbType");
            this._cbType.Name = "_cbType";
            this._cbType.Sorted = true;
            this._cbType.SelectedIndexChanged += new System.EventHandler(this.CbType_SelectedIndexChanged);
            // 
            // _btnRemove
            // 
            resources.ApplyResources(this._btnRemove, "_btnRemove");
            this._btnRemove.Name = "_btnRemove";
            this._btnRemove.UseVisualStyleBackColor = true;
            this._btnRemove.Click += new System.EventHandler(this.BtnRemove_Click);
            // 
            // _btnAdd
            // 
            resources.ApplyResources(this._btnAdd, "_btnAdd");
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.UseVisualStyleBackColor = true;
            this._btnAdd.Click += new System.EventHandler(this.BtnAdd_Click);
            // 
            // _lblSupports
            // 
            resources.ApplyResources(this._lblSupports, "_lblSupports");
            this._lblSupports.Name = "_lblSupports";
            // 
            // _lstbSupports
            // 
            this._lstbSupports.FormattingEnabled = true;
            resources.ApplyResources(this._lstbSupports, "_lstbSupports");
            this._lstbSupports.Name = "_lstbSupports";
            this._lstbSupports.SelectedIndexChanged += new System.EventHandler(this.LstbSupports_SelectedIndexChanged);
            this._lstbSupports.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LstbSupports_KeyDown);
            // 
            // _lblTime
            // 
            resources.ApplyResources(this._lblTime, "_lblTime");
            this._lblTime.Name = "_lblTime";
            // 
            // _lblDelay
            // 
            resources.ApplyResources(this._lblDelay, "_lblDelay");
            this._lblDelay.Name = "_lblDelay";
            // 
            // _nudY
            // 
            resources.ApplyResources(this._nudY, "_nudY");
            this._nudY.Maximum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._nudY.Name = "_nudY";
            this._nudY.ValueChanged += new System.EventHandler(this.NudY_ValueChanged);
            // 
            // _lblX
            // 
            resources.ApplyResources(this._lblX, "_lblX");
            this._lblX.Name = "_lblX";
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
            0,
            0,
            0,
            0});
            this._nudX.Name = "_nudX";
            this._nudX.ValueChanged += new System.EventHandler(this.NudX_ValueChanged);
            // 
            // _gbChooseArmy
            // 
            this._gbChooseArmy.Controls.Add(this._cbArmyNumber);
            this._gbChooseArmy.Controls.Add(this._lblArmyNumber);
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
            // _lblArmyNumber
            // 
            resources.ApplyResources(this._lblArmyNumber, "_lblArmyNumber");
            this._lblArmyNumber.Name = "_lblArmyNumber";
            // 
            // WW2WizardLPanelStepSupport
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gbSupportSettings);
            this.Controls.Add(this._gbChooseArmy);
            this.Name = "WW2WizardLPanelStepSupport";
            this._gbSupportSettings.ResumeLayout(false);
            this._gbSupportSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tudTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tudDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudX)).EndInit();
            this._gbChooseArmy.ResumeLayout(false);
            this.ResumeLayout(false);
        }

		#endregion

		private System.Windows.Forms.GroupBox _gbSupportSettings;
		private System.Windows.Forms.Label _lblType;
		private System.Windows.Forms.ComboBox _cbType;
		private System.Windows.Forms.Button _btnRemove;
		private System.Windows.Forms.Button _btnAdd;
		private System.Windows.Forms.Label _lblSupports;
		private System.Windows.Forms.ListBox _lstbSupports;
		private System.Windows.Forms.Label _lblTime;
		private System.Windows.Forms.Label _lblDelay;
		private System.Windows.Forms.NumericUpDown _nudY;
		private System.Windows.Forms.Label _lblX;
		private System.Windows.Forms.Label _lblY;
		private System.Windows.Forms.NumericUpDown _nudX;
		private System.Windows.Forms.GroupBox _gbChooseArmy;
		private System.Windows.Forms.ComboBox _cbArmyNumber;
		private System.Windows.Forms.Label _lblArmyNumber;
		private MissionGen.Forms.CustomControls.TimeUpDown _tudTime;
		private MissionGen.Forms.CustomControls.TimeUpDown _tudDelay;
	}
}
