using System.Windows.Forms;

namespace Editor
{
	/// <summary>
	/// An object that supplies its own context menu to the tree or grid that shows it.
	/// </summary>
	public interface IContextMenu
	{
		ContextMenu GetContextMenu();
	}
}
