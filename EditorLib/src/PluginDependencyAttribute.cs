using System;

namespace Editor
{
	/// <summary>
	/// Names a plugin type that must be loaded before the plugin carrying this attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class PluginDependencyAttribute : Attribute
	{
		private Type type;

		public PluginDependencyAttribute( Type type )
		{
			this.type = type;
		}

		public Type Type
		{
			get { return type; }
		}
	}
}
