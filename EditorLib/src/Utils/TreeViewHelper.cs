/*
 * Provides lookups, sorting and view-state save and restore for WinForms trees. Nodes are found by
 * Tag reference, by exact Text, by nearest ancestor of a type, or by a separator-joined path whose
 * segments match case-insensitively. SaveState records the selected node's path and the expanded
 * nodes' paths, RestoreState replays them through the lenient path lookup, and ReplaceNode wraps a
 * node swap in that save and restore.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Editor.Utils
{
	#region class TreeViewHelper
	public class TreeViewHelper
	{
        #region Public methods

        /// <summary>
        /// Depth-first and pre-order: each child is tested, then, when bReccursive is set, its
        /// whole subtree is searched before the next sibling. Tag is compared by reference, so an
        /// equal but distinct object does not match.
        /// </summary>
        public static TreeNode FindNode( TreeNode node, object Tag, bool bReccursive )
		{
		    for( int i = 0; i < node.Nodes.Count; ++i )
            {
                var child = node.Nodes[i];
			    if( child.Tag == Tag )
				    return child;
			    else if( bReccursive )
			    {
				    child = FindNode( child, Tag, true );
				    if( child != null )
					    return child;
			    }
		    }
		    return null;
	    }

        /// <summary>
        /// Same search starting from the tree's root nodes, delegating each root's subtree to the
        /// node overload.
        /// </summary>
        public static TreeNode FindNode( TreeView tree, object Tag, bool bReccursive )
        {
            for( int i = 0; i < tree.Nodes.Count; ++i )
            {
                var node = tree.Nodes[i];
                if( node.Tag == Tag )
                    return node;
                else if( bReccursive )
                {
                    node = FindNode( node, Tag, true );
                    if( node != null )
                        return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches Text exactly and case-sensitively, unlike the path lookups below.
        /// </summary>
        public static TreeNode FindNode( TreeNode node, string Name, bool bReccursive )
		{
		    for( int i = 0; i < node.Nodes.Count; ++i ) {
                var child = node.Nodes[i];
                if( child.Text == Name )
					return child;
                else if( bReccursive )
                {
                    child = FindNode( child, Name, true );
				    if( child != null )
					    return child;
			    }
		    }
		    return null;
	    }

        /// <summary>
        /// Children are copied out and removed before sorting, then re-added in sorted order; with
        /// a null comparer they are ordered by Text through TreeNodeComparer.
        /// </summary>
        public static void SortNodeChilds( TreeNode node, IComparer comparer )
        {
            var list = new ArrayList( node.Nodes.Count );
            foreach( TreeNode child in node.Nodes )
                list.Add( child );

            foreach( TreeNode child in list )
                child.Remove();

            if( comparer == null )
                comparer = new TreeNodeComparer();

			list.Sort( comparer );
			foreach( TreeNode child in list )
			    node.Nodes.Add( child );
		}

		/// <summary>
		/// Starts with node itself, so a node whose Tag already has the type is returned; null when
		/// nothing up to the root matches.
		/// </summary>
		public static TreeNode FindNodeUpTillClass( TreeNode node, Type type )
        {
			TreeNode result = null;
			for( TreeNode current = node; current != null; current = current.Parent )
            {
				if( current.Tag != null && type.IsInstanceOfType( current.Tag ) )
                {
					result = current;
					break;
                }
			}
			return result;
        }

        /// <summary>
        /// True when nodeParent is any ancestor of nodeToCheck, not only its direct parent; a node
        /// is never its own child. A null nodeParent yields true because the walk ends at null.
        /// </summary>
        public static bool NodeIsChild( TreeNode nodeParent, TreeNode nodeToCheck )
        {
            TreeNode child = nodeToCheck.Parent;
		    while( child != null && child != nodeParent )
			    child = child.Parent;
		    return child == nodeParent;
        }

        public static TreeNode FindChildByFullPath( TreeView tree, string fullPath, bool isNeedExpand )
        {
            return FindChildByFullPath( tree.Nodes, fullPath, tree.PathSeparator, isNeedExpand );
        }

		public static TreeNode FindChildByFullPath( TreeNode node, string fullPath )
		{
		    return FindChildByFullPath( node.Nodes, fullPath, node.TreeView.PathSeparator, false );
        }

        /// <summary>
        /// Lenient lookup: the head of the path before the first separator is matched
        /// case-insensitively at this level, and matched nodes are expanded when asked. If path
        /// remains but the match has no children, the match is returned. If nothing at a level
        /// matches, that level's first node is returned, so a non-empty level always yields a node.
        /// E.g. "A\B\X" where B has children C and D returns C.
        /// </summary>
        static private TreeNode FindChildByFullPath( TreeNodeCollection nodes, string fullPath, string PathSeparator,
            bool isNeedExpand )
		{
            var result = default( TreeNode );
            if( fullPath != null )
            {
                int nDivPos = fullPath.IndexOf( PathSeparator );
                string szCurrentPath = fullPath;
                string szNextPath = string.Empty;

                if( -1 != nDivPos )
                {
                    szCurrentPath = fullPath.Substring( 0, nDivPos );
                    szNextPath = fullPath.Substring( nDivPos + 1 );
                }

                foreach( TreeNode node in nodes )
                {
                    if( string.Compare( node.Text, szCurrentPath, true ) == 0 ) {
                        if( isNeedExpand )
                            node.Expand();

                        if( szNextPath.Length > 0 && node.Nodes != null && node.Nodes.Count > 0 ) {
                            result = FindChildByFullPath( node.Nodes, szNextPath, PathSeparator, isNeedExpand );
                            break;
                        }
                        else {
                            result = node;
                            break;
                        }
                    }
                }

                if( result == null && nodes.Count > 0 )
                    result = nodes[0];
            }
            return result;
		}

        public static TreeNode GetNodeByFullPath( TreeView tree, string fullPath )
		{
			return GetNodeByFullPath( tree, fullPath, false );
		}

        /// <summary>
        /// Strict lookup with no fallback: an unmatched segment gives null. When path remains below
        /// a childless match, bReturnClosestParent decides between that node and null.
        /// </summary>
        public static TreeNode GetNodeByFullPath( TreeView tree, string fullPath, bool bReturnClosestParent )
        {
            string currentPath = fullPath;
			string restPath = string.Empty;
			int divPos = fullPath.IndexOf( tree.PathSeparator );

            if( divPos != -1 )
            {
				currentPath = fullPath.Substring( 0, divPos );
				restPath = fullPath.Substring( divPos + 1 );
			}

            TreeNode result = null;
            foreach( TreeNode node in tree.Nodes )
            {
                if( string.Compare( node.Text, currentPath, true ) == 0 )
                {
                    if( restPath.Length > 0 )
                    {
                        if( node.Nodes != null && node.Nodes.Count > 0 ) {
                            result = GetNodeByFullPath( node, restPath, tree.PathSeparator, bReturnClosestParent );
                            break;
                        }
                        result = ( bReturnClosestParent == true ) ? node : null;
                        break;
                    }
                    result = node;
                    break;
                }
			}

            return result;
		}

		/// <summary>
		/// Starts with nodeStart as the result when bReturnClosestParent is set, so an unmatched
		/// segment below it returns nodeStart; e.g. "A\B\X" where B has children but none named X
		/// returns B, or null without the flag.
		/// </summary>
		static private TreeNode GetNodeByFullPath( TreeNode nodeStart, string fullPath, string pathSeparator, bool bReturnClosestParent )
		{
            TreeNode result = ( bReturnClosestParent == true ) ? nodeStart : null;

            if( fullPath != null )
            {
                string currentPath = fullPath;
                string restPath = string.Empty;
                int divPos = fullPath.IndexOf( pathSeparator );

                if( divPos != -1 ) {
                    currentPath = fullPath.Substring( 0, divPos );
                    restPath = fullPath.Substring( divPos + 1 );
                }

                foreach( TreeNode node in nodeStart.Nodes )
                {
                    if( string.Compare( node.Text, currentPath, true ) == 0 )
                    {
                        if( restPath.Length > 0 )
                        {
                            if( node.Nodes.Count > 0 )
                            {
                                result = GetNodeByFullPath( node, restPath, pathSeparator, bReturnClosestParent );
                                break;
                            }
                            result = ( bReturnClosestParent == true ) ? node : null;
                            break;
                        }
                        result = node;
                        break;
                    }
                }
			}

            return result;
		}

		static public string[] GetPathsToAllExpandedNodes( TreeView tree )
		{
		    var result = GetPathsToAllExpandedNodes( tree.Nodes );
		    var textRes = (string[])result.ToArray( typeof( string ) );
            return textRes;
        }

        /// <summary>
        /// Pre-order, so a parent's path precedes its descendants'. Only expanded nodes are
        /// descended into, so expanded nodes under a collapsed ancestor are not recorded.
        /// </summary>
        static private ArrayList GetPathsToAllExpandedNodes( TreeNodeCollection nodes )
        {
            var result = new ArrayList();
            foreach( TreeNode node in nodes )
            {
                if( node.IsExpanded ) {
                    result.Add( node.FullPath );
                    if( node.Nodes.Count > 0 )
                        result.AddRange( GetPathsToAllExpandedNodes( node.Nodes ) );
                }
            }
            return result;
        }

        /// <summary>
        /// Each path expands every node it matches along the way; a node reached only through the
        /// first-node fallback is not expanded.
        /// </summary>
        static public void ExpandNodes( TreeView tree, string[] pathes )
		{
			foreach( string path in pathes )
				FindChildByFullPath( tree, path, true );
		}

		static public TreeViewState SaveState( TreeView tree )
		{
			var result = new TreeViewState();
			if( tree.SelectedNode != null )
				result.SelectedNodeFullPath = tree.SelectedNode.FullPath;

            result.ExpandedNodes = GetPathsToAllExpandedNodes( tree );
			return result;
		}

        /// <summary>
        /// Selection goes through the lenient lookup, so if the saved path no longer exists a
        /// nearby or first node is selected instead.
        /// </summary>
        static public void RestoreState( TreeView tree, TreeViewState viewState )
        {
            ExpandNodes( tree, viewState.ExpandedNodes );

            if( viewState.SelectedNodeFullPath != null )
                tree.SelectedNode = FindChildByFullPath( tree, viewState.SelectedNodeFullPath, true );
        }

        /// <summary>
        /// OldNode must have a parent. NewNode is inserted at OldNode's index before OldNode is
        /// removed so sibling order is kept; state is matched by text paths, so expansion and
        /// selection carry over only as far as the new texts match the old ones.
        /// </summary>
        static public void ReplaceNode( TreeNode OldNode, TreeNode NewNode )
        {
            TreeView view = OldNode.TreeView;
            TreeNode parent = OldNode.Parent;
            view.BeginUpdate();
            TreeViewState state = SaveState( view );

            int index = parent.Nodes.IndexOf( OldNode );
            parent.Nodes.Insert( index, NewNode );
            parent.Nodes.Remove( OldNode );

            view.EndUpdate();
            RestoreState( view, state );
        }
        
        #endregion

        #region TreeNodeComparer
        public class TreeNodeComparer : IComparer
        {
			#region IComparer Members

			/// <summary>
			/// Culture-sensitive, case-sensitive comparison of node Text; both arguments must be
			/// TreeNode.
			/// </summary>
			public int Compare( object x, object y )
			{
                return string.Compare( ((TreeNode) x).Text, ((TreeNode) y).Text );
			}

			#endregion
		}
        #endregion

        #region TreeViewState
        /// <summary>
        /// Holds what SaveState records: the selected node's FullPath, or null when none is
        /// selected, and the FullPaths of expanded nodes.
        /// </summary>
        public class TreeViewState
		{
			public string      SelectedNodeFullPath;
			public string[]    ExpandedNodes;
		}
        #endregion
    }
	#endregion
}
