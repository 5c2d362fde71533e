namespace Editor
{
	/// <summary>
	/// Gives the text of the tree node that shows this object.
	/// </summary>
	public interface ITreeNodeTitle
	{
		string GetTreeNodeTitle();
	}
}
