/*
 * Shows the Tag of the selected tree node in a property grid. When the Tag implements
 * IPropertyGridView, the object it returns is shown instead. Activate and Deactivate hook and
 * unhook AfterSelect.
 */
using System.Windows.Forms;

namespace Editor.Features {
  /// <summary>
	/// Feature_TreeView_ToPropertyGridBinder
	/// </summary>
  public class Feature_TreeView_ToPropertyGridBinder : IFeature {

    private TreeView treeView;

    private PropertyGrid propertyGrid;

    public Feature_TreeView_ToPropertyGridBinder(TreeView treeView, PropertyGrid propertyGrid) {
      this.treeView = treeView;
      this.propertyGrid = propertyGrid;
      FeatureManager.Instance.Register(treeView, this);
    }
    #region IFeature Members

    public void Activate() {
      treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
    }

    public void Deactivate() {
      treeView.AfterSelect -= new TreeViewEventHandler(treeView_AfterSelect);
    }

    #endregion

    private void treeView_AfterSelect(object sender, TreeViewEventArgs e) {
      if (propertyGrid != null) {
        object o = e.Node.Tag;
        if (o is IPropertyGridView) {
          o = ((IPropertyGridView)o).GetPropertyGridView();
        }
        // A node without a Tag sets SelectedObject to null, which empties the grid.
        propertyGrid.SelectedObject = o;
      }
    }
  }
}
