/*
 * Delegate taking one SetValueArgs argument and returning nothing.
 */
namespace Editor.Configuration {
public delegate void SetValueHandler( SetValueArgs args);
}
