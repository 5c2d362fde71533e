/*
 * Callback given the StringVariant sender and its new string value.
 */
namespace Editor.ComponentModel.Property
{
	public delegate void ValueChangedDelegate(StringVariant sender, string newValue);
}
