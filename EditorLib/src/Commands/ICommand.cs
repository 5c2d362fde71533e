namespace Editor.Commands
{
	/// <summary>
	/// Summary description for ICommand.
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// The notifyUI flag lets a caller run several commands quietly and refresh the view only
		/// once at the end.
		/// </summary>
		object Do(bool notifyUI);
		void Undo(bool notifyUI);
	}
}
