namespace Editor.ComponentModel.Generic
{
	/// <summary>
	/// Summary description for IValue.
	/// </summary>
	public interface IValue<T>
	{
		/// <summary>
		/// A typed wrapper, so an editor can read and write a value without knowing where it is
		/// stored.
		/// </summary>
		T Value { get;set; }
	}
}
