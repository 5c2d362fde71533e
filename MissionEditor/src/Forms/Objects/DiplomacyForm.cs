/*
 * Shows and edits diplomatic relations between mission armies. Callers fill the list box through
 * AddArmyToList, and selecting an army there rebuilds the grid with every other game army and its
 * current status. Choosing a new status in the grid's drop-down editor raises SetValue, which
 * writes the relation to both armies. The selected army is kept in _curArmy, which the edit
 * handler relies on.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using Microsoft.Win32;
using System.ComponentModel;
using System.Data;

using MissionEditor.Objects;

using Editor.Windows.Forms;


#endregion

namespace MissionEditor.Forms.Objects
{
    public class DiplomacyForm : System.Windows.Forms.Form {
        /// <summary>
        /// Army whose relations the grid shows; null when nothing in the list box is a MissionArmy.
        /// </summary>
        private MissionArmy _curArmy;
        private DataTable m_tableDiplomacy;
        private Editor.Windows.Forms.BaseGrid m_baseGrid1;
        private System.Windows.Forms.ListBox m_listBox1;
        private System.Windows.Forms.Button m_btnOK;
        private System.ComponentModel.IContainer components;

        public DiplomacyForm() {
            //
            // Required for Windows Form Designer support.
            //
            InitializeComponent();

            m_tableDiplomacy = new DataTable("Diplomacy");
            // The army-name column is read-only, so only the status column can be edited, and the
            // name in column 0 stays a valid lookup key.
            DataColumn dataColumn = this.m_tableDiplomacy.Columns.Add("Army");
            this.m_tableDiplomacy.Columns.Add("Diplomacy");
            dataColumn.ReadOnly = true;

            // Removes the empty placeholder item that InitializeComponent adds.
            m_listBox1.Items.Clear();

            // The drop-down list style allows only these three strings, the same ones that
            // AddArmyToTable writes and SetValue understands.
            m_baseGrid1.CellEditor = new BaseGrid.ComboBoxCellEditor(ComboBoxStyle.DropDownList, new string[] { "Enemy", "Ally", "Neutral" });
            m_baseGrid1.SetValue += new BaseGrid.SetValueHandler(this.m_baseGrid1_SetValue);
        }

        public void AddArmyToTable(MissionArmy curArmy, MissionArmy army) {
            DataRow dataRow = this.m_tableDiplomacy.NewRow();
            dataRow[0] = army.Name;
            this.m_tableDiplomacy.Rows.Add(dataRow);
            this.m_baseGrid1.DataTable = m_tableDiplomacy;
            // Enemies is checked before Allies, so an army listed in both shows as Enemy; an army
            // in neither shows as Neutral.
            if (curArmy.Enemies.Contains(army))
                dataRow[1] = "Enemy";
            else if (curArmy.Allies.Contains(army))
                dataRow[1] = "Ally";
            else
                dataRow[1] = "Neutral";
        }

        public void AddArmyToList(MissionArmy army) {
            this.m_listBox1.Items.Add(army);
            // The first army added is selected automatically, which fires OnSelectedChanged and
            // fills the grid.
            if (!(this.m_listBox1.SelectedItem is MissionArmy))
                this.m_listBox1.SelectedItem = army;
        }

        private void OnSelectedChanged(object sender, EventArgs e) {
            this._curArmy = this.m_listBox1.SelectedItem as MissionArmy;
            // The open editor is closed before the rows are cleared so that it is not left on a
            // row that no longer exists.
            if (this.m_baseGrid1.CellEditor.IsOpened())
                this.m_baseGrid1.CellEditor.Close();
            this.m_baseGrid1.SelectedItemIndex = -1;
            this.m_tableDiplomacy.Rows.Clear();
            if (this._curArmy != null) {
                foreach (MissionArmy army in this._curArmy.Mission.Armies) {
                    // Non-game armies and the selected army itself are left out of the grid.
                    if (army.IsGameArmy() && army != this._curArmy)
                        this.AddArmyToTable(this._curArmy, army);
                }
            }
        }

        protected override void OnClosed(EventArgs e) {
            // Closes any cell editor that is still open before the form shuts down.
            if (this.m_baseGrid1.CellEditor.IsOpened())
                this.m_baseGrid1.CellEditor.Close();
            base.OnClosed(e);
        }

        private void m_baseGrid1_SetValue(BaseGrid sender, BaseGrid.SetValueArgs e) {
            // Reads through DefaultView, so the row index follows the grid's displayed order.
            string obj = (string)sender.DataTable.DefaultView[e.iItem][e.iSubItem];
            MissionArmy army = this._curArmy.Mission.Armies.GetArmy((string)sender.DataTable.DefaultView[e.iItem][0]);
            if (obj == "Enemy") {
                this._curArmy.SetEnemy(army);
                army.SetEnemy(this._curArmy);
            } else if (obj == "Ally") {
                this._curArmy.SetAlly(army);
                army.SetAlly(this._curArmy);
            } else {
                // Values other than the three known statuses leave both armies unchanged.
                if (!(obj == "Neutral"))
                    return;
                this._curArmy.SetNeutral(army);
                army.SetNeutral(this._curArmy);
            }
        }

        #region Windows Forms Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // The designer container is disposed only on explicit disposal, not from a finalizer.
            if( disposing ) {
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiplomacyForm));
            this.m_listBox1 = new System.Windows.Forms.ListBox();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_baseGrid1 = new Editor.Windows.Forms.BaseGrid();
            this.SuspendLayout();
            // 
            // m_listBox1
            // 
            this.m_listBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_listBox1.IntegralHeight = false;
            this.m_listBox1.Items.AddRange(new object[] {
            ""});
            this.m_listBox1.Location = new System.Drawing.Point(8, 8);
            this.m_listBox1.Name = "m_listBox1";
            this.m_listBox1.Size = new System.Drawing.Size(136, 225);
            this.m_listBox1.TabIndex = 12;
            this.m_listBox1.SelectedIndexChanged += new System.EventHandler(this.OnSelectedChanged);
            // 
            // m_btnOK
            // 
            this.m_btnOK.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
            this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOK.Location = new System.Drawing.Point(291, 250);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(75, 23);
            this.m_btnOK.TabIndex = 13;
            this.m_btnOK.Text = "OK";
            // 
            // m_baseGrid1
            // 
            this.m_baseGrid1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_baseGrid1.Caption = "TestTable";
            this.m_baseGrid1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.m_baseGrid1.CaptionFontColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.m_baseGrid1.CaptionHeight = 0;
            this.m_baseGrid1.CellEditor = null;
            this.m_baseGrid1.ColumnWidth = new int[] {
        75,
        130,
        75};
            this.m_baseGrid1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_baseGrid1.ItemHeight = 21;
            this.m_baseGrid1.Location = new System.Drawing.Point(152, 8);
            this.m_baseGrid1.Name = "m_baseGrid1";
            this.m_baseGrid1.SelectedItemColor = System.Drawing.SystemColors.Highlight;
            this.m_baseGrid1.SelectedItemIndex = -1;
            this.m_baseGrid1.SelectedSubItemColor = System.Drawing.SystemColors.Highlight;
            this.m_baseGrid1.SelectedSubItemIndex = 0;
            this.m_baseGrid1.SelectedTextColor = System.Drawing.SystemColors.HighlightText;
            this.m_baseGrid1.Size = new System.Drawing.Size(214, 224);
            this.m_baseGrid1.TabIndex = 0;
            this.m_baseGrid1.TestMode = true;
            this.m_baseGrid1.Transparent = false;
            // 
            // DiplomacyForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(378, 285);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_listBox1);
            this.Controls.Add(this.m_baseGrid1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(386, 312);
            this.Name = "DiplomacyForm";
            this.ShowInTaskbar = false;
            this.Text = "Diplomacy";
            this.ControlBox = false;
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }
        #endregion

    }
}
