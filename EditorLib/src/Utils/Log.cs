/*
 * Routes messages to System.Diagnostics.Trace by category and can also show them in a LogWindow.
 * Error, Warning and Info go to the matching Trace level, and any other category goes to
 * Trace.WriteLine tagged with that category. The shorter overloads default to Info without a
 * window, and exceptions are logged as Error using their full ToString.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;

namespace Editor.Utils {
	public class Log {
		public const string Error = "Error";
		public const string Warning = "Warning";
		public const string Info = "Info";

		public static void WriteLog(string message, string category, bool bMessageBox) {
			// Categories compare exactly, so a lowercase "error" goes to WriteLine rather than
			// TraceError.
			if (category == Log.Error) {
				Trace.TraceError(message);
			} else if (category == Log.Warning) {
				Trace.TraceWarning(message);
			} else if (category == Log.Info) {
				Trace.TraceInformation(message);
			} else {
				Trace.WriteLine(message, category);
			}

			if (bMessageBox) {
				ShowMessageBox(message, category, true);
			}
		}

		public static void ShowMessageBox(string message, string category) {
			ShowMessageBox(message, category, false);
		}

		public static void ShowMessageBox(string message, string category, bool bModal) {
			LogWindow logW = new LogWindow();
			logW.Text = category;
			logW.Message = message;

			if (bModal) {
				// A modal window blocks until it is closed, and the logging path always asks for
				// modal display.
				logW.ShowDialog();
			} else {
				logW.Show();
			}
		}

		public static void WriteLog(string message, string category) {
			WriteLog(message, category, false);
		}

		public static void WriteLog(string message) {
			WriteLog(message, Info, false);
		}

		public static void WriteFormatLog(string format, params object[] args) {
			WriteLog(String.Format(format, args));
		}

		public static void WriteFormatLog(string format, object arg1, bool bMessageBox) {
			// A null category sends this message out through Trace.WriteLine.
			WriteLog(String.Format(format, arg1), null, bMessageBox);
		}

		public static void WriteFormatLog(string format, object arg1, object arg2, bool bMessageBox) {
			WriteLog(String.Format(format, arg1, arg2));
		}

		public static void WriteFormatLog(string format, object arg1, object arg2, object arg3, bool bMessageBox) {
			WriteLog(String.Format(format, arg1, arg2, arg3));
		}

		public static void WriteLog(Exception e, bool bMessageBox) {
			WriteLog(e.ToString(), Error, bMessageBox);
		}

		public static void WriteLog(Exception e) {
			WriteLog(e.ToString(), Error, false);
		}
	}
}
