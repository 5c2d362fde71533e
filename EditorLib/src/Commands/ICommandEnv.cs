using System;

namespace Editor.Commands
{
	/// <summary>
	/// Summary description for ICommandEnv.
	/// </summary>
	public interface ICommandEnv
	{
		/// <summary>
		/// The command will be Done and added to the undoRedo list; execImmediately is passed on
		/// to the command as its notifyUI flag.
		/// </summary>
		object Do( ICommand command, bool execImmediately );

		/// <summary>
		/// The command will be Done and added to the undoRedo list
		/// with command.Undo called when user calls Do and
		/// command.Do called when user calls Undo.
		/// </summary>
		object DoInversed(ICommand command, bool execImmediately);

		/// <summary>
		/// Undo and Redo take no notifyUI argument, unlike ICommand.Do and ICommand.Undo.
		/// </summary>
		void Undo();
		void Redo();
		/// <summary>
		/// Lets menus and toolbar buttons be enabled only when there is a step to undo or redo.
		/// </summary>
		bool CanUndo();
		bool CanRedo();

		// clears all undo state
		void ClearAll();

		/// <summary>
		/// Handlers are raised when the undo or redo availability changes, and should be removed
		/// with the matching method to avoid keeping subscribers alive.
		/// </summary>
		void AddUndoRedoStateChangedHandler( EventHandler handler );
		void RemoveUndoRedoStateChangedHandler( EventHandler handler );
	}
}
