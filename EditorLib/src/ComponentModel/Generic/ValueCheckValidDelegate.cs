/*
 * Callback returning a bool for a proposed value of an ObjectVariant.
 */
namespace Editor.ComponentModel.Generic {
public delegate bool ValueCheckValidDelegate<T>(ObjectVariant<T> sender, T value);

}
