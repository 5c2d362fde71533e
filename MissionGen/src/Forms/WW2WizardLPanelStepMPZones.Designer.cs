using MissionGen.Forms.FormTools;

namespace MissionGen.Forms
{
    partial class WW2WizardLPanelStepMPZones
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
            if(disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WW2WizardLPanelStepMPZones));
            this._gbSpawnZones = new System.Windows.Forms.GroupBox();
            this._lstbZones = new System.Windows.Forms.ListBox();
            this._lstvArmies = new System.Windows.Forms.ListView();
            this._clmnArmyName = new System.Windows.Forms.ColumnHeader();
            this._lblArmies = new System.Windows.Forms.Label();
            this._lblZones = new System.Windows.Forms.Label();
            this._lblDirection = new System.Windows.Forms.Label();
            this._nudDirection = new System.Windows.Forms.NumericUpDown();
            this._lblY = new System.Windows.Forms.Label();
            this._nudY = new System.Windows.Forms.NumericUpDown();
            this._lblX = new System.Windows.Forms.Label();
            this._nudX = new System.Windows.Forms.NumericUpDown();
            this._btnArmyRemove = new System.Windows.Forms.Button();
            this._btnArmyAdd = new System.Windows.Forms.Button();
            this._btnZoneRemove = new System.Windows.Forms.Button();
            this._btnZoneAdd = new System.Windows.Forms.Button();
            this._gbGroups = new System.Windows.Forms.GroupBox();
            this._rbAlliance2 = new System.Windows.Forms.RadioButton();
            this._rbAlliance1 = new System.Windows.Forms.RadioButton();
            this._gbSpawnZones.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudDirection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudX)).BeginInit();
            this._gbGroups.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbSpawnZones
            // 
            resources.ApplyResources(this._gbSpawnZones, "_gbSpawnZones");
            this._gbSpawnZones.Controls.Add(this._lstbZones);
            this._gbSpawnZones.Controls.Add(this._lstvArmies);
            this._gbSpawnZones.Controls.Add(this._lblArmies);
            this._gbSpawnZones.Controls.Add(this._lblZones);
            this._gbSpawnZones.Controls.Add(this._lblDirection);
            this._gbSpawnZones.Controls.Add(this._nudDirection);
            this._gbSpawnZones.Controls.Add(this._lblY);
            this._gbSpawnZones.Controls.Add(this._nudY);
            this._gbSpawnZones.Controls.Add(this._lblX);
            this._gbSpawnZones.Controls.Add(this._nudX);
            this._gbSpawnZones.Controls.Add(this._btnArmyRemove);
            this._gbSpawnZones.Controls.Add(this._btnArmyAdd);
            this._gbSpawnZones.Controls.Add(this._btnZoneRemove);
            this._gbSpawnZones.Controls.Add(this._btnZoneAdd);
            this._gbSpawnZones.Name = "_gbSpawnZones";
            this._gbSpawnZones.TabStop = false;
            // 
            // _lstbZones
            // 
            this._lstbZones.FormattingEnabled = true;
            resources.ApplyResources(this._lstbZones, "_lstbZones");
            this._lstbZones.Name = "_lstbZones";
            this._lstbZones.SelectedIndexChanged += new System.EventHandler(this.LstbZones_SelectedIndexChanged);
            this._lstbZones.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LstbZones_KeyDown);
            // 
            // _lstvArmies
            // 
            resources.ApplyResources(this._lstvArmies, "_lstvArmies");
            this._lstvArmies.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._clmnArmyName});
            this._lstvArmies.FullRowSelect = true;
            this._lstvArmies.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._lstvArmies.HideSelection = false;
            this._lstvArmies.LabelEdit = true;
            this._lstvArmies.MultiSelect = false;
            this._lstvArmies.Name = "_lstvArmies";
            this._lstvArmies.UseCompatibleStateImageBehavior = false;
            this._lstvArmies.View = System.Windows.Forms.View.Details;
            this._lstvArmies.SelectedIndexChanged += new System.EventHandler(this.LstvArmies_SelectedIndexChanged);
            this._lstvArmies.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LstvArmies_MouseDoubleClick);
            this._lstvArmies.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LstvArmies_KeyDown);
            this._lstvArmies.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.LstvArmies_AfterLabelEdit);
            // 
            // _clmnArmyName
            // 
            resources.ApplyResources(this._clmnArmyName, "_clmnArmyName");
            // 
            // _lblArmies
            // 
            resources.ApplyResources(this._lblArmies, "_lblArmies");
            this._lblArmies.Name = "_lblArmies";
            // 
            // _lblZones
            // 
            resources.ApplyResources(this._lblZones, "_lblZones");
            this._lblZones.Name = "_lblZones";
            // 
            // _lblDirection
            // 
            resources.ApplyResources(this._lblDirection, "_lblDirection");
            this._lblDirection.Name = "_lblDirection";
            // 
            // _nudDirection
            // 
            resources.ApplyResources(this._nudDirection, "_nudDirection");
            this._nudDirection.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this._nudDirection.Minimum = new decimal(new int[] {
            9999,
            0,
            0,
            -2147483648});
            this._nudDirection.Name = "_nudDirection";
            this._nudDirection.ValueChanged += new System.EventHandler(this.NudDirection_ValueChanged);
            // 
            // _lblY
            // 
            resources.ApplyResources(this._lblY, "_lblY");
            this._lblY.Name = "_lblY";
            // 
            // _nudY
            // 
            resources.ApplyResources(this._nudY, "_nudY");
            this._nudY.Maximum = new decimal(new int[] {
            2048,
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
            // _nudX
            // 
            resources.ApplyResources(this._nudX, "_nudX");
            this._nudX.Maximum = new decimal(new int[] {
            2048,
            0,
            0,
            0});
            this._nudX.Name = "_nudX";
            this._nudX.ValueChanged += new System.EventHandler(this.NudX_ValueChanged);
            // 
            // _btnArmyRemove
            // 
            resources.ApplyResources(this._btnArmyRemove, "_btnArmyRemove");
            this._btnArmyRemove.Name = "_btnArmyRemove";
            this._btnArmyRemove.UseVisualStyleBackColor = true;
            this._btnArmyRemove.Click += new System.EventHandler(this.BtnArmyRemove_Click);
            // 
            // _btnArmyAdd
            // 
            resources.ApplyResources(this._btnArmyAdd, "_btnArmyAdd");
            this._btnArmyAdd.Name = "_btnArmyAdd";
            this._btnArmyAdd.UseVisualStyleBackColor = true;
            this._btnArmyAdd.Click += new System.EventHandler(this.BtnArmyAdd_Click);
            // 
            // _btnZoneRemove
            // 
            resources.ApplyResources(this._btnZoneRemove, "_btnZoneRemove");
            this._btnZoneRemove.Name = "_btnZoneRemove";
            this._btnZoneRemove.UseVisualStyleBackColor = true;
            this._btnZoneRemove.Click += new System.EventHandler(this.BtnZoneRemove_Click);
            // 
            // _btnZoneAdd
            // 
            resources.ApplyResources(this._btnZoneAdd, "_btnZoneAdd");
            this._btnZoneAdd.Name = "_btnZoneAdd";
            this._btnZoneAdd.UseVisualStyleBackColor = true;
            this._btnZoneAdd.Click += new System.EventHandler(this.BtnZoneAdd_Click);
            // 
            // _gbGroups
            // 
            resources.ApplyResources(this._gbGroups, "_gbGroups");
            this._gbGroups.Controls.Add(this._rbAlliance2);
            this._gbGroups.Controls.Add(this._rbAlliance1);
            this._gbGroups.Name = "_gbGroups";
            this._gbGroups.TabStop = false;
            // 
            // _rbAlliance2
            // 
            resources.ApplyResources(this._rbAlliance2, "_rbAlliance2");
            this._rbAlliance2.Name = "_rbAlliance2";
            this._rbAlliance2.UseVisualStyleBackColor = true;
            // 
            // _rbAlliance1
            // 
            resources.ApplyResources(this._rbAlliance1, "_rbAlliance1");
            this._rbAlliance1.Checked = true;
            this._rbAlliance1.Name = "_rbAlliance1";
            this._rbAlliance1.TabStop = true;
            this._rbAlliance1.UseVisualStyleBackColor = true;
            this._rbAlliance1.CheckedChanged += new System.EventHandler(this.RbGroups_SelectedIndexChanged);
            // 
            // WW2WizardLPanelStepMPZones
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gbSpawnZones);
            this.Controls.Add(this._gbGroups);
            this.Name = "WW2WizardLPanelStepMPZones";
            this._gbSpawnZones.ResumeLayout(false);
            this._gbSpawnZones.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudDirection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudX)).EndInit();
            this._gbGroups.ResumeLayout(false);
            this._gbGroups.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox _gbSpawnZones;
        private System.Windows.Forms.GroupBox _gbGroups;
        private System.Windows.Forms.Button _btnArmyRemove;
        private System.Windows.Forms.Button _btnArmyAdd;
        private System.Windows.Forms.Button _btnZoneRemove;
        private System.Windows.Forms.Button _btnZoneAdd;
        private System.Windows.Forms.Label _lblDirection;
        private System.Windows.Forms.NumericUpDown _nudDirection;
        private System.Windows.Forms.Label _lblY;
        private System.Windows.Forms.NumericUpDown _nudY;
        private System.Windows.Forms.Label _lblX;
        private System.Windows.Forms.NumericUpDown _nudX;
        private System.Windows.Forms.Label _lblArmies;
        private System.Windows.Forms.Label _lblZones;
        private System.Windows.Forms.ListView _lstvArmies;
        private System.Windows.Forms.ColumnHeader _clmnArmyName;
        private System.Windows.Forms.ListBox _lstbZones;
        private System.Windows.Forms.RadioButton _rbAlliance2;
        private System.Windows.Forms.RadioButton _rbAlliance1;
    }
}
