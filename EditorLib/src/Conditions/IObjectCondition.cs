namespace Editor.Conditions
{
	/// <summary>
	/// Summary description for IObjectCondition.
	/// </summary>
	public interface IObjectCondition : ICondition
	{
		/// <summary>
		/// Tests an arbitrary object, so implementations must handle items of an unexpected type.
		/// </summary>
		bool ItemMatchesCondition( object item );
	}
}
