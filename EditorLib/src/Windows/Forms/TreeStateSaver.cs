/*
 * Records a tree view's expanded nodes, selection and scroll position, using full paths, and
 * applies them again later, so the tree can be rebuilt between the two calls. A SaveState call or
 * SaveStateLockRedraw must come first, because RestoreTree does nothing until a tree is recorded.
 * The lock variant also turns off drawing for the tree and its parent through WinApiTools until
 * RestoreTree turns it back on. Selection goes through the multi-selection feature when
 * FeatureManager has one for the tree.
 */
namespace Editor.Windows.Forms
{
	using System.Collections;
	using System.Collections.Specialized;
	using System.Drawing;
	using System.Windows.Forms;

	using Editor.Features;
	using Editor.Utils;

	/// <summary>
	/// Helper class
	/// </summary>
	public class TreeStateSaver
	{
		/// <summary>
		/// Full paths of expanded nodes, appended by every save; RestoreExpandStates drops the ones
		/// that no longer lead to a node.
		/// </summary>
		private ArrayList m_expandedNodes = new ArrayList();
		private TreeView m_tree;
		/// <summary>
		/// Stays null until a save finds a selection; a save that finds no selection keeps the
		/// earlier value.
		/// </summary>
		private string[] m_selectedNodesFullPath = null;
		/// <summary>
		/// Zero means nothing to restore, so a scroll position of 0 is never written back.
		/// </summary>
		private int _scrollVPos = 0;
		private int _scrollHPos = 0;
		/// <summary>
		/// True only while this object has turned off redraw itself, so RestoreTree turns redraw on
		/// instead of calling EndUpdate.
		/// </summary>
		private bool _restoreRedraw = false;
		private bool _restoreRedrawParent = false;
		
		public void SaveState(TreeView tree)
		{
			if(tree != null)
			{
				m_tree = tree;
				_SaveSelectionState(m_tree);
				foreach(TreeNode node in tree.Nodes)
					_SaveState(node);
			}
		}
		
		public void SaveState(TreeNode treeNode)
		{
			if(treeNode != null)
			{
				// A node that is not in a tree gives a null m_tree, which the selection save and
				// RestoreTree both tolerate.
				m_tree = treeNode.TreeView;
				_SaveSelectionState(m_tree);
				_SaveState(treeNode);
			}
		}

		public void SaveStateLockRedraw(TreeView tree)
		{
			this.SaveState(tree);
			_scrollVPos = WinApiTools.GetVertScrollPos(tree);
			_scrollHPos = WinApiTools.GetHorzScrollPos(tree);
			// Redraw is turned off only for a visible tree; for a hidden one, RestoreTree uses
			// BeginUpdate and EndUpdate instead.
			if(tree.Visible)
			{
				WinApiTools.SetRedraw(tree, false);
				_restoreRedraw = true;
				if(tree.Parent != null)
				{
					WinApiTools.SetRedraw(tree.Parent, false);
					_restoreRedrawParent = true;
				}
			}
		}
		
		public void RestoreTree()
		{
			if(m_tree == null)
				return;
			// Without the redraw lock, this BeginUpdate is matched by the EndUpdate in the finally
			// block.
			if(!_restoreRedraw)
				m_tree.BeginUpdate();
			try
			{
				RestoreExpandStates();
				RestoreSelection();
			}
			finally
			{
				// Scroll positions are restored in finally so they apply even if restoring fails,
				// and they are reset to 0 so a second RestoreTree does not reapply them.
				if(_scrollVPos != 0)
				{
                    WinApiTools.SetVertScrollPos(m_tree, _scrollVPos, false);
				    _scrollVPos = 0;
				}
				if(_scrollHPos != 0)
				{
                    WinApiTools.SetHorzScrollPos(m_tree, _scrollHPos, false);
				    _scrollHPos = 0;
				}
				bool bDoInvalidate = false;
                if(_restoreRedraw)
				{
					WinApiTools.SetRedraw(m_tree, true);
					bDoInvalidate = true;
					_restoreRedraw = false;
				}
				else
                    m_tree.EndUpdate();
				bool bDoInvalidateParent = false;
				if(_restoreRedrawParent)
				{
					WinApiTools.SetRedraw(m_tree.Parent, true);
					bDoInvalidateParent = true;
					_restoreRedrawParent = false;
				}
				// Invalidation waits until both redraw flags are restored, so neither repaint runs
				// while drawing is still off.
				if(bDoInvalidate)
					m_tree.Invalidate();
				if(bDoInvalidateParent)
				{
					m_tree.Parent.Invalidate();
                    // not sure if another way can be acheived here
					Size panelSize = m_tree.Parent.Size;
					Size newSize = panelSize;
					newSize.Width++;
					newSize.Height++;
					m_tree.Parent.Size = newSize;
					m_tree.Parent.Size = panelSize;
				}
			}
		}
		
