/*
 * Discovers plugin types in three fixed assemblies and reconciles them with an XML file that
 * records each plugin's module, class and load flag, then creates the enabled ones. LoadPlugins
 * drives the whole run. It rebuilds the discovered list with UpdatePluginTree and writes a full
 * config if none exists. It then creates plugins in config order, creates any enabled type the
 * config lacks, and saves again. AddPlugin creates the dependencies named by attributes before the
 * plugin itself, and CreatePlugin opens a host window for windowed plugins. The type lookups read
 * the discovered list, so they return null until UpdatePluginTree has run.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Editor.Utils;

namespace Editor
{
	public class PluginManager : IPluginManager
	{
		/// <summary>
		/// Created plugin instances, in creation order.
		/// </summary>
		private ArrayList plugins = new ArrayList();
		/// <summary>
		/// One entry per discovered type; its load flag and order come from the config.
		/// </summary>
		private ArrayList pluginLoadInfo = new ArrayList();

		public void UpdatePluginTree() {
			pluginLoadInfo.Clear();

			// Only these modules, resolved against the current working folder, are searched; a
			// load failure is logged and the next module is tried.
			string[] files = new string[] { "EditorLib.dll", "missioneditor.dll", "campaigneditor.dll" };

			foreach (string file in files) {
				try {
					Assembly asm = Assembly.LoadFrom(file);
					Type[] types = asm.GetExportedTypes();

					foreach (Type type in types) {
						// The Plugin type itself is skipped, and every other exported type
						// implementing IPlugin is recorded as enabled.
						if (type.GetInterface(typeof(IPlugin).FullName) != null
							&& type != typeof(Plugin)) {

							pluginLoadInfo.Add(new PluginLoadInfo(type, true));
						}
					}
				} catch (Exception e) {
					Trace.Write(e, "Error");
				}
			}

		}


		public PluginLoadInfo GetPluginType(string Name) {
			foreach (PluginLoadInfo pi in pluginLoadInfo) {
				if (pi.plugType.FullName == Name) {
					return pi;
				}
			}

			return null;
		}

		public PluginLoadInfo GetPluginType(Type type) {
			foreach (PluginLoadInfo pi in pluginLoadInfo) {
				if (pi.plugType == type) {
					return pi;
				}
			}

			return null;
		}

		public void SaveConfig(string pluginsConfig) {
			// Nothing is written if the file cannot be made writable.
			if (!UtilsUnsorted.MakeWritable(pluginsConfig)) {
				return;
			}

			XmlTextWriter writer = null;
			
			try {
				writer	= new XmlTextWriter(pluginsConfig, Encoding.Default);
				writer.Formatting = Formatting.Indented;
				writer.Indentation = 1;
				writer.IndentChar = '\t';
				// Writes a standalone declaration, and load values come out as "True" or "False".
				writer.WriteStartDocument(true);
				writer.WriteStartElement("plugins");
				//	<plugin module="" class="" load=""></plugin>
				foreach (PluginLoadInfo pi in pluginLoadInfo) {

					writer.WriteStartElement("plugin");

					writer.WriteAttributeString("module", Path.GetFileName(pi.plugType.Assembly.Location));
					writer.WriteAttributeString("class", pi.plugType.FullName);
					writer.WriteAttributeString("load", pi.load.ToString());

					writer.WriteEndElement();
				}
				//    </plugins>
				writer.WriteFullEndElement();
				writer.WriteEndDocument();
			} catch (Exception e) {
				Log.WriteLog(e);
			} finally {
				if (writer != null) {
					writer.Close();
				}
			}
		}


		public void LoadPlugins(string pluginsConfig) {
			UpdatePluginTree();
			
			// With no config, every discovered plugin is created and saved as enabled. The loop
			// below then finds them already created and adds no copies.
			if (!File.Exists(pluginsConfig)) {
				foreach (PluginLoadInfo pli in this.pluginLoadInfo) {
					AddPlugin(pli.plugType);
				}
				SaveConfig(pluginsConfig);
			}


			//order list
			XmlNodeList nodes = Editor.Xml.Xml.GetXmlNodeList(pluginsConfig, "plugins", "plugin");
			int loadOrder = 0;
			foreach (XmlNode xmlNode in nodes){
				XmlAttribute m_className = xmlNode.Attributes["module"];
				XmlAttribute className = xmlNode.Attributes["class"];
				XmlAttribute load = xmlNode.Attributes["load"];
				if (m_className == null || className == null || load == null) {
					Log.WriteLog("module == null || class == null || load == null", "Error");
					continue;
				}

				PluginLoadInfo pi = GetPluginType(className.Value);
				if (pi != null) {
					// The order counts only config entries that match a discovered type, so a
					// skipped entry leaves no gap.
					pi.loadOrder = loadOrder++;
					// Compared in lowercase, which accepts the "True" that SaveConfig writes.
					pi.load = (load.Value.ToLower() == "true");
					if (pi.load) {
						AddPlugin(pi.plugType);
					}
				} else {
					Log.WriteLog("plugin " + className.Value + " not exists", "Error");
				}
			}
			// Types absent from the config keep int.MaxValue and sort after all listed ones.
			pluginLoadInfo.Sort();

			//download whats not on the config
			ArrayList lefpluginLoadInfo = new ArrayList(this.pluginLoadInfo	);
			foreach (IPlugin plugin in plugins) {
				PluginLoadInfo pli = GetPluginType(plugin.GetType());

				lefpluginLoadInfo.Remove(pli);
			}
			bool configModifyed = false;
			foreach (PluginLoadInfo pli in lefpluginLoadInfo) {
				if (pli.load) {
					AddPlugin(pli.plugType);
					configModifyed = true;
				}
			}
			if (configModifyed) {
				SaveConfig(pluginsConfig);
			}


			Control current = Root.Instance.WindowManager.GetActiveWindow();
			if (current != null && current.Tag is IPlugin) {
				Root.Instance.WindowManager.ActivateWindow(current);
			}
		}


		public ArrayList GetUnusedPlugins() {
			ArrayList list = new ArrayList(this.pluginLoadInfo);
			foreach (IPlugin plugin in plugins) {
				list.Remove(GetPluginType(plugin.GetType()));
			}

			return list;
		}

		private void AddPlugin(Type pluginType) {
			Type[] dependencies = ExtractTypesThatThisTypeDependsOn(pluginType);

			// Dependencies are created first, depth first, so they come before the dependent
			// plugin in the list.
			foreach (Type dependency in dependencies) {
				IPlugin plugin = GetPlugin(dependency);
				if (plugin == null) {
					AddPlugin(dependency);
				}
			}

			// GetPlugin matches by instance type, so an existing instance of this type or of a
			// subclass prevents a second creation.
			if (GetPlugin(pluginType) != null) {
				return;
			}

			IPlugin addIn = CreatePlugin(pluginType);
			if (addIn != null) {
				plugins.Add(addIn);
			}
		}


		public IPlugin CreatePlugin(Type type) {
			IPlugin plugin = null;

			try {
				// A constructor failure is logged and yields null, so the caller adds nothing.
				plugin = Activator.CreateInstance(type) as IPlugin;
			} catch (Exception e) {
				Log.WriteLog(e);
			}

			if (plugin != null) {
				plugin.Info.FileName = Path.GetFileName(type.Assembly.Location);
				plugin.Info.Version = type.Assembly.GetName().Version.ToString();

				System.IO.FileInfo fi = new System.IO.FileInfo(plugin.Info.FileName);
				// Size is in whole kilobytes, so 150000 bytes gives "146k". The bare file name is
				// resolved against the current folder.
				plugin.Info.FileSize = (fi.Length / 1024).ToString() + "k";


				// PluginLoad runs before any window is made.
				plugin.PluginLoad();

				if (plugin.IsWindowed()) {
					Control main = Root.Instance.WindowManager.NewWindow();
					try {
						main.Tag = plugin;
						Control pluginControl = plugin.CreatePluginWindow(main);
						if (pluginControl != null) {
							pluginControl.Tag = plugin;
						}
					} catch {
						// If window setup throws, the empty host window is removed and disposed
						// before the exception propagates, so AddPlugin never adds the plugin.
						main.Parent.Controls.Remove(main);
						main.Dispose();
						throw;
					}
				}
			}

			return plugin;
		}

		public int GetCount() {
			return plugins.Count;
		}

		public IPlugin GetPlugin(int index) {
			if (index >= 0 && index < plugins.Count) {
				return (IPlugin)plugins[index];
			}
			return null;
		}

		public IPlugin GetPlugin(Type plugType) {
			for (int i = 0; i < plugins.Count; ++i) {
				if (plugType.IsInstanceOfType(plugins[i])) {
					return (IPlugin)plugins[i];
				}
			}

			return null;
		}

		#region Utils

		static Type[] ExtractTypesThatThisTypeDependsOn(Type type) {
			try {
				if (type != null) {
					// Inherited dependency attributes count too, and any failure is traced and
					// yields an empty list.
					object[] attributes = type.GetCustomAttributes(typeof(PluginDependencyAttribute), true);
					if (attributes != null) {
						Type[] dependencies = new Type[attributes.Length];
						for (int i = 0; i < attributes.Length; ++i) {
							PluginDependencyAttribute attribute = (PluginDependencyAttribute)attributes[i];
							dependencies[i] = GetTypeFromAttribute(attribute);
						}
						return dependencies;
					}
				}
			} catch (Exception e) {
				System.Diagnostics.Trace.WriteLine(e);
			}
			return new Type[0];
		}

		static Type GetTypeFromAttribute(PluginDependencyAttribute attribute) {
			try {
				return attribute.Type;
			} catch (Exception e) {
				System.Diagnostics.Trace.WriteLine(e);
			}
			// Type.Missing is not a Type, so this returns null.
			return Type.Missing as Type;
		}

		#endregion

		#region IComparable

		public class PluginLoadInfo : IComparable {
			public Type plugType;
			public bool load;
			/// <summary>
			/// Stays int.MaxValue until a config entry assigns an order.
			/// </summary>
			public int loadOrder = int.MaxValue;

			public PluginLoadInfo(Type plugType, bool load) {
				this.plugType = plugType;
				this.load = load;
			}

			#region IComparable Members

			public int CompareTo(object obj) {
				// Anything that is not a PluginLoadInfo compares as equal.
				if (obj is PluginLoadInfo) {
					PluginLoadInfo pli = (PluginLoadInfo)obj;

					return this.loadOrder.CompareTo(pli.loadOrder);
				}

				return 0;
			}

			#endregion
		}

		#endregion
	}
}
