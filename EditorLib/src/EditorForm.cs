using System;
using System.Drawing;
using System.Windows.Forms;

namespace Editor
{
	/// <summary>
	/// The main window: one tab page per plugin window. Selecting a tab activates it through the
	/// window manager.
	/// </summary>
	public class EditorForm : Form
	{
		private TabControl tabControl;

		public EditorForm()
		{
			tabControl = new TabControl();
			tabControl.Dock = DockStyle.Fill;
			Controls.Add( tabControl );

			Text = "Editor";
			ClientSize = new Size( 1024, 720 );
			StartPosition = FormStartPosition.WindowsDefaultLocation;
		}

		public TabControl TabControl
		{
			get { return tabControl; }
		}

		/// <summary>
		/// Adds an empty tab page, which the caller fills.
		/// </summary>
		public Control NewWindow()
		{
			TabPage page = new TabPage();
			tabControl.TabPages.Add( page );
			return page;
		}

		/// <summary>
		/// Tab changes are followed once the plugins have filled their pages.
		/// </summary>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			tabControl.SelectedIndexChanged += new EventHandler( OnSelectedTabChanged );
		}

		private void OnSelectedTabChanged( object sender, EventArgs e )
		{
			if( tabControl.SelectedTab != null )
			{
				Root.Instance.WindowManager.ActivateWindow( tabControl.SelectedTab );
			}
		}
	}
}
