using System.Windows.Forms;

namespace Editor
{
	/// <summary>
	/// An object that can be dragged or copied: the allowed effects and the data that is carried.
	/// </summary>
	public interface IDataSource
	{
		DragDropEffects GetAllowedEffects();
		IDataObject GetDataObject();
	}
}
