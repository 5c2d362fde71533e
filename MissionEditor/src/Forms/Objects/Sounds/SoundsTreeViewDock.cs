/*
 * Dock panel that shows the current mission's sounds as a tree and keeps that tree in step with
 * the editor-wide selection in both directions. When the user selects nodes, the node tags replace
 * Selection.Instance and the viewport is told to refresh. updateTreeViewSelection goes the other
 * way, marking nodes for each selected MissionSound. UpdateTree rebuilds the tree from the
 * mission, saving tree state before the rebuild and restoring it afterwards.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Editor.Features;
using Editor.Utils;
using Editor;
using Editor.Windows.Forms;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;
using MissionEditor.Objects.Sounds;

namespace MissionEditor.Forms.Objects.Sounds {
	/// <summary>
	/// Sounds treeview dock panel.
	/// </summary>
	public class SoundsTreeViewDock:TreeViewDock {
		private IContainer components;

		public SoundsTreeViewDock() {
			InitializeComponent();
			InitControls();
		}
		/// <summary>
		/// Initializes controls.
		/// </summary>
		private void InitControls() {
			Text = "Sounds";
			ToolTipText = "Sounds";
			HideOnClose = true;

			//features
			new Feature_TreeView_ITreeNodeTitleOrCheckUpdate(TreeView).Activate();
			new Feature_TreeView_ContextMenu(TreeView).Activate();
			//event handlers
			TreeViewSelection.SelectionChanged += OnSelectionChanged;
		}

		/// <summary>
		/// Only actions of kind ByInterface are copied into the editor selection; any other action
		/// leaves it untouched.
		/// </summary>
		private void OnSelectionChanged(ITreeViewSelection selection, TreeViewSelectionAction action) {
			//selection changed by user event
			if (action == TreeViewSelectionAction.ByInterface) {
				object[] selectedObjects = TreeViewSelection.SelectedNodesTags;
				// The editor selection is replaced, not merged: it is cleared and then refilled
				// with the tag of every selected tree node.
				Selection.Instance.ClearSelection();
				foreach (object selected in selectedObjects) {
					Selection.Instance.Add(selected);
				}
				//update viewport selection
				Selection.Instance.NotifySelectionChanged(Editor.eUpdateViewAction.ViewportSelection);
			}
		}

		/// <summary>
		/// Updates treeview selection with respect to editor selection.
		/// </summary>
		public void updateTreeViewSelection() {
			// The try/finally makes sure EndUpdate runs even if clearing or a node lookup throws,
			// so the tree always resumes painting.
			TreeView.BeginUpdate();
			try {
				TreeViewSelection.ClearSelection(false);
				IList selection = Selection.Instance.GetSelectedByType(typeof (MissionSound));
				foreach(object obj in selection) {
					// Selected sounds that have no node in this tree are skipped.
					TreeNode node = TreeViewHelper.FindNode(TreeView, obj, true);
					if (node!=null) {
						TreeViewSelection.SelectNode(node, false);
					}
				}
			} finally {
				TreeView.EndUpdate();
			}
		}

		/// <summary>
		/// Updates tree.
		/// </summary>
		public void UpdateTree() {
			Mission mission = MissionSDI.Mission;
			TreeStateSaver stateSaver = new TreeStateSaver();
			stateSaver.SaveStateLockRedraw(TreeView);
			try {
				// If no mission is loaded, the tree is left empty.
				TreeView.Nodes.Clear();
				if (mission != null) {
					TreeNode sounds = mission.Sounds.GetTreeNode();
					TreeView.Nodes.Add(sounds);
				}
			} finally {
				// Runs in finally, so the saved state is restored and redraw unlocked even if
				// building the sounds node throws.
				stateSaver.RestoreTree();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SoundsTreeViewDock));
			SuspendLayout();
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(360, 430);
			Icon = (Icon)resources.GetObject("$this.Icon");
			Name = "SoundsTreeViewDock";
			ResumeLayout(false);
		}
	}
}
