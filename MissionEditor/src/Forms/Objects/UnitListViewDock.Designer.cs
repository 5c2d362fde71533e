namespace MissionEditor.Forms.Objects
{
	partial class UnitListViewDock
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UnitListViewDock));
			this.m_listView_Units = new System.Windows.Forms.ListView();
			this.m_columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.m_columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.m_columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.m_contextMenu_List = new System.Windows.Forms.ContextMenu();
			this.m_menuItem3_Large = new System.Windows.Forms.MenuItem();
			this.m_menuItem3_Details = new System.Windows.Forms.MenuItem();
			this.m_imageList2 = new System.Windows.Forms.ImageList(this.components);
			this.m_label3 = new System.Windows.Forms.Label();
			this.m_label2 = new System.Windows.Forms.Label();
			this.m_comboBox_UnitType = new System.Windows.Forms.ComboBox();
			this.m_comboBox_Country = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// m_listView_Units
			// 
			this.m_listView_Units.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_listView_Units.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_columnHeader1,
            this.m_columnHeader2,
            this.m_columnHeader3});
			this.m_listView_Units.ContextMenu = this.m_contextMenu_List;
			this.m_listView_Units.HideSelection = false;
			this.m_listView_Units.LargeImageList = this.m_imageList2;
			this.m_listView_Units.Location = new System.Drawing.Point(8, 56);
			this.m_listView_Units.MultiSelect = false;
			this.m_listView_Units.Name = "m_listView_Units";
			this.m_listView_Units.Size = new System.Drawing.Size(216, 143);
			this.m_listView_Units.SmallImageList = this.m_imageList2;
			this.m_listView_Units.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.m_listView_Units.TabIndex = 10;
			this.m_listView_Units.UseCompatibleStateImageBehavior = false;
			this.m_listView_Units.SelectedIndexChanged += new System.EventHandler(this.m_listView_Units_SelectedIndexChanged);
			this.m_listView_Units.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.m_listView_Units_ColumnWidthChanging);
			this.m_listView_Units.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.m_listView_Units_ColumnWidthChanged);
			// 
			// m_columnHeader1
			// 
			this.m_columnHeader1.Text = "Name";
			// 
			// m_columnHeader2
			// 
			this.m_columnHeader2.Text = "Country";
			// 
			// m_columnHeader3
			// 
			this.m_columnHeader3.Text = "UnitType";
			// 
			// m_contextMenu_List
			// 
			this.m_contextMenu_List.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_menuItem3_Large,
            this.m_menuItem3_Details});
			// 
			// m_menuItem3_Large
			// 
			this.m_menuItem3_Large.Index = 0;
			this.m_menuItem3_Large.Text = "Large icons";
			this.m_menuItem3_Large.Click += new System.EventHandler(this.OnListViewLarge);
			// 
			// m_menuItem3_Details
			// 
			this.m_menuItem3_Details.Index = 1;
			this.m_menuItem3_Details.Text = "Details";
			this.m_menuItem3_Details.Click += new System.EventHandler(this.OnListViewDetails);
			// 
			// m_imageList2
			// 
			this.m_imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.m_imageList2.ImageSize = new System.Drawing.Size(96, 64);
			this.m_imageList2.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_label3
			// 
			this.m_label3.Location = new System.Drawing.Point(120, 8);
			this.m_label3.Name = "m_label3";
			this.m_label3.Size = new System.Drawing.Size(104, 16);
			this.m_label3.TabIndex = 9;
			this.m_label3.Text = "Type";
			// 
			// m_label2
			// 
			this.m_label2.Location = new System.Drawing.Point(8, 8);
			this.m_label2.Name = "m_label2";
			this.m_label2.Size = new System.Drawing.Size(104, 16);
			this.m_label2.TabIndex = 8;
			this.m_label2.Text = "Country";
			// 
			// m_comboBox_UnitType
			// 
			this.m_comboBox_UnitType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_comboBox_UnitType.Location = new System.Drawing.Point(120, 24);
			this.m_comboBox_UnitType.MaxDropDownItems = 20;
			this.m_comboBox_UnitType.Name = "m_comboBox_UnitType";
			this.m_comboBox_UnitType.Size = new System.Drawing.Size(104, 21);
			this.m_comboBox_UnitType.Sorted = true;
			this.m_comboBox_UnitType.TabIndex = 2;
			this.m_comboBox_UnitType.SelectedIndexChanged += new System.EventHandler(this.OnUnitTypeFilterChanged);
			this.m_comboBox_UnitType.DropDown += new System.EventHandler(this.m_comboBox_UnitType_DropDown);
			// 
			// m_comboBox_Country
			// 
			this.m_comboBox_Country.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_comboBox_Country.Location = new System.Drawing.Point(8, 24);
			this.m_comboBox_Country.MaxDropDownItems = 15;
			this.m_comboBox_Country.Name = "m_comboBox_Country";
			this.m_comboBox_Country.Size = new System.Drawing.Size(104, 21);
			this.m_comboBox_Country.Sorted = true;
			this.m_comboBox_Country.TabIndex = 1;
			this.m_comboBox_Country.SelectedIndexChanged += new System.EventHandler(this.OnCountryFilterChanged);
			this.m_comboBox_Country.DropDown += new System.EventHandler(this.m_comboBox_Country_DropDown);
			// 
			// UnitListViewDock
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(232, 213);
			this.Controls.Add(this.m_listView_Units);
			this.Controls.Add(this.m_label3);
			this.Controls.Add(this.m_label2);
			this.Controls.Add(this.m_comboBox_UnitType);
			this.Controls.Add(this.m_comboBox_Country);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(240, 240);
			this.Name = "UnitListViewDock";
			this.TabText = "Units";
			this.Text = "Units";
			this.Load += new System.EventHandler(this.UnitListViewDock_Load);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ListView m_listView_Units;
		private System.Windows.Forms.ColumnHeader m_columnHeader1;
		private System.Windows.Forms.ColumnHeader m_columnHeader2;
		private System.Windows.Forms.ColumnHeader m_columnHeader3;
		private System.Windows.Forms.Label m_label3;
		private System.Windows.Forms.Label m_label2;
		private System.Windows.Forms.ComboBox m_comboBox_UnitType;
		private System.Windows.Forms.ComboBox m_comboBox_Country;
		private System.Windows.Forms.ContextMenu m_contextMenu_List;
		private System.Windows.Forms.MenuItem m_menuItem3_Large;
		private System.Windows.Forms.MenuItem m_menuItem3_Details;
		private System.Windows.Forms.ImageList m_imageList2;
	}
}
