namespace Editor.Configuration
{
	/// <summary>
	/// The option and the value about to be set, as SetValueArgs carries them; a handler may
	/// replace Value.
	/// </summary>
	public class CheckValueArgs : SetValueArgs
	{
		public CheckValueArgs(Option option, object value)
			: base(option, value)
		{
		}
	}
}
