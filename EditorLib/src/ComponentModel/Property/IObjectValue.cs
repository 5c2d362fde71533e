namespace Editor.ComponentModel.Property
{
	/// <summary>
	/// Summary description for IObjectValue.
	/// </summary>
	public interface IObjectValue
	{
		/// <summary>
		/// Untyped counterpart of the generic IValue, so callers must cast.
		/// </summary>
		object Value { get;set; }
	}
}
