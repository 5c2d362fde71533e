namespace Editor.Conditions
{
	/// <summary>
	/// Summary description for IStringCondition.
	/// </summary>
	public interface IStringCondition : ICondition
	{
		/// <summary>
		/// String-only form, used for instance to select section names and key values.
		/// </summary>
		bool ItemMatchesCondition( string Item );
	}
}
