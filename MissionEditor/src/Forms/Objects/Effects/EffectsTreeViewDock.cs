using MissionEditor.EditorLogic;
using MissionEditor.Objects;
using MissionEditor.Objects.Effects;
using Editor.Features;
using Editor.Utils;
using Editor.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MissionEditor.Forms.Objects.Effects
{
	/// <summary>
	/// Dockable effects tree whose node selection is kept in step with the map editor selection.
	/// </summary>
	public class EffectsTreeViewDock : TreeViewDock
	{
        private System.ComponentModel.IContainer components;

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

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EffectsTreeViewDock));
            this.SuspendLayout();
            // 
            // EffectsTreeViewDock
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 430);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EffectsTreeViewDock";
            this.ResumeLayout(false);

        }

        #endregion


		public EffectsTreeViewDock() 
		{
			InitializeComponent();
			InitControls();
		}

		void InitControls()
		{
			Text = "Effects";
			ToolTipText = "Effects";
			HideOnClose = true;

			new Feature_TreeView_ITreeNodeTitleOrCheckUpdate(TreeView).Activate();
            new Feature_TreeView_ContextMenu(TreeView).Activate();
			
			// listen to selections made in the tree
			TreeViewSelection.SelectionChanged += OnSelectionChanged;
        }

        void OnSelectionChanged(ITreeViewSelection selection, TreeViewSelectionAction action)
        {
            // Only a change made by the user replaces the map selection; other selection actions
            // leave the map editor untouched.
            if (action == TreeViewSelectionAction.ByInterface)
            {
                // sync selected nodes to map editor selection
                object[] tags = TreeViewSelection.SelectedNodesTags;
                // The map selection is rebuilt from the node tags, so anything selected on the map
                // that is not in this tree is dropped.
                Selection.Instance.ClearSelection();
                foreach (object t in tags)
                    Selection.Instance.Add(t);
				Selection.Instance.NotifySelectionChanged(Editor.eUpdateViewAction.SelectionChanged);
            }
        }

		public void updateTreeViewSelection()
		{
			TreeView.BeginUpdate();
			try
			{
				// Passing false here and to SelectNode below appears to keep these calls from
				// raising SelectionChanged, so syncing from the map does not echo back into the
				// map selection.
				TreeViewSelection.ClearSelection(false);

				// select all effects selected in map editor that have
				// a treenode here...
				IList objs = Selection.Instance.GetSelectedByType(typeof(MissionEffect));
				foreach (object o in objs)
				{
					// Map-selected effects with no node in this tree are skipped.
					TreeNode node = Editor.Utils.TreeViewHelper.FindNode(TreeView, o, true);
					if (node != null)
						TreeViewSelection.SelectNode(node, false);
				}
			}
			finally
			{
				TreeView.EndUpdate();
			}
		}

		public void UpdateTree() 
		{
			Mission mission = MissionSDI.Mission;
			TreeStateSaver treeState = new TreeStateSaver();
			treeState.SaveStateLockRedraw(TreeView);
			try
			{
				// Clearing before adding keeps exactly one root; with no mission open the tree is
				// left empty.
				TreeView.Nodes.Clear();
				if (mission != null)
				{
					TreeNode node = mission.Effects.GetTreeNode();
					TreeView.Nodes.Add(node);
				}
			}
			finally
			{
				// Runs in finally so the saved expanded state is restored and redraw unlocked even
				// if building the new nodes throws.
				treeState.RestoreTree();
			}
		}
	}
}
