namespace Editor
{
	using System.Windows.Forms;
	
	/// <summary>
	/// DnD source.
	/// </summary>
	public class DnDContext
	{
		/// <summary>
		/// Holds the dragged or copied object, the remove-after-paste flag and an optional tree
		/// node. All start as null or false.
		/// </summary>
		private object m_source;
		private bool m_bRemoveSourceAfterPaste;
		private TreeNode _underlyingTreeNode;	// if set provides where the object is copying

		#region Members
		public object Source
		{
			get{return m_source;}
			set{m_source = value;}
		}
		public bool RemoveSourceAfterPaste
		{
			get{return m_bRemoveSourceAfterPaste;}
			set{m_bRemoveSourceAfterPaste = value;}
		}
		public TreeNode UnderlyingTreeNode
		{
			get{return _underlyingTreeNode;}
			set{_underlyingTreeNode = value;}
		}
		#endregion Members
	}
}
