using System;

namespace Editor.Commands
{
	/// <summary>
	/// Command environment that executes commands directly, without undo/redo support.
	/// </summary>
	public class CommandSingleEnv : ICommandEnv
	{
		#region ICommandEnv Members

		/// <summary>
		/// Executes the command
		/// </summary>
		/// <param name="command"></param>
		/// <param name="notifyUI"></param>
		/// <returns></returns>
		public object Do(ICommand command, bool notifyUI)
		{
			// Nothing is recorded, so a command run here cannot be undone.
			return command.Do(notifyUI);
		}

        /// <summary>
        /// Executes the inversed command.
        /// </summary>
        /// <param name="command">Command, that should be done</param>
        /// <param name="notifyUI">
        /// If notifuUI is true, command executor should notify all controls that subscribe to 
        /// command's events by calling Control.Invoke() method
        /// </param>
        /// <returns></returns>
        public object DoInversed(ICommand command, bool notifyUI)
        {
            // The wrapped command runs straight away and is not recorded either.
            return this.Do(new CommandInversed(command), notifyUI);
        }

		public void Undo()
		{
			// Callers must check CanUndo, which always returns false, before calling this.
			throw new NotImplementedException();
		}

		public void Redo()
		{
			throw new NotImplementedException();
		}

		public bool CanUndo()
		{
			return false;
		}

		public bool CanRedo()
		{
			return false;
		}

		/// <summary>
		/// No history is kept, so there is nothing to clear and no undo or redo state ever changes.
		/// </summary>
		public void ClearAll()
		{
		}

		public void AddUndoRedoStateChangedHandler(EventHandler handler)
		{
		}

		public void RemoveUndoRedoStateChangedHandler(EventHandler handler)
		{
		}

		#endregion



	}
}
