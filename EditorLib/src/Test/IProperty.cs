using System.ComponentModel;

namespace Editor.Test
{
	/// <summary>
	/// Summary description for IProperty.
	/// </summary>
	public interface IProperty
	{
		/// <summary>
		/// Exposes the property to a property grid.
		/// </summary>
		System.ComponentModel.PropertyDescriptor GetPropertyDescriptor();
	}
}
