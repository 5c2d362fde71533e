/*
 * Dockable tree view that shows the current mission as a single root node and pushes nodes picked
 * in the tree into the editor's global selection. The constructor activates multi-selection, title
 * and check updates, cascading checks and drag and drop on the tree. It also listens for tree
 * selection changes and registers with the document manager, so a mission unit can ask to have its
 * node selected. UpdateTree discards every node and rebuilds the whole tree from the mission's own
 * GetTreeNode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Editor;
using Editor.Commands;
using Editor.Features;
using Editor.Utils;
using Editor.Windows.Forms;
using MissionEditor.EditorLogic.Commands;
using MissionEditor.Objects;
using EditorLogic = MissionEditor.EditorLogic;
using MissionEditor.EditorLogic;

namespace MissionEditor.Forms.Objects
{
	public class MissionTreeViewDock : TreeViewDock
	{
		private System.ComponentModel.IContainer components;
        
		
		public MissionTreeViewDock()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            InitControls();
        }

        void InitControls()
        {
            Text = "Mission tree";
            ToolTipText = "Mission tree";
            HideOnClose = true;

            new Feature_TreeView_MultySelection(this.TreeView).Activate();
            new Feature_TreeView_ITreeNodeTitleOrCheckUpdate(this.TreeView).Activate();
            new Feature_TreeView_CascadeCheck(this.TreeView).Activate();
            new Feature_TreeView_DragNDrop(this.TreeView).Activate();

            this.TreeViewSelection .SelectionChanged += this.OnSelectionChanged;

            // The tree is left unsorted so nodes keep the order in which the mission objects build
            // them; UpdateTree sets this again before each rebuild.
            this.TreeView.Sorted = false;

            // This view is registered for MissionUnit, and OnSelectMe acts only on the unit's
            // select-me event, ignoring other notifications.
            DocumentManager2.Instance.RegisterView(typeof(MissionUnit), OnSelectMe);
        }

        #region HANDLERS

        private void OnSelectionChanged(ITreeViewSelection selection, TreeViewSelectionAction action)
        {
            TreeNode sn = this.TreeViewSelection.SelectedNode;
            if (sn == null) return;

            object[] tags = this.TreeViewSelection.SelectedNodesTags;
            
            // Only selections made through the tree's own interface reach the editor selection;
            // other actions leave it untouched.
            if (action == TreeViewSelectionAction.ByInterface)
            {
                Selection.Instance .ClearSelection();
                if (tags.Length == 1)
                {
                    Selection.Instance .Add(tags[0]);
                }
                else if (tags.Length >= 1)
                {
                    foreach (object o in tags)
                    {
                        if (o is MissionUnit || o is Placeholder)
                        {
                            Selection.Instance .Add(o);
                        }
                    }
                }
                else if (sn.Tag is MissionRect || sn.Tag is MissionPoint)
                {
                    Selection.Instance .DragObject = sn.Tag;
                }

                Selection.Instance.NotifySelectionChanged(Editor.eUpdateViewAction.Replace);
            }
        }

        private void OnSelectMe(object sender, EventArgs args)
        {
            // The args are compared by reference with the static event object, so only that exact
            // instance starts a node search.
            if (MissionUnit.eventTreeViewSelectMe == args)
            {
                    TreeNode node = TreeViewHelper.FindNode(this.TreeView, sender, true);
                    if (node != null)
                    {
                        TreeView.SelectedNode = node;
                    }
            }
        }

        #endregion

        public void UpdateTree(bool selectNode)
        {
            this.TreeView.Sorted = false;

            Mission mission = MissionSDI.Mission;

            TreeNode rootNode = null;

            TreeStateSaver stateSaver = new TreeStateSaver();
            // The saver captures the tree state before all nodes are cleared, and it is restored
            // in finally, so the state is put back even if building the mission's nodes throws.
            stateSaver.SaveStateLockRedraw(TreeView);
            try
            {
                TreeView.Nodes.Clear();
                if (mission != null)
                {
                    rootNode = mission.GetTreeNode();
                    this.TreeView.Nodes.Add(rootNode);
                }
            }
            finally
            {
                stateSaver.RestoreTree();
            }

            if (selectNode && rootNode!= null)
            {
                TreeView.SelectedNode = rootNode;
            }
        }

        #region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
        #endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MissionTreeViewDock));
            this.SuspendLayout();
            // 
            // MissionTreeViewDock
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 430);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MissionTreeViewDock";
            this.ResumeLayout(false);
		}
        #endregion
    }
}
