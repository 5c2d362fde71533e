/*
 * Switchable feature with paired Activate and Deactivate calls.
 */
using System.Windows.Forms;

namespace Editor.Features
{
	public interface IFeature
	{
		void Activate();
		void Deactivate();
	}
}
