/*
 * Exposes a TreeView selection as nodes and node tags, plus a change callback carrying cause
 * flags.
 */
using System;
using System.Windows.Forms;

namespace Editor.Features
{
	/// <summary>
	/// Flag values, so ByCode | ByInterface (3) can be passed together.
	/// </summary>
	[Flags]
	public enum TreeViewSelectionAction
	{
		Unknown=0,
		ByCode = 0x01,
		ByInterface= 0x02
	}

	public delegate void SelectionChangedHandler( ITreeViewSelection selection, TreeViewSelectionAction action);

	public interface ITreeViewSelection
	{
		TreeView TreeView { get; }
		TreeNode SelectedNode { get; }
		TreeNode[] SelectedNodes { get; }
		object[] SelectedNodesTags { get; }
	}
}
