/*
 * A plugin whose window shows trace output. It fills the host control with a docked TraceControl,
 * titles the host "Output", and returns the trace control.
 */
using System.Windows.Forms;

using Editor;
using Editor.SectFile;
using Editor.UI;

namespace Editor.Plugins.Output {
	public class OutputPlugin : Plugin {
		public OutputPlugin() {
			info.Name = "Output";
			info.Description = "Вывод отладочной информации";
		}

		public override Control CreatePluginWindow(Control parent) {
			TraceControl traceControl = new TraceControl();
			traceControl.Dock = DockStyle.Fill;
			parent.Controls.Add(traceControl);
			parent.Text = "Output";

			return traceControl;
		}
	}
}
