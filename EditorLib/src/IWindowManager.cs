using System.Windows.Forms;

namespace Editor
{
	/// <summary>
	/// Summary description for IWindowManager.
	/// </summary>
	public interface IWindowManager
	{
		/// <summary>
		/// Returns the existing main form; CreateMainWindow is the call that builds one.
		/// </summary>
		Form GetMainWindow();
		Form CreateMainWindow();
		/// <summary>
		/// Returns a Control rather than a Form, so a new window can be hosted inside another
		/// container.
		/// </summary>
		Control NewWindow();
		Control GetActiveWindow();
		Control ActivateWindow(Control toActivate);
	}
}
