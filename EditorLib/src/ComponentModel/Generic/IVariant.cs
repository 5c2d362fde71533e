/*
 * Interface exposing a list of variant values of type T.
 */
using System.Collections.Generic;

namespace Editor.ComponentModel.Generic {
public interface IVariant<T>
{
	IList<T> Variants();
}

}
