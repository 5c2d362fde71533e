/*
 * Context-menu node for an army composition's permission filters. It reports how many filters the
 * composition holds and lets the user add a new compound filter or paste one from the clipboard,
 * each through a command.
 */
using System;
using System.Windows.Forms;

using Editor;
using Editor.Commands;
using Editor.ComponentModel.Generic;
using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects.AC
{
    class PermissionsView : IContextMenu
    {
        private ArmyComposition _ac;

        public PermissionsView(ArmyComposition ac) { _ac = ac; }

        #region PROPERTIES
        [System.ComponentModel.Category("Permission")]
        public int FilterCount { get { return _ac.Permission.Count; } }

        #endregion

        #region IContextMenu Members

        public ContextMenu GetContextMenu()
        {
            ContextMenu menu = new ContextMenu();
            MenuItem item;

            item = new MenuItem("Add Filter");
            item.Click += new EventHandler(OnAddFilter);
            item.Shortcut = Shortcut.Ins;
            menu.MenuItems.Add(item);

            // The clipboard is read when the menu is built, so the Paste item can name the
            // compound it would paste and be disabled when there is none.
            FilterCompaund fc = ClipboardHelper.GetData(Clipboard.GetDataObject(), typeof(FilterCompaund)) as FilterCompaund;

            item = new MenuItem("Paste");
            item.Click += new EventHandler(OnPaste);
            item.Shortcut = Shortcut.CtrlV;
            menu.MenuItems.Add(item);

            if (fc != null) item.Text += "[" + fc.ToString() + "]";
            item.Enabled = (fc != null);

            return menu;
        }

        void OnAddFilter(object sender, EventArgs e)
        {
            FilterCompaund filter = new FilterCompaund(_ac);
            Root.Instance.CmdEnv.Do(new Command_AddPermissionFilter(_ac, filter), true);
        }

        void OnPaste(object sender, EventArgs e)
        {
            // The clipboard is read again on click, because it may have changed since the menu was
            // shown; nothing happens if it no longer holds a compound.
            FilterCompaund compaund = ClipboardHelper.GetData(typeof(FilterCompaund)) as FilterCompaund;

            if (compaund != null)
            {
                Root.Instance.CmdEnv.Do(new Command_AddPermissionFilter(_ac, compaund), true);
            }
        }

        #endregion
    }
}
