/*
 * Plugs the mission editor into the host editor: the constructor names the plugin,
 * CreatePluginWindow builds the editor control filling the given parent window, and GetMenu
 * forwards to that control. When the command line names a mission, the plugin window is also
 * activated once the host's main window is shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Editor;
using MissionEditor.Objects;
using MissionEditor.Options;
using MissionEditor.Forms;
using MissionEditor.EditorLogic.Commands;



namespace MissionEditor
{
    public class MissionEditorPlugin : Plugin
    {
        private MissionEditor.Forms.MissionEditorControl _control;
        /// <summary>
        /// Static, so the options are shared by every instance and reachable without one.
        /// </summary>
        public static MissionEditorOptions Options = new MissionEditorOptions();

        public MissionEditorPlugin()
            : base()
        {
            info.Name = "MissionEditor";
            info.Description = "Editor of missions";
        }

        #region public properties ==================================================

        public MissionEditor.Forms.MissionEditorControl MainWin
        {
            get { return _control; }
        }

        #endregion

        public override Control CreatePluginWindow(Control parent)
        {
            _control = new MissionEditor.Forms.MissionEditorControl();
            _control.Dock = DockStyle.Fill;

            parent.Controls.Add(_control);
            parent.Text = "MissionEditor";

            // "editor.exe -campaign C -mission M" turns to this window once the main window is shown
            // (the docks' child forms can't be shown before it under Mono), and opens the mission.
            _control.Load += delegate { _control.OpenFromCommandLine(Root.Instance.Args); };
            if (new CommandLineParsingEngine(Root.Instance.Args).Exists("mission"))
                Root.Instance.WindowManager.GetMainWindow().Shown += delegate { Root.Instance.WindowManager.ActivateWindow(parent); };

            return _control;
        }

        public override Menu GetMenu()
        {
            // _control is set only in CreatePluginWindow, so this must be called after it or it
            // throws NullReferenceException.
            return _control.GetMenu();
        }
    }
}
