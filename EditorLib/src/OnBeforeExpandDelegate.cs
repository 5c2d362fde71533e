/*
 * Callback type with no parameters and no return value.
 */
namespace Editor {
public delegate void OnBeforeExpandDelegate();
}
