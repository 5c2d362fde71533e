/*
 * Object that writes its state into one given ISection.
 */
namespace Editor.SectFile
{
	public interface ISaveToSectFileSection
	{
		void SaveToSectFileSection( ISection section );
	}
}
