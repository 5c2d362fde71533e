/*
 * Starts the application by initializing the shared Root instance, running the WW2 wizard to
 * completion and then uninitializing Root. Any exception is traced with its message, its stack and
 * each nested inner exception, then shown in an error box. Main then returns without calling
 * Root.Instance.Uninit.
 */
using System;
using System.Windows.Forms;
using Editor;
using System.Diagnostics;
using MissionGen.WizardLogic;

namespace MissionGen {
	static class Program {
		[STAThread]
		static void Main() {
		   try {
			   Root.Instance.Init(false);
            WW2Wizard wizard = new WW2Wizard();
            wizard.Run();
         } catch (Exception e) {
            Trace.TraceError(e.Message);
            Trace.TraceError(e.StackTrace);
            Exception inner = e.InnerException;
            while (inner != null) {
               Trace.TraceError("Based on inner exception: ");
               Trace.TraceError(inner.Message);
               Trace.TraceError(inner.StackTrace);
               inner = inner.InnerException;
            }
            MessageBox.Show(e.Message, WW2WizardAdditionalLocalization.ProgramErrorMsgTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
         }
		   Root.Instance.Uninit();
		}
	}
}
