/*
 * Object identified by an int ID and a key column name.
 */
namespace Editor.Utils {

public interface IComplexObject
{
	int GetID();
	string GetKeyColumn();
}

}
