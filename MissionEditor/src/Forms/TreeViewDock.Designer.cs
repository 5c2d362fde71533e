namespace MissionEditor.Forms
{
	partial class TreeViewDock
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
			this._treeView = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// _treeView
			// 
			this._treeView.AllowDrop = true;
			this._treeView.CheckBoxes = true;
			this._treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this._treeView.HideSelection = false;
			this._treeView.ImageIndex = -1;
			this._treeView.Location = new System.Drawing.Point(0, 0);
			this._treeView.Name = "_treeView";
			this._treeView.SelectedImageIndex = -1;
			this._treeView.Size = new System.Drawing.Size(360, 430);
			this._treeView.Sorted = true;
			this._treeView.TabIndex = 1;
			// 
			// PaneTreeView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(360, 430);
			this.Controls.Add(this._treeView);
			this.Name = "PaneTreeView";
			this.Text = "PaneTreeView";
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TreeView _treeView;
	}
}
