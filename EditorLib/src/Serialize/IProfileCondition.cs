namespace Editor.Serialize
{
	/// <summary>
	/// Summary description for IProfileCondition.
	/// </summary>
	public interface IProfileCondition
	{
		/// <summary>
		/// The section is passed as its numeric id from IProfileTable.
		/// </summary>
		bool ItemMatchesCondition( int iSection, string Key, string Value);
	}
}
