namespace Editor
{
	/// <summary>
	/// Marks an object that belongs to a parent object; the typed link is Generic.IHasParent.
	/// </summary>
	public interface IHasParent
	{
		/// <summary>
		/// The object this one belongs to.
		/// </summary>
		object GetParent();
	}
}