		private void _SaveState(TreeNode treeNode)
		{
			if(treeNode != null)
			{
				// Only expanded nodes are stored, but the children of collapsed nodes are visited
				// too, so their expanded descendants are recorded as well.
				if(treeNode.IsExpanded)
					m_expandedNodes.Add(treeNode.FullPath);
				foreach(TreeNode childNode in treeNode.Nodes)
					_SaveState(childNode);
			}
		}

		private void _SaveSelectionState(TreeView tree)
		{
			if(tree != null)
			{
				Feature_TreeView_MultySelection multiSel = FeatureManager.Instance.GetFeature(
					tree, typeof(Feature_TreeView_MultySelection)) as Feature_TreeView_MultySelection;
				if(multiSel != null) 
				{
					// The selection is the feature's SelectedNodes in their order; an empty set
					// gives an empty array, which RestoreSelection skips.
					m_selectedNodesFullPath = new string[multiSel.SelectedNodes.Length];
					for(int i = 0; i < multiSel.SelectedNodes.Length; i++)
					{
						TreeNode node = multiSel.SelectedNodes[i];
						m_selectedNodesFullPath[i] = node.FullPath;
					}
				}
				else if(tree.SelectedNode != null)
					m_selectedNodesFullPath = new string[]{tree.SelectedNode.FullPath};
			}
		}
		
		private void RestoreSelection()
		{
			if(m_selectedNodesFullPath != null && m_selectedNodesFullPath.Length > 0)
			{
				foreach(string fullPath in m_selectedNodesFullPath)
				{	// Expand each tree node as needed
					TreeNode curNode = TreeViewHelper.GetNodeByFullPath(m_tree, fullPath, true);
					if(curNode != null)
					{	// Expand this node if its path doesn't same as the full path
						// The returned node's path can differ from the one requested; in that case
						// the node is expanded and then selected in place of the missing one.
						if(curNode.FullPath != fullPath)
							curNode.Expand();
						// With multi-selection, each node is added through SelectNode; otherwise
						// SelectedNode is set on every pass, so the last path that resolves wins.
						Feature_TreeView_MultySelection multiSel = FeatureManager.Instance.GetFeature(
							m_tree, typeof(Feature_TreeView_MultySelection)) as Feature_TreeView_MultySelection;
						if(multiSel != null) 
							multiSel.SelectNode(curNode, false); 
						else
							m_tree.SelectedNode = curNode;
					}
				}
			}
		}

		private void RestoreExpandStates()
		{
			StringCollection itemsToRemove = null;
			foreach(string fullPath in m_expandedNodes)
			{
				TreeNode curNode = TreeViewHelper.FindChildByFullPath(m_tree, fullPath, false);
				// Paths with no node, or with a node whose path differs, are collected and removed
				// after the loop, because m_expandedNodes cannot change while it is being
				// enumerated.
				if(curNode == null || curNode.FullPath != fullPath)
				{
					if(itemsToRemove == null)
						itemsToRemove = new StringCollection();
					itemsToRemove.Add(fullPath);
					continue;
				}
				if(!curNode.IsExpanded)
					curNode.Expand();
			}
			if(itemsToRemove != null)
			{
				foreach(string s in itemsToRemove)
					m_expandedNodes.Remove(s);
			}
		}
	}
}
