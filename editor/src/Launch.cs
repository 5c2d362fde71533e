using System;
using System.Windows.Forms;
using System.Diagnostics;

using Editor;

public class Launch
{
    /// <summary>
    /// Create an AO and execute its editors
    /// </summary>
    [STAThread]
    static void Main( string[] args )
    {
        try
        {
            // create the root and init it, don't load plugins as some editors will need to process the args to load their appropriate plugin
            Root.Instance.Init( true );

            // run any new editors
            Root.Instance.RunEditors( args );
        }

        // catch any known exceptions during execution
        catch ( System.Exception ex )
        {
            Trace.TraceError( ex.Message );
            Trace.TraceError( ex.StackTrace );

            // write any inner exceptions
            for ( System.Exception innerEx = ex.InnerException; innerEx != null; innerEx = innerEx.InnerException )
            {
                // Inner exceptions are logged outermost first.
                Trace.TraceError( "Based on inner exception: " );
                Trace.TraceError( innerEx.Message );
                Trace.TraceError( innerEx.StackTrace );
            }

            // The box shows only the outer message; the inner chain goes only to the trace output.
            MessageBox.Show( ex.Message, "Application Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
            return;
        }

        // Reached only when Init and RunEditors both succeed; the failure path returns without
        // calling Uninit.
        Root.Instance.Uninit();
    }
}
