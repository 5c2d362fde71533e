/*
 * Function type producing a string from an IdString.
 */
namespace Editor.Utils {
public delegate string ToStringFunc( IdString idStr);

}
