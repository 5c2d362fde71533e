/*
 * Groups commands into one undoable unit: Do runs the stored commands in insertion order and Undo
 * reverses them last to first, passing notifyUI through to each.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Editor.Commands
{
	public class MacroCommand : ICommand
	{
        public MacroCommand()
		{
			commands = new List< ICommand >();
		}

        public MacroCommand(int capacity)
		{
			commands = new List< ICommand >( capacity );
		}

        /// <summary>
        /// A null array gives an empty macro; null entries are caught only by the assert in debug
        /// builds.
        /// </summary>
        public MacroCommand(params ICommand[] commands) {
			this.commands = new List< ICommand >();
			if( commands == null )
				return;
			for(int i = 0; i < commands.Length; ++i) {
				ICommand command = commands[i];
				Debug.Assert(command != null);
				this.commands.Add(command);
			}
		}

        public virtual object Do(bool notifyUI) {
			for(int i = 0; i < commands.Count; ++i) {
				ICommand command = commands[i];
				command.Do(notifyUI);
			}
			return true;
		}

        /// <summary>
        /// Undoes in reverse order so each command is rolled back against the state it left after
        /// Do.
        /// </summary>
        public virtual void Undo(bool notifyUI) {
			for(int i = commands.Count - 1; i >= 0; --i) {
				ICommand command = commands[i];
				command.Undo(notifyUI);
			}
		}

        public void Add(ICommand command) {
			commands.Add(command);
		}

        public bool IsEmpty {
			get {
				return 0 == commands.Count;
			}
		}

        public override int GetHashCode() {
			if( commands == null )
				return 0;
			return commands.GetHashCode();
		}

        public IList< ICommand > Commands
        {
			get{ return commands; }
		}
		
        private readonly IList< ICommand > commands;
	}
}
