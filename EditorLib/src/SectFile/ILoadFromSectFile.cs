/*
 * Object that fills itself from a whole ISectFile passed in.
 */
namespace Editor.SectFile
{
	public interface ILoadFromSectFile
	{
		void LoadFromSectFile(ISectFile ini);
	}
}
