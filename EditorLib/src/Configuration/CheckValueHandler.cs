/*
 * Delegate taking one CheckValueArgs argument and returning nothing.
 */
namespace Editor.Configuration {
public delegate void CheckValueHandler( CheckValueArgs args);
}
