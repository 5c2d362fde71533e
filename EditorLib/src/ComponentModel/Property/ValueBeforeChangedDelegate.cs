/*
 * Handler receives the proposed string and may set cancel by reference.
 */
namespace Editor.ComponentModel.Property {
public delegate void ValueBeforeChangedDelegate(StringVariant sender, string newValue, ref bool cancel);

}
