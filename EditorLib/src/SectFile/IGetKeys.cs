/*
 * Anything that can report its keys as a string array.
 */
namespace Editor.SectFile
{
	public interface IGetKeys
	{
		string[] GetKeys();
	}
}
