namespace Editor.Serialize
{
	/// <summary>
	/// Summary description for IExportOrdered.
	/// </summary>
	public interface IExportOrdered : IIniLine
	{
		/// <summary>
		/// Floats allow a new entry to be placed between two existing ones.
		/// </summary>
		float SectionOrder {get;}
		float KeyOrder { get; }
	}
}
