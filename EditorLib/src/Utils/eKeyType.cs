/*
 * Key kinds; PropKey and IdForUpdate get implicit values 1 and 2.
 */
namespace Editor.Utils {

public enum eKeyType
{
	RowKey = 0,
	PropKey,
	IdForUpdate
}

}
