using System.Windows.Forms;

namespace Editor
{
	/// <summary>
	/// Base of the plugins: a windowed plugin whose menu is shown on the main window while its tab
	/// is active.
	/// </summary>
	public class Plugin : IPlugin
	{
		protected PluginInfo info = new PluginInfo();

		public PluginInfo Info
		{
			get { return info; }
		}

		public virtual void PluginLoad()
		{
		}

		public virtual bool IsWindowed()
		{
			return true;
		}

		public virtual Control CreatePluginWindow( Control parent )
		{
			return null;
		}

		/// <summary>
		/// The plugin's main menu; null for none.
		/// </summary>
		public virtual Menu GetMenu()
		{
			return null;
		}

		/// <summary>
		/// Puts the plugin's menu on the main window.
		/// </summary>
		public virtual void OnActivatePluginWindow()
		{
			Form main = Root.Instance.WindowManager.GetMainWindow();
			if( main != null )
			{
				main.Menu = GetMenu() as MainMenu;
			}
		}

		public virtual void OnDeactivatePluginWindow()
		{
		}
	}
}
