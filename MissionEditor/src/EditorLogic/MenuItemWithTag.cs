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

		/// <summary>
		/// A merged context menu holds clones of its items; the clone keeps the type and the Tag.
		/// </summary>
		public override MenuItem CloneMenu()
		{
			MenuItemWithTag item = new MenuItemWithTag(Text, Tag);
			item.CloneMenu(this);
			return item;
		}
	}
}
