using System.Windows.Forms;

namespace MissionEditor
{
	/// <summary>
	/// A menu item that carries the object it stands for, so one click handler serves a list of
	/// items.
	/// </summary>
	public class MenuItemWithTag : MenuItem
	{
		public MenuItemWithTag(string text, object tag)
			: base(text)
		{
			Tag = tag;
		}
	}
}
