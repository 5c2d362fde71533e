/*
 * Makes checking or unchecking a node apply the same state to its whole subtree while the feature
 * is active.
 */
using System.Windows.Forms;

namespace Editor.Features {
    //! Class that provides cascade check for all TreeNodes in a tree.
    public class Feature_TreeView_CascadeCheck : IFeature {
        public Feature_TreeView_CascadeCheck(TreeView treeView) {
            m_treeView = treeView;
            FeatureManager.Instance.Register(treeView, this);
        }

        private TreeView m_treeView;

        public void Activate() {
            m_treeView.AfterCheck += new TreeViewEventHandler(TreeView_AfterCheck);
        }

        public void Deactivate() {
            m_treeView.AfterCheck -= new TreeViewEventHandler(TreeView_AfterCheck);
        }

        private void TreeView_AfterCheck(object sender, TreeViewEventArgs e) {

            if (e.Node.Nodes.Count > 0) {
                foreach (TreeNode node in e.Node.Nodes) {
                    // Setting Checked raises AfterCheck again for each child, so this handler
                    // re-enters and the state spreads to every descendant, not just direct
                    // children.
                    node.Checked = e.Node.Checked;
                }
            }
        }
    }
}
