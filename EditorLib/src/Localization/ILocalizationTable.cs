/*
 * Keyed string table; creation can replace an existing key by flag, and GetString takes a fallback
 * default.
 */
namespace Editor.Localization
{
	/// <summary>
	/// Summary description for ILocalizationTable.
	/// </summary>
	public interface ILocalizationTable
	{
		StringItem CreateStringItem( string key, string value, bool bReplaceIfExists );
		StringItem[] getAllItems();
		StringItem GetStringItem( string key );
		string GetString( string key, string defaultValue );
	}
}
