/*
 * Callback taking the ObjectVariant that changed and its new T value.
 */
namespace Editor.ComponentModel.Generic {
public delegate void ValueChangedDelegate<T>( ObjectVariant<T> sender, T newValue );

}
