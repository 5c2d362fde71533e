/*
 * Routes Trace output into a RichTextBox. Text written on the control's own thread is appended at
 * once. Text from other threads is buffered in a StringBuilder and flushed on each tick of a
 * WinForms timer, which runs on the thread that created the timer. AddToTraceListeners registers
 * the listener and starts the timer, and RemoveFromTraceListeners undoes both. SetRichTextBox
 * chooses the target control and the line trimming limits.
 */
using System;
using System.Text;
using System.Diagnostics;

using System.Windows.Forms;

namespace Editor
{
	public class RtfTraceListener : TraceListener
	{
		private const int TIMER_UPDATE_INTERVAL = 100;

		private int _maxLinesCount = -1;
		private int _removeLinesCount = 1;

		private RichTextBox _textBox;
		private Timer _timer;

		private bool _addedToListeners;

		private readonly StringBuilder _appendTextStringBuilder = new StringBuilder();

		private static RtfTraceListener _instance;
		public static RtfTraceListener Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new RtfTraceListener();
				}

				return _instance;
			}
		}

		private RtfTraceListener()
		{
		}

		public void AddToTraceListeners()
		{
			// A second add throws, so the listener never appears twice in Trace.Listeners and only
			// one timer is created.
			if (_addedToListeners)
			{
				throw new InvalidOperationException("Listener cannot be added twice");
			}

			Trace.Listeners.Add(this);
			_addedToListeners = true;

			if (_timer == null)
			{
				_timer = new Timer();
				_timer.Interval = TIMER_UPDATE_INTERVAL;
				_timer.Tick += OnTick;
				_timer.Start();
			}
		}

		public void RemoveFromTraceListeners()
		{
			if (!_addedToListeners)
			{
				throw new InvalidOperationException("Listener cannot be removed because it was not added");
			}

			Trace.Listeners.Remove(this);
			_addedToListeners = false;

			if (_timer != null)
			{
				_timer.Stop();
				_timer.Dispose();
				_timer = null;
			}
		}

		public void SetRichTextBox(RichTextBox textBox, int maxLinesCount, int removedLinesCount)
		{
			lock (this)
			{
				_textBox = textBox;
				_maxLinesCount = maxLinesCount;
				_removeLinesCount = removedLinesCount;
			}
		}

		public override void Write(string message)
		{
			Write(message, null);
		}

		public override void WriteLine(string message)
		{
			WriteLine(message, null);
		}

		public override void Write(string message, string category)
		{
			if (category != null && category != string.Empty)
			{
				AppendText(category);
				AppendText(":\t");
			}

			AppendText(message);
		}

		public override void WriteLine(string message, string category)
		{
			Write(message, category);
			AppendText(Environment.NewLine);
		}

		private void AppendText(string text)
		{
			lock (this)
			{
				bool isValidControl = IsValidControl(_textBox);
				// InvokeRequired is read only after the control is known to be live with a handle.
				bool invokeRequired = isValidControl ? _textBox.InvokeRequired : false;

				// When no valid control is set, the text is dropped rather than buffered.
				if (isValidControl)
				{
					if (invokeRequired)
					{
						_appendTextStringBuilder.Append(text);
					}
					else
					{
						// Buffered text from other threads goes out first, so it stays ahead of
						// this message.
						FlushAppendStringBuilder();

						AppendTextInternal(text, _textBox, _maxLinesCount, _removeLinesCount);
					}
				}
			}
		}

		private void FlushAppendStringBuilder()
		{
			lock (this)
			{
				if (_appendTextStringBuilder.Length > 0)
				{
					AppendTextInternal(_appendTextStringBuilder.ToString(), _textBox, _maxLinesCount, _removeLinesCount);
					_appendTextStringBuilder.Length = 0;
				}
			}
		}

		private static void AppendTextInternal(string text, TextBoxBase textBox, int maxLinesCount, int removeLinesCount)
		{
			// Any exception from appending or trimming is swallowed, so a write never throws back
			// into the Trace caller.
			try
			{
				if (IsValidControl(textBox))
				{
					textBox.AppendText(text);

					// Trimming runs only for a positive limit; with the default of -1 the box
					// keeps every line.
					if (maxLinesCount > 0)
					{
						UtilsUnsorted.RemoveFirstLinesToLimit(textBox, maxLinesCount, removeLinesCount);
					}
				}
			}
			catch
			{
			}
		}

		private static bool IsValidControl(Control control)
		{
			// Only a control that is not disposed and whose window handle exists counts as a
			// target.
			return control != null && !control.IsDisposed && control.IsHandleCreated;
		}

		private void OnTick(object sender, EventArgs e)
		{
			FlushAppendStringBuilder();
		}
	}
}
