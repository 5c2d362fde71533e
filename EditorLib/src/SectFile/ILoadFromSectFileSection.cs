/*
 * Object that fills itself from one ISection rather than a whole file.
 */
namespace Editor.SectFile
{
	public interface ILoadFromSectFileSection
	{
		void LoadFromSectFileSection(ISection section);
	}
}
