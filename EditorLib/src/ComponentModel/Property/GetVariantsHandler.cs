using System.Collections;

namespace Editor.ComponentModel.Property {
/// <summary>
/// Summary description for GetVariantsHandler.
/// </summary>

public delegate IList GetVariantsHandler();

}
