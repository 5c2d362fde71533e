using System;

namespace Editor
{
	/// <summary>
	/// Event arguments that carry one value, e.g. the message a document sends to its views.
	/// </summary>
	public class EventArg<T> : EventArgs
	{
		private readonly T arg;

		public EventArg( T arg )
		{
			this.arg = arg;
		}

		public T Arg
		{
			get { return arg; }
		}
	}
}
