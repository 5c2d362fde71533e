namespace Editor.Localization
{
	/// <summary>
	/// Summary description for ISerializer.
	/// </summary>
	public interface ISerializer
	{
		/// <summary>
		/// Reads into a table the caller supplies, so loading can add entries to an existing table.
		/// </summary>
		void LoadFromFile( string fileName, ILocalizationTable table );
		void SaveToFile( string fileName, ILocalizationTable table );
	}
}
