using System.Windows.Forms;

namespace Editor
{
	/// <summary>
	/// An object that builds the tree node (with its subtree) that shows it in a tree view.
	/// </summary>
	public interface IGetTreeNode
	{
		TreeNode GetTreeNode();
	}
}
