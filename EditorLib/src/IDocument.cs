namespace Editor
{
	/// <summary>
	/// A document whose changes are tracked, so it is saved only when Modified is set.
	/// </summary>
	public interface IDocument
	{
		bool Modified { get; set; }
	}
}
