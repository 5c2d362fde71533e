namespace Editor.Commands
{
	/// <summary>
	/// A command whose Undo is the exact reverse of its Do, so it can also be run inversed
	/// (see CommandInversed and ICommandEnv.DoInversed): for example an "add" command removes.
	/// </summary>
	public interface ICommandSymmetric : ICommand
	{
	}
}
