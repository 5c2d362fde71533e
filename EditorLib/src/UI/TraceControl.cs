using System.Drawing;
using System.Windows.Forms;

namespace Editor.UI
{
	/// <summary>
	/// Shows the trace output: a read-only text box that RtfTraceListener writes into.
	/// </summary>
	public class TraceControl : UserControl
	{
		private const int MAX_LINES_COUNT = 5000;
		private const int REMOVE_LINES_COUNT = 500;

		private RichTextBox textBox;

		public TraceControl()
		{
			textBox = new RichTextBox();
			textBox.Dock = DockStyle.Fill;
			textBox.ReadOnly = true;
			textBox.BackColor = SystemColors.Window;
			textBox.WordWrap = false;
			Controls.Add(textBox);
			// The listener drops text while the box has no handle, so the handle is made at once.
			System.IntPtr handle = textBox.Handle;
			RtfTraceListener.Instance.SetRichTextBox(textBox, MAX_LINES_COUNT, REMOVE_LINES_COUNT);
		}
	}
}
