using System;
using System.ComponentModel;
using System.Windows.Forms;
using Editor;
using Editor.Features;
using Editor.Windows.Forms;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;

namespace MissionEditor.Forms.Objects
{
	/// <summary>
	/// Dock window with the tree of mission points, rects, zones and arrays.
	/// </summary>
	public class RectsTreeViewDock : TreeViewDock
	{
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RectsTreeViewDock));
            this.SuspendLayout();
            // 
            // RectsTreeViewDock
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 430);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RectsTreeViewDock";
            this.ResumeLayout(false);
        }

		/// <summary>
		/// Construct the window and create the controls to go in it.
		/// </summary>
		public RectsTreeViewDock()
		{
            InitializeComponent();
			this.InitControls();
		}

		/// <summary>
		/// Add the tree control to the dock window.
		/// </summary>
		void InitControls()
		{
			this.Text = "Points, Rects, Zones, Arrays";
			ToolTipText = "Points, Rects, Zones, Arrays";

			HideOnClose = true;

			(new Feature_TreeView_MultySelection(TreeView)).Activate();
			(new Feature_TreeView_ContextMenu(TreeView)).Activate();
			(new Feature_TreeView_ITreeNodeTitleOrCheckUpdate(TreeView)).Activate();            
			(new Feature_TreeView_CascadeCheck(TreeView)).Activate();

			// Each mission collection type is registered with the same handler, so a change to any
			// one of them rebuilds the whole tree.
			DocumentManager2.Instance.RegisterView(typeof(MissionArrayCollection), new EventHandler(UpdateMissionRectAndPointsTree));
			DocumentManager2.Instance.RegisterView(typeof(MissionArray), new EventHandler(UpdateMissionRectAndPointsTree));
			DocumentManager2.Instance.RegisterView(typeof(MissionQuadrilaterals), new EventHandler(UpdateMissionRectAndPointsTree));
			DocumentManager2.Instance.RegisterView(typeof(MissionRects), new EventHandler(UpdateMissionRectAndPointsTree));
			DocumentManager2.Instance.RegisterView(typeof(MissionPoints), new EventHandler(UpdateMissionRectAndPointsTree));

            // Sorting stays off so the collections keep the order they are added in UpdateTree:
            // zones, rects, points, then arrays.
            TreeView.Sorted = false;
		}

		private void UpdateMissionRectAndPointsTree(object sender, EventArgs e)
		{
			UpdateTree();
		}

		/// <summary>
		/// Rebuild the whole tree from the mission structure.
		/// </summary>
		public void UpdateTree()
		{
			Mission mission = MissionSDI.Mission;

			// Lock redraw of tree and save tree state.
			TreeStateSaver treeStateSaver = new TreeStateSaver();
			// Redraw is locked and expansion state saved before Nodes.Clear, so the rebuild does
			// not flicker and nodes opened by the user come back afterwards.
			treeStateSaver.SaveStateLockRedraw(TreeView);

			// The finally block always restores the tree, even if a GetTreeNode call throws, so
			// redraw is never left locked.
			try
			{
				// remove the old tree nodes
				TreeView.Nodes.Clear();

				// add new tree nodes
				if (mission != null)
				{
					// Make root node
					TreeNode root = new TreeNode("Points, Rects, Zones, Arrays");
					// The root starts checked so the cascade-check feature has a checked parent
					// for the collection nodes.
					root.Checked = true;
					TreeView.Nodes.Add(root);

					// Add all collection
					root.Nodes.Add(mission.Zones.GetTreeNode());
					root.Nodes.Add(mission.Rects.GetTreeNode());
					root.Nodes.Add(mission.Points.GetTreeNode());
					// The array collection may be null, and then its branch is left out; the other
					// three collections are used without a null check.
					if (mission.MissionArrayCollection != null)
					{
						root.Nodes.Add(mission.MissionArrayCollection.GetTreeNode());
					}
				}
			}
			finally
			{
				// With no mission loaded the tree is left empty, but the saved state is still
				// restored.
				treeStateSaver.RestoreTree();
			}
		}
	}
}
