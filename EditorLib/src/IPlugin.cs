using System.Windows.Forms;

namespace Editor
{
	/// <summary>
	/// A part of the editor loaded by the PluginManager; a windowed plugin gets its own tab.
	/// </summary>
	public interface IPlugin
	{
		PluginInfo Info { get; }

		/// <summary>
		/// Called once after the plugin is created, before its window.
		/// </summary>
		void PluginLoad();
		bool IsWindowed();
		/// <summary>
		/// Builds the plugin's content inside parent and returns it.
		/// </summary>
		Control CreatePluginWindow( Control parent );
		void OnActivatePluginWindow();
		void OnDeactivatePluginWindow();
	}
}
