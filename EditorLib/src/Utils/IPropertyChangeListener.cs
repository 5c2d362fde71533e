/*
 * Receives property grid change events and says whether a reload should follow.
 */
using System.Windows.Forms;

namespace Editor.Utils
{
	public interface IPropertyChangeListener {
		void OnPropertyChanged(PropertyValueChangedEventArgs e);
		bool NeedReloadAfterChange();
	}
}
