/*
 * Implements IWindowManager on one EditorForm whose tab control holds the editor windows.
 * CreateMainWindow must run first, since the other methods read the form it creates.
 * ActivateWindow selects a tab and sets the main window title. When that tab is already selected,
 * it moves plugin activation from the previously recorded tab to the new one.
 */
using System.Windows.Forms;

namespace Editor
{
    public class TabWindowManager : IWindowManager
    {
        private EditorForm form = null;
        public EditorForm MainForm
        {
            get
            {
                return form;
            }
        }

        public Form GetMainWindow()
        {
            return form;
        }

        public Form CreateMainWindow()
        {
            Application.EnableVisualStyles();
            form = new EditorForm();
            return form;
        }

        public Control NewWindow()
        {
            return form.NewWindow();
        }

        public Control GetActiveWindow()
        {
            return form.TabControl.SelectedTab;
        }

        private Control lastActivated;

        public Control ActivateWindow(Control toActivate)
        {
            Control lastActive = lastActivated;

            // When exactly one tab exists, its first child control is moved onto the form itself
            // and the tab control is hidden.
            if (form.TabControl.TabCount == 1 && form.TabControl.SelectedTab.Controls.Count > 0)
            {
                Control c = form.TabControl.SelectedTab.Controls[0];
                form.TabControl.SelectedTab.Controls.RemoveAt(0);
                form.TabControl.Visible = false;

                form.Controls.Add(c);
            }
            // A control that is not a TabPage is replaced by its parent, so callers may pass a
            // tab's content instead of the tab.
            if (!(toActivate is TabPage))
            {
                toActivate = toActivate.Parent;
            }

            if (toActivate is TabPage && form.TabControl.Controls.Contains(toActivate))
            {
                Root.Instance.WindowManager.GetMainWindow().Text= toActivate.Text;
                // Selecting a different tab ends here: on this path no plugin callbacks run and
                // lastActivated is not updated.
                if (form.TabControl.SelectedTab != toActivate)
                {
                    form.TabControl.SelectedTab = (TabPage)toActivate;
                }
                else
                {
                    IPlugin plugin = toActivate.Tag as IPlugin;
                    if (plugin != null)
                    {
                        if (lastActive != null && lastActive.Tag is IPlugin)
                        {
                            IPlugin activePlugin = lastActive.Tag as IPlugin;
                            activePlugin.OnDeactivatePluginWindow();
                        }
                        plugin.OnActivatePluginWindow();

                        lastActivated = toActivate;
                    }
                }
            }

            // Returns the control recorded as active before this call, or null if none has been
            // recorded yet.
            return lastActive;
        }
    }
}
