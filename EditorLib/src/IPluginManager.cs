using System;

namespace Editor
{
	/// <summary>
	/// Gives access to the loaded plugins.
	/// </summary>
	public interface IPluginManager
	{
		/// <summary>
		/// The loaded plugin of the type, or of a type derived from it; null when none is loaded.
		/// </summary>
		IPlugin GetPlugin( Type plugType );
	}
}
