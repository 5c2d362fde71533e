namespace Editor.Configuration
{
	/// <summary>
	/// The option and the value about to be set; a handler may replace Value.
	/// </summary>
	public class CheckValueArgs : System.EventArgs
	{
		public CheckValueArgs(Option option, object value)
		{
			this.option = option;
			this.value = value;
		}
		public Option Option
		{
			get { return this.option; }
		}
		public object Value
		{
			set { this.value = value; }
			get { return this.value; }
		}
		private Option option;
		private object value;
	}
}
