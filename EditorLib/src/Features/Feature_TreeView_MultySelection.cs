using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Editor.Features
{
    //! Feature of selecting nodes in a tree.
    /*! This class is an implementation of ITreeViewSelection interface that provides an ability to select several nodes in a tree.
     * There are next ways of selecting:
     * \li If a user clicks a mouse then a node will be selected. And if a user holds ctrl key then other selected nodes won't be unselected.\n
     * If a user clicks on a selected node with holding ctrl key then other selected nodes won't be unselected but the selected node that has been clicked would be unselected.
     * \li If a user holds ctrl key and keys Left, Right, Up, Down arrow then a tree behavior is the same as by clicking.
     * \li If a user doesn't hold any key but keys Left, Right, Up, Down arrow then a tree will unselect all other nodes.
     * 
     * As with the previous feature you need to connect this feature to a TreeView component explicitly.
     * While implementing the behavior of selecting this class also adds two new events on this component:
     * \li Event BeforeSelection handles all other standard events except keyboard and mouse events.
     * \li Events KeyDown and MouseDown cause selection by keys and mouse respectivelly.
     * 
     * Also while colorizing process this class perserves old colors of selected components.
     * For example, if a node has a select color BackColor it still can have other ForeColor and it will be perserved while colorizing.
     */
    public class Feature_TreeView_MultySelection : IFeature, ITreeViewSelection
    {
        /// <summary>
        /// Kept parallel with m_selectedNames: index i of both lists refers to the same node, and
        /// every change must touch both.
        /// </summary>
        List<TreeNode> m_nodes = new List<TreeNode>();
        List<string> m_selectedNames = new List<string>();

        Color m_colorSelected = Color.Orange;
        /// <summary>This property defines a select color for BackColor component in a tree.</summary>
        public Color ColorSelected
        {
            get { return m_colorSelected; }
            set { m_colorSelected = value; }
        }

        Color m_colorSelectedFore = SystemColors.HighlightText;
        /// <summary>This property defines a select color for ForeColor component in a tree.</summary>
        public Color ColorSelectedFore
        {
            get { return m_colorSelectedFore; }
            set { m_colorSelectedFore = value; }
        }

        //! Constructs a multy select feature for a tree view.
        /*! This method connects this feature to a tree component including implementing additional features for it.
         */
        public Feature_TreeView_MultySelection(TreeView treeView)
        {
            m_treeView = treeView;
            FeatureManager.Instance.Register(treeView, this);
        }

        /// <summary>
        /// Once active, the tree's own selection is always cancelled; selection is handled only
        /// through mouse and key handlers.
        /// </summary>
        public void Activate()
        {
            m_treeView.BeforeSelect += new TreeViewCancelEventHandler(TreeView_BeforeSelect);
            m_treeView.MouseDown += new MouseEventHandler(TreeView_MouseDown);
            m_treeView.KeyDown += new KeyEventHandler(TreeView_KeyDown);
        }

        public void Deactivate()
        {
            m_treeView.BeforeSelect -= new TreeViewCancelEventHandler(TreeView_BeforeSelect);
            m_treeView.MouseDown -= new MouseEventHandler(TreeView_MouseDown);
            m_treeView.KeyDown -= new KeyEventHandler(TreeView_KeyDown);
        }

        private TreeView m_treeView;
        public TreeView TreeView
        {
            get
            {
                return m_treeView;
            }
        }

        public TreeNode SelectedNode
        {
            get
            {
                // Restores the parallel lists before reading, so a node whose path is gone drops
                // out of the result.
                UpdateSelectedNodes();
                return m_nodes.Count > 0 ? m_nodes[0] : null;
            }
        }

        public TreeNode[] SelectedNodes
        {
            get
            {
                UpdateSelectedNodes();
                return m_nodes.ToArray();
            }
        }
        
        /// <summary>
        /// Reads m_nodes without restoring it first, and skips nodes without a Tag.
        /// </summary>
        public object[] SelectedNodesTags
        {
            get
            {
                System.Collections.ArrayList selectedTags = new System.Collections.ArrayList(m_nodes.Count);
                foreach (TreeNode node in m_nodes)
                {
                    if (node.Tag != null)
                        selectedTags.Add(node.Tag);
                }
                return selectedTags.ToArray();
            }
        }

        private void TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        private void TreeView_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode node = m_treeView.GetNodeAt(e.X, e.Y);
            if (node != null)
            {
                SelectNode(new TreeViewEventArgs(node, TreeViewAction.ByMouse));
            }
        }

        void TreeView_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys do nothing while no node is selected.
            TreeNode node = SelectedNode;
            if (node != null)
            {
                TreeNode nodeNew = GetNextNode(node, e);
                if (nodeNew != null)
                {
                    SelectNode(new TreeViewEventArgs(nodeNew, TreeViewAction.ByKeyboard));
                }
            }
        }

        /// <summary>
        /// Returns null for keys other than the four arrows; for an arrow with no target it returns
        /// the same node.
        /// </summary>
        private TreeNode GetNextNode(TreeNode node, KeyEventArgs e)
        {
            TreeNode nodeNext = null;

            if (node != null)
            {
                bool bKeyProcessed = e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right;

                if (bKeyProcessed)
                {
                    if (e.KeyCode == Keys.Down)
                    {
                        nodeNext = node.NextNode;

                        // Down goes to a child only when the node has no next sibling.
                        if (nodeNext == null)
                            if (node.Nodes.Count > 0)
                                nodeNext = node.Nodes[0];
                    }
                    else if (e.KeyCode == Keys.Right)
                    {
                        // Right expands the node and goes to its first child, or to the next
                        // sibling if it has none.
                        if (node.Nodes.Count > 0)
                        {
                            nodeNext = node.Nodes[0];
                            node.Expand();
                        }

                        if (nodeNext == null)
                            nodeNext = node.NextNode;
                    }
                    else if (e.KeyCode == Keys.Up)
                    {
                        nodeNext = node.PrevNode;

                        if (nodeNext == null)
                            nodeNext = node.Parent;
                    }
                    else if (e.KeyCode == Keys.Left)
                    {
                        // Left collapses the node only when it has a parent, and moves to the
                        // parent; for a root it moves to the previous sibling.
                        nodeNext = node.Parent;

                        if (nodeNext != null)
                            node.Collapse();

                        if (nodeNext == null)
                            nodeNext = node.PrevNode;
                    }

                    // if next node is null we must stay the old node
                    if (nodeNext == null)
                        if (node != null)
                            nodeNext = node;
                }
            }

            return nodeNext;
        }

        /// <summary>
        /// The lookup uses the saved full path; the index is stepped back after removal so the
        /// entry shifted into place is checked.
        /// </summary>
        private void UpdateSelectedNodes()
        {
            for (int i = 0; i < m_nodes.Count; i++)
            {
                TreeNode node = m_nodes[i];

                // restore TreeNode object that can be lost due to doc switching/closing
                if (node.TreeView == null)
                {
                    node = Editor.Utils.TreeViewHelper.GetNodeByFullPath(m_treeView, (string) m_selectedNames[i]);

                    if (node == null)   // node doesn't exist
                    {
                        m_nodes.RemoveAt(i);
                        m_selectedNames.RemoveAt(i);
                        i--;
                    }
                    else    // node was restored
                    {
                        m_nodes[i] = node;
                    }
                }
            }
        }

        private SelectionChangedHandler m_selectionChanged;

        public event SelectionChangedHandler SelectionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_selectionChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_selectionChanged -= value; }
        }

        public void SelectNode(TreeNode node, bool bNotify)
        {
            SelectNode(node, bNotify, TreeViewSelectionAction.ByCode);
        }

        #region Selection methods & Events subscribtions
        /// <summary>
        /// Only mouse and keyboard actions select; both map to ByInterface.
        /// </summary>
        private void SelectNode(TreeViewEventArgs e)
        {
            if (e.Action == TreeViewAction.ByKeyboard || e.Action == TreeViewAction.ByMouse)
            {
                TreeViewSelectionAction action = TreeViewSelectionAction.ByCode;
                if (e.Action == TreeViewAction.ByKeyboard)
                {
                    action = TreeViewSelectionAction.ByInterface;
                }
                if (e.Action == TreeViewAction.ByMouse)
                {
                    action = TreeViewSelectionAction.ByInterface;
                }

                SelectNode(e.Node, true, action);
            }
        }

        private void SelectNode(TreeNode node, bool bNotify, TreeViewSelectionAction action)
        {
            // Exact comparison, so Ctrl held together with another modifier counts as no Ctrl.
            bool bCntrl = Control.ModifierKeys == Keys.Control;
            bool bSelected = m_nodes.Contains(node);
            bool bSelectionChanged = false;

            if (action == TreeViewSelectionAction.ByInterface)
            {
                // Ctrl on a selected node removes only that node; on an unselected node it falls
                // through to add it.
                if (bCntrl)
                {
                    if (bSelected)
                    {
                        _DecolorizeNode(node);

                        int index = m_nodes.IndexOf(node);
                        m_nodes.RemoveAt(index);
                        m_selectedNames.RemoveAt(index);

                        bSelectionChanged = true;
                    }
                }
                else
                {
                    if (!bSelected)
                    {
                        ClearSelection(false, action);
                    }
                    else     // selected - reselect selection
                    {
                        // Clicking a selected node without Ctrl keeps only that node and still
                        // reports a change.
                        ClearSelection(false, action);
                        _SelectNode(node);

                        bSelectionChanged = true;
                    }
                }
            }

            // Uses the state from before the interface step, so a node deselected with Ctrl is not
            // selected again here.
            if (!bSelected)
            {
                _SelectNode(node);

                bSelectionChanged = true;
            }

            if (bNotify)
            {
                if (bSelectionChanged && m_selectionChanged != null)
                    m_selectionChanged(this, action);
            }
        }

        /// <summary>
        /// Colorizing comes before adding so the node's own fore color is saved while still intact.
        /// </summary>
        private void _SelectNode(TreeNode node)
        {
            if (node != null)
            {
                _ColorizeNode(node);

                m_nodes.Add(node);
                m_selectedNames.Add(node.FullPath);

                if (!node.IsVisible)
                {
                    node.EnsureVisible();
                }
            }
        }

        #endregion

        #region Colorization stuff
        private void _DecolorizeNode(TreeNode node)
        {
            Color color = m_treeView.ForeColor;

            // A node never colorized gives null from the Hashtable, and the tree's fore color is
            // used.
            object resColor = m_dicNodeToForeColor[node];
            if (resColor != null)
                color = (Color)resColor;

            node.BackColor = m_treeView.BackColor;
            node.ForeColor = color;
        }

        private void _ColorizeNode(TreeNode node)
        {
            // Remembers the fore color the node had, so deselecting brings it back.
            m_dicNodeToForeColor[node] = node.ForeColor;

            node.BackColor = ColorSelected;
            node.ForeColor = ColorSelectedFore;
        }
        #endregion

        #region Clear selection method

        /// <summary>
        /// Colors are reset before the lists are cleared, since the loop walks the list.
        /// </summary>
        private void ClearSelection(bool bNotify, TreeViewSelectionAction action)
        {
            foreach (TreeNode node in m_nodes)
            {
                _DecolorizeNode(node);
            }

            m_nodes.Clear();
            m_selectedNames.Clear();

            if (bNotify && m_selectionChanged != null)
                m_selectionChanged(this, action);
        }

        System.Collections.Hashtable m_dicNodeToForeColor = new System.Collections.Hashtable();

        public void ClearSelection(bool bNotify)
        {
            ClearSelection(bNotify, TreeViewSelectionAction.ByCode);
        }

        #endregion
    }
}
