namespace Editor.ComponentModel.Property
{
	/// <summary>
	/// Summary description for IValue.
	/// </summary>
	public interface IValue
	{
		/// <summary>
		/// Holds the value as a string, so conversion is left to the implementer.
		/// </summary>
		string Value { get;set; }
	}
}
