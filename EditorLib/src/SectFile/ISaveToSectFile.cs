/*
 * Object that writes its state into a given ISectFile.
 */
namespace Editor.SectFile
{
	public interface ISaveToSectFile
	{
		void SaveToSectFile( ISectFile ini);
	}
}
