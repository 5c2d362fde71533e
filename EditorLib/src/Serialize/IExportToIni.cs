using System.Collections;

namespace Editor.Serialize
{
	/// <summary>
	/// Summary description for IExportToIni.
	/// </summary>
	public interface IExportToIni
	{
		/// <summary>
		/// Each item is expected to be an IIniLine.
		/// </summary>
		IList GetIniLines();
	}
}
