/*
 * Dockable tree window that lists the current mission's triggers under one root node tagged with
 * the mission's trigger document. Selecting a trigger node makes the trigger document select it,
 * and double-clicking opens it for editing. UpdateTree rebuilds every node from MissionSDI.Mission
 * on each call, saving tree state around the rebuild.
 */
using System.Windows.Forms;
using Editor;
using Editor.Features;
using Editor.Windows.Forms;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;
using MissionEditor.TriggerEditor;

namespace MissionEditor.Forms.TriggerEditor
{
	public class TriggerTreeViewDock : TreeViewDock
	{
		#region Constructor

		public TriggerTreeViewDock()
		{
			InitializeComponent();

			InitControls();
		}

		private void InitControls()
		{
			Text = "Triggers";

			ToolTipText = "Triggers";
			HideOnClose = true;

			TreeView.CheckBoxes = false;
            // Sorting orders trigger nodes by their titles rather than by document order.
            TreeView.Sorted = true;
			TreeView.DoubleClick += OnDoubleClickTrigger;

		    // These features attach multi-selection, a context menu and title/check updates to the
		    // tree. The selection handler below is hooked to TreeViewSelection.
		    new Feature_TreeView_MultySelection(TreeView).Activate();
            new Feature_TreeView_ContextMenu(TreeView).Activate();
		    new Feature_TreeView_ITreeNodeTitleOrCheckUpdate(TreeView).Activate();

			TreeViewSelection.SelectionChanged += OnSelectionChanged;
		}

		#endregion

		#region Event processing routines

		private void OnSelectionChanged(ITreeViewSelection selection, TreeViewSelectionAction action)
		{
			var data = selection.SelectedNodesTags[0];
			var mission = MissionSDI.Mission;
			// The root node's tag is the trigger document rather than a Trigger, so selecting the
			// root selects nothing. No mission also means no action.
			if (data is Trigger && mission != null)
			{
				mission.TriggerDoc.Select((Trigger) data);
			}
		}

		private void OnDoubleClickTrigger(object sender, System.EventArgs e)
		{
			var selectedNodesTags = TreeViewSelection.SelectedNodesTags;
			// An empty selection does nothing.
			if (selectedNodesTags.Length > 0)
			{
				if (selectedNodesTags[0] is Trigger)
				{
					var mission = MissionSDI.Mission;
					if (mission != null)
					{
						mission.TriggerDoc.Edit((Trigger) selectedNodesTags[0]);
					}
				}
			}
		}

		#endregion

		#region Other members

		public void UpdateTree()
		{
			Mission mission = MissionSDI.Mission;
			// With no mission the tree is cleared and left empty.
			var triggerDoc = mission == null ? null : mission.TriggerDoc;

			var treeStateSaver = new TreeStateSaver();
			// State is saved and redraw locked before clearing. RestoreTree runs in finally, so
			// the tree is restored even if building nodes throws.
			treeStateSaver.SaveStateLockRedraw(TreeView);
			try
			{
				TreeView.Nodes.Clear();
				if (triggerDoc != null)
				{
					var triggersNode = new TreeNode("Triggers");
					triggersNode.Tag = triggerDoc;
					TreeView.Nodes.Add(triggersNode);

					foreach (Trigger trigger in triggerDoc)
					{
						var newNode = new TreeNode(trigger.GetTreeNodeTitle());
						newNode.Tag = trigger;
						triggersNode.Nodes.Add(newNode);
					}
				}
			}
			finally
			{
				treeStateSaver.RestoreTree();
			}
		}
		#endregion

		#region Component initialization routines & class info

		private System.ComponentModel.IContainer components = null;

		#region Class info

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriggerTreeViewDock));
			this.SuspendLayout();
			// 
			// TriggerTreeViewDock
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(360, 430);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "TriggerTreeViewDock";
			this.TabText = "Triggers";
			this.Text = "Triggers";
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
