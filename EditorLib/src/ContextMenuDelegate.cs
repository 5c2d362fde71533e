using System.Windows.Forms;

namespace Editor
{
	/// <summary>
	/// Asks the subscriber for a context menu to show.
	/// </summary>
	public delegate ContextMenu ContextMenuDelegate();
}
