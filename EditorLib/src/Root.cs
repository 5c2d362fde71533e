using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Editor.Commands;
using Editor.Configuration;
using Editor.Utils;

namespace Editor
{
	/// <summary>
	/// The editor's shared services: options, window manager, plugins and the command
	/// environment. Init sets them up, RunEditors loads the plugins and runs the main window,
	/// Uninit saves what changed.
	/// </summary>
	public class Root
	{
		/// <summary>
		/// The plugin list, in load order, under the working folder.
		/// </summary>
		public static readonly string PluginsConfigFileName = Path.Combine( "settings", "plugins.xml" );

		private static Root instance;
		public static Root Instance
		{
			get
			{
				if( instance == null )
				{
					instance = new Root();
				}
				return instance;
			}
		}

		private Options options;
		private TabWindowManager windowManager;
		private PluginManager pluginManager;
		private ICommandEnv cmdEnv;
		private CultureInfo initialCurrentCulture;
		private string[] args;

		public Options Options
		{
			get { return options; }
		}

		public IWindowManager WindowManager
		{
			get { return windowManager; }
		}

		public IPluginManager PluginManager
		{
			get { return pluginManager; }
		}

		public ICommandEnv CmdEnv
		{
			get { return cmdEnv; }
		}

		/// <summary>
		/// The command line given to RunEditors, from which the plugins take their start.
		/// </summary>
		public string[] Args
		{
			get { return args; }
		}

		/// <summary>
		/// The thread culture at start-up; Init switches the thread to the culture of the options.
		/// </summary>
		public CultureInfo InitialCurrentCulture
		{
			get { return initialCurrentCulture; }
		}

		/// <summary>
		/// Reads the options and sets up the services; createMainWindow also builds the main window
		/// that RunEditors shows.
		/// </summary>
		public void Init( bool createMainWindow )
		{
			initialCurrentCulture = Thread.CurrentThread.CurrentCulture;
			options = ConfigurationSettings.GetOptions();
			Thread.CurrentThread.CurrentCulture = options.Culture;

			cmdEnv = new CommandSingleEnv();
			args = new string[0];
			windowManager = new TabWindowManager();
			pluginManager = new PluginManager();
			// A repeated Init keeps the one listener already added.
			if( !Trace.Listeners.Contains( RtfTraceListener.Instance ) )
			{
				RtfTraceListener.Instance.AddToTraceListeners();
			}
			if( createMainWindow )
			{
				windowManager.CreateMainWindow();
			}

			// game data read at start-up
			Editor.Localization.Localized.Load();
			Editor.JavaClasses.StaticPresetHelper.Init();
			Editor.JavaClasses.StaticEntityPropHelper.Init();
			Editor.JavaClasses.ACSupportPreset.LoadSupports();
			Editor.JavaClasses.TriggerManager.InitKeywords();
		}

		/// <summary>
		/// Loads the plugins listed in the plugin list, traces what was loaded, and runs the main
		/// window until it closes.
		/// </summary>
		public void RunEditors( string[] args )
		{
			this.args = args;
			pluginManager.LoadPlugins( PluginsConfigFileName );
			for( int i = 0; i < pluginManager.GetCount(); ++i )
			{
				PluginInfo info = pluginManager.GetPlugin( i ).Info;
				Log.WriteLog( String.Format( "plugin {0} {1} loaded from {2} ({3})", info.Name, info.Version, info.FileName, info.FileSize ) );
			}
			Form main = windowManager.GetMainWindow();
			if( main != null )
			{
				Application.Run( main );
			}
		}

		/// <summary>
		/// Saves changed options and the plugin list in its load order.
		/// </summary>
		public void Uninit()
		{
			if( options.Modified )
			{
				options.Save();
			}
			// Only once the plugin modules were scanned, so a program that loads no plugins leaves
			// the list alone.
			if( pluginManager.GetCount() + pluginManager.GetUnusedPlugins().Count > 0 )
			{
				pluginManager.SaveConfig( PluginsConfigFileName );
			}
			if( Trace.Listeners.Contains( RtfTraceListener.Instance ) )
			{
				RtfTraceListener.Instance.RemoveFromTraceListeners();
			}
		}
	}
}
