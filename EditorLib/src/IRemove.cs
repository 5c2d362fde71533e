namespace Editor
{
	/// <summary>
	/// An object that removes itself from its owner, e.g. after it was moved elsewhere.
	/// </summary>
	public interface IRemove
	{
		void Remove();
	}
}
