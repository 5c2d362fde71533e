/*
 * Keeps node texts and check boxes in step with the objects stored in the node Tags, in both
 * directions. A WinForms timer polls the tree. On each tick a read-only pass looks for a visible
 * node whose text or check state differs from what ITreeNodeTitle or ITreeNodeCheck reports. Only
 * when one is found does it rewrite the nodes, with redrawing suspended. When the user changes a
 * check box, AfterCheck pushes the new state back to the Tag.
 */
using System;
using System.Windows.Forms;

using Editor.Utils;

namespace Editor.Features {

  /// <summary>
  /// Feature_TreeView_ITreeNodeTitleOrCheckUpdate обновляет наименования и получение флагов узлов дерева
  /// </summary>
  public class Feature_TreeView_ITreeNodeTitleOrCheckUpdate : IFeature {
    private const int DEFAULT_UPDATE_INTERVAL_MS = 500;
    private TreeView m_treeView;
    private Timer m_timer;
    /// <summary>
    /// A value of zero or less disables polling in Activate, but AfterCheck is still hooked.
    /// </summary>
    private int m_updateIntervalMs;

    public Feature_TreeView_ITreeNodeTitleOrCheckUpdate(TreeView treeView)
      : this(treeView, DEFAULT_UPDATE_INTERVAL_MS) { }

    public Feature_TreeView_ITreeNodeTitleOrCheckUpdate(TreeView treeView, int updateIntervalMs) {
      m_treeView = treeView;
      m_updateIntervalMs = updateIntervalMs;
      FeatureManager.Instance.Register(treeView, this);
    }

    #region IFeature Members
    public void Activate() {
      if (m_updateIntervalMs > 0) {
        if (m_timer == null) {
          m_timer = new Timer();
        }
        m_timer.Interval = m_updateIntervalMs;
        m_timer.Tick += new EventHandler(Tick);
        m_timer.Start();
      }
      m_treeView.AfterCheck += new TreeViewEventHandler(OnAfterCheckTreeNode);
    }

    public void Deactivate() {
      if (m_timer != null) {
        m_timer.Stop();
      }
      m_treeView.AfterCheck -= new TreeViewEventHandler(OnAfterCheckTreeNode);
    }
    #endregion

    private void Tick(object sender, EventArgs e) {
      // The cheap read-only pass runs first, so redraw is suspended and the tree invalidated only
      // when a difference exists.
      if (!IsNeedUpdate()) return;
      bool needInvalidate = false;
      // Redraw is suspended only for a visible tree. The flag makes the finally block re-enable
      // redraw and invalidate only when redraw was turned off, even if Update throws.
      if (m_treeView.Visible) {
        WinApiTools.SetRedraw(m_treeView, false);
        needInvalidate = true;
      }
      try {
        Update();
      } finally {
        if (needInvalidate) {
          WinApiTools.SetRedraw(m_treeView, true);
          m_treeView.Invalidate();
        }
      }
    }


    private bool IsNeedUpdate() {
      foreach (TreeNode node in m_treeView.Nodes) {
        if (IsNeedUpdate(node)) return true;
      }
      return false;
    }

    /// <summary>
    /// Visibility is tested per node, so a hidden node is not compared but its children are still
    /// visited. The search stops at the first mismatch.
    /// </summary>
    private static bool IsNeedUpdate(TreeNode node) {
      if (node.IsVisible) {
        ITreeNodeTitle iTitle = node.Tag as ITreeNodeTitle;
        if (iTitle != null) {
          string title = iTitle.GetTreeNodeTitle();
          if (title != node.Text) {
            return true;
          }
        }
        ITreeNodeCheck iCheck = node.Tag as ITreeNodeCheck;
        if (iCheck != null) {
          bool check = iCheck.GetTreeNodeCheck();
          if (check != node.Checked) {
            return true;
          }
        }
      }
      foreach (TreeNode node1 in node.Nodes) {
        if (IsNeedUpdate(node1)) return true;
      }
      return false;
    }

    private bool Update() {
      bool updated = false;
      foreach (TreeNode node in m_treeView.Nodes) {
        if (Update(node)) updated = true;
      }
      return updated;
    }

    /// <summary>
    /// Walks the same nodes as IsNeedUpdate, but visits all of them instead of stopping at the
    /// first mismatch.
    /// </summary>
    private static bool Update(TreeNode node) {
      bool updated = false;
      if (node.IsVisible) {
        ITreeNodeTitle iTitle = node.Tag as ITreeNodeTitle;
        if (iTitle != null) {
          string title = iTitle.GetTreeNodeTitle();
          if (title != node.Text) {
            node.Text = title;
            updated = true;
          }
        }
        ITreeNodeCheck iCheck = node.Tag as ITreeNodeCheck;
        if (iCheck != null) {
          bool check = iCheck.GetTreeNodeCheck();
          if (check != node.Checked) {
            // Setting Checked raises AfterCheck. OnAfterCheckTreeNode then finds that the Tag
            // already agrees and does not call SetTreeNodeCheck.
            node.Checked = check;
            updated = true;
          }
        }
      }
      foreach (TreeNode node1 in node.Nodes) {
        if (Update(node1)) updated = true;
      }
      return updated;
    }

    private void OnAfterCheckTreeNode(object sender, TreeViewEventArgs e) {
      ITreeNodeCheck iCheck = e.Node.Tag as ITreeNodeCheck;
      // The comparison skips writing back a value the Tag already holds, as happens when the
      // change came from the timer's own Update.
      if (iCheck != null && iCheck.GetTreeNodeCheck() != e.Node.Checked) {
        iCheck.SetTreeNodeCheck(e.Node.Checked);
      }
    }
  }
}
