/*
 * Delegate type that supplies a list of T values on demand.
 */
using System.Collections.Generic;

namespace Editor.ComponentModel.Generic {
public delegate IList<T> GetVariantsHandler<T>();

}
