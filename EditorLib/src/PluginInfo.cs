namespace Editor
{
	/// <summary>
	/// Name and description are set by the plugin; the PluginManager fills in the module's file
	/// name, version and size.
	/// </summary>
	public class PluginInfo
	{
		public string Name;
		public string Description;
		public string FileName;
		public string Version;
		public string FileSize;
	}
}
