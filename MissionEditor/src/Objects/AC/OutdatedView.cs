/*
 * Exposes an army composition's outdated-filter list to the editor. The property grid shows only
 * the filter count, and the context menu can add a new filter or paste one from the clipboard.
 * Both actions go through the shared command environment as Command_AddOutdatedFilter instead of
 * editing the list directly.
 */
using System;
using System.ComponentModel;
using Editor;
using System.Windows.Forms;
using Editor.Generic;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects.AC
{
	internal class OutdatedView: IContextMenu
	{
		ArmyComposition _ac = null;
		public OutdatedView(ArmyComposition ac)
		{
			_ac = ac;
		}

		[Category("Outdated")]
		public int FilterCount
		{
            get { return _ac.Outdated.Count; }
		}

		#region IContextMenu methods
		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();

			MenuItem item = new MenuItem("Add Filter");
			item.Click += new System.EventHandler(this.OnAddFilter);
			item.Shortcut = Shortcut.Ins;
			menu.MenuItems.Add(item);

			Filter filterForPaste = ClipboardHelper.GetData(Clipboard.GetDataObject(), typeof(Filter)) as Filter;
			item = new MenuItem("Paste");
			item.Click += new System.EventHandler(this.OnPaste);
			item.Shortcut = Shortcut.CtrlV;
			if(filterForPaste != null)
				item.Text += "[" + filterForPaste.ToString() + "]";
			// Paste stays disabled unless the clipboard currently holds a Filter, whose text is
			// also shown in the label.
			item.Enabled = filterForPaste != null;
			menu.MenuItems.Add(item);
 
			return menu;
		}

		private void OnAddFilter(object sender, System.EventArgs e)
		{
			Filter filter = new Filter(_ac);
			Root.Instance.CmdEnv.Do(
				new Command_AddOutdatedFilter(_ac, filter), true);
		}
		private void OnPaste(object sender, System.EventArgs e)
		{
			// The clipboard is read again when the item is clicked, so the null check covers
			// contents that changed after the menu opened.
			Filter filter = ClipboardHelper.GetData(typeof(Filter)) as Filter;
			if(filter != null)
			{
				Root.Instance.CmdEnv.Do(
					new Command_AddOutdatedFilter(_ac, filter), true);
			}
		}
		#endregion
	}
}
