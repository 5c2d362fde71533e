/*
 * Function type mapping an old name string to a new one.
 */
namespace Editor.Utils
{
	public delegate string MakeNewName( string oldName );
}
