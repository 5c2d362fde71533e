/*
 * Keeps a tree view's context menu filled with the menu that the selected node's Tag supplies
 * through IContextMenu. Activate hooks the menu's Popup event. If a
 * Feature_TreeView_MultySelection is registered for the same tree, it also hooks that feature's
 * SelectionChanged event; otherwise it hooks the tree's AfterSelect. Deactivate unhooks the same
 * pair, choosing between them by the multySelection field that Activate set. Every path ends in
 * AddMenuFromNodeTag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Editor.Features {

  /// <summary>
	/// Feature_TreeView_ContextMenu
	/// </summary>
  public class Feature_TreeView_ContextMenu : IFeature {

    private TreeView treeView;
    private Feature_TreeView_MultySelection multySelection;

    public Feature_TreeView_ContextMenu(TreeView treeView) {
      this.treeView = treeView;
      FeatureManager.Instance.Register(treeView, this);
    }

    #region IFeature Members

    public void Activate() {
      if (treeView.ContextMenu == null) {
        treeView.ContextMenu = new ContextMenu();
      }
      treeView.ContextMenu.Popup += new EventHandler(ContextMenu_Popup);
      // The lookup happens only at activation. If GetFeature returns null here, the plain
      // AfterSelect event is used for the lifetime of this activation.
      multySelection = (Feature_TreeView_MultySelection)FeatureManager.Instance.GetFeature(treeView, typeof(Feature_TreeView_MultySelection));
      if (multySelection != null) {
        multySelection.SelectionChanged += new SelectionChangedHandler(multySelection_SelectionChanged);
      } else {
        treeView.AfterSelect += new TreeViewEventHandler(OnAfterSelect);
      }
    }

    public void Deactivate() {
      treeView.ContextMenu.Popup -= new EventHandler(ContextMenu_Popup);
      if (multySelection != null) {
        multySelection.SelectionChanged -= new SelectionChangedHandler(multySelection_SelectionChanged);
      } else {
        treeView.AfterSelect -= new TreeViewEventHandler(OnAfterSelect);
      }
    }

    #endregion

    private void ContextMenu_Popup(object sender, EventArgs e) {
      ContextMenu thisSender = sender as ContextMenu;
      if (thisSender != null) {
        TreeView tv = thisSender.SourceControl as TreeView;
        if (tv != null) {
          // Control.MousePosition is in screen coordinates, so it is converted to the tree's
          // client coordinates before finding the node under the cursor.
          Point tvPoint = tv.PointToClient(Control.MousePosition);
          TreeNode tvNode = tv.GetNodeAt(tvPoint);
          if (tvNode != null) {
            // A right-click on a node selects it, so the menu acts on that node. A click on empty
            // space leaves the selection alone, but tvNode is null, so the menu is emptied.
            tv.SelectedNode = tvNode;
          }
          AddMenuFromNodeTag(thisSender, tvNode);
        }
      }
    }

    private void OnAfterSelect(object sender, TreeViewEventArgs e) {
      AddMenuFromNodeTag(treeView.ContextMenu, e.Node);
    }

    private void multySelection_SelectionChanged(ITreeViewSelection selection, TreeViewSelectionAction action) {
      AddMenuFromNodeTag(treeView.ContextMenu, selection.SelectedNode);
    }

    /// <summary>
    /// Public and static so any ContextMenu can be filled the same way. A null menu is ignored. A
    /// null node, or a Tag without IContextMenu, leaves the menu cleared.
    /// </summary>
    public static void AddMenuFromNodeTag(ContextMenu contextMenu, TreeNode node) {
      if (contextMenu != null) {
        contextMenu.MenuItems.Clear();
        if (node != null) {
          IContextMenu iCm = node.Tag as IContextMenu;
          if (iCm != null) {
            ContextMenu nodeCm = iCm.GetContextMenu();
            if (nodeCm != null) {
              contextMenu.MergeMenu(nodeCm);
            }
          }
        }
      }
    }
  }
}
