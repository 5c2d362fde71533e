namespace MissionEditor.EditorLogic
{
	/// <summary>
	/// An object that keeps its own selected state; Selection sets it on add and remove.
	/// </summary>
	public interface ISelectable
	{
		bool IsSelected();
		void Select(bool select);
	}
}
