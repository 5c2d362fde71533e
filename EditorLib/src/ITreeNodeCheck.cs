namespace Editor
{
	/// <summary>
	/// Keeps the check box of the tree node that shows this object in step with the object.
	/// </summary>
	public interface ITreeNodeCheck
	{
		bool GetTreeNodeCheck();
		void SetTreeNodeCheck( bool check );
	}
}
