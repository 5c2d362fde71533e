using System;
using System.Data;
using System.Windows.Forms;

using Editor.Features;
using Editor.Windows.Forms;

namespace CampaignEditor
{
	/// <summary>
	/// The plug-in's window: the campaign tree on the left, the selected node's object in the
	/// property grid on the right. Each node's tag supplies its own context menu.
	/// </summary>
	public class CampaignEditorControl : UserControl
	{
		#region Members

		/// <summary>
		/// Main menu of the plug-in: reload, save of the selected campaign, statistics
		/// </summary>
		public MainMenu MenuMain;

		private TreeView treeView;
		private Splitter splitter;
		private PropertyGridEx propertyGrid;

		/// <summary>
		/// The manager whose StructureChanged rebuilds the tree; set on the first load.
		/// </summary>
		private CampaignManager manager;

		#endregion

		#region Constructor

		public CampaignEditorControl()
		{
			InitializeComponent();

			new Feature_TreeView_ToPropertyGridBinder(treeView, propertyGrid).Activate();
			new Feature_TreeView_ContextMenu(treeView).Activate();
			new Feature_TreeView_ITreeNodeTitleOrCheckUpdate(treeView).Activate();
		}

		#endregion

		#region InitializeComponent

		private void InitializeComponent()
		{
			this.treeView = new TreeView();
			this.splitter = new Splitter();
			this.propertyGrid = new PropertyGridEx();
			this.MenuMain = new MainMenu();
			this.SuspendLayout();

			this.treeView.Dock = DockStyle.Left;
			this.treeView.Width = 300;
			this.treeView.HideSelection = false;
			this.treeView.Name = "treeView";

			this.splitter.Dock = DockStyle.Left;

			this.propertyGrid.Dock = DockStyle.Fill;
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.TreeView = this.treeView;

			MenuItem menuCampaigns = this.MenuMain.MenuItems.Add("Campaigns");
			menuCampaigns.MenuItems.Add("Reload", new EventHandler(OnReload));
			menuCampaigns.MenuItems.Add("Save campaign", new EventHandler(OnSaveCampaign));
			menuCampaigns.MenuItems.Add("Statistic of all campaigns", new EventHandler(OnAllCampaignsStatistic));

			this.Controls.Add(this.propertyGrid);
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.treeView);
			this.Name = "CampaignEditorControl";
			this.Size = new System.Drawing.Size(800, 600);
			this.ResumeLayout(false);
		}

		#endregion

		#region Plug-in calls

		/// <summary>
		/// The plug-in is registered with the plug-in manager only after its window is made, so the
		/// campaigns are first read when the window is shown.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (manager == null)
			{
				ReloadCampaigns();
			}
		}

		/// <summary>
		/// Called when the tab becomes active
		/// </summary>
		public void OnActivatePluginWindow()
		{
			if (manager == null)
			{
				ReloadCampaigns();
			}
		}

		#endregion

		#region Tree

		/// <summary>
		/// Reads all campaigns of the game folder in the current locale, missions not listed in
		/// campaign.xml included, and rebuilds the tree.
		/// </summary>
		private void ReloadCampaigns()
		{
			CampaignEditorPlugin plugin = CampaignEditorPlugin.Instance;
			if (plugin == null)
			{
				return;
			}
			if (manager == null)
			{
				manager = plugin.CampaignManager;
				manager.StructureChanged += new EventHandler(OnStructureChanged);
			}
			manager.Reload(CampaignEditorPlugin.Options.Local, true);
			propertyGrid.SelectedObject = null;
			RebuildTree();
		}

		/// <summary>
		/// Rebuilds the tree from the manager, keeping the expanded nodes and the selection.
		/// </summary>
		private void RebuildTree()
		{
			TreeStateSaver state = new TreeStateSaver();
			state.SaveState(treeView);
			treeView.BeginUpdate();
			treeView.Nodes.Clear();
			TreeNode root = manager.BuildTree(null);
			treeView.Nodes.Add(root);
			root.Expand();
			treeView.EndUpdate();
			state.RestoreTree();
		}

		private void OnStructureChanged(object sender, EventArgs e)
		{
			RebuildTree();
		}

		/// <summary>
		/// The campaign of the selected node, or null when the root or nothing is selected.
		/// </summary>
		private Campaign GetSelectedCampaign()
		{
			for (TreeNode node = treeView.SelectedNode; node != null; node = node.Parent)
			{
				Campaign campaign = node.Tag as Campaign;
				if (campaign != null)
				{
					return campaign;
				}
			}
			return null;
		}

		#endregion

		#region Menu handlers

		private void OnReload(object sender, EventArgs e)
		{
			ReloadCampaigns();
		}

		private void OnSaveCampaign(object sender, EventArgs e)
		{
			Campaign campaign = GetSelectedCampaign();
			if (campaign != null)
			{
				campaign.SaveWithDlgMsg();
			}
		}

		private void OnAllCampaignsStatistic(object sender, EventArgs e)
		{
			if (manager != null)
			{
				DataTable dataTable = null;
				foreach (Campaign campaign in manager.Campaigns)
				{
					campaign.FillStatisticDataTable(ref dataTable);
				}
				StatForm form = new StatForm();
				form.DataGridView.DataSource = dataTable;
				form.ShowDialog();
			}
		}

		#endregion
	}
}
