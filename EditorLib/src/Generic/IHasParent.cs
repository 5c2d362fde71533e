namespace Editor.Generic
{
	/// <summary>
	/// Summary description for IHasParent.
	/// </summary>
	public interface IHasParent<T> : Editor.IHasParent
	{
		/// <summary>
		/// Typed form of the non-generic parent link it inherits.
		/// </summary>
		T GetParent();
	}
}
