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
    /// <summary>
    /// Plugin entry point: creates the editor control and passes its menu to the host.
    /// </summary>
    public class MissionEditorPlugin : Plugin
    {
        private MissionEditor.Forms.MissionEditorControl _control;
        /// <summary>
        /// Static, so all plugin instances share one set of options.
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

            // "editor.exe -campaign C -mission M" opens that mission once the window is shown.
            _control.Load += delegate { _control.OpenFromCommandLine(Environment.GetCommandLineArgs()); };

            return _control;
        }

        /// <summary>
        /// Valid only after CreatePluginWindow, because the control is created there.
        /// </summary>
        public override Menu GetMenu()
        {
            return _control.GetMenu();
        }
    }
}
