namespace Editor.Commands
{
	/// <summary>
	/// Runs a command backwards: Do undoes the wrapped command and Undo does it again.
	/// </summary>
	public class CommandInversed : ICommand
	{
		private readonly ICommand command;

		public CommandInversed( ICommand command )
		{
			this.command = command;
		}

		public object Do( bool notifyUI )
		{
			command.Undo( notifyUI );
			return null;
		}

		public void Undo( bool notifyUI )
		{
			command.Do( notifyUI );
		}
	}
}
