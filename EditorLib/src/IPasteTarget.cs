using System.Windows.Forms;

namespace Editor
{
	/// <summary>
	/// An object that accepts dropped or pasted data.
	/// </summary>
	public interface IPasteTarget
	{
		bool IsPasteAvailable( IDataObject data );
		void PasteData( IDataObject data, DragDropEffects effect, DnDContext context );
	}
}
