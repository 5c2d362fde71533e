using System.Collections;

namespace Editor.Configuration
{
	/// <summary>
	/// Summary description for IEditableOptions.
	/// </summary>
	public interface IEditableOptions
	{
		/// <summary>
		/// Name is shown as the label for this group of options.
		/// </summary>
		ICollection GetEditableOptions();

		string Name { get; }
	}
}
