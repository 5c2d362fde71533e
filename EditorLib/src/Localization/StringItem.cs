namespace Editor.Localization
{
	/// <summary>
	/// One localized string: its key, as first created, and its text.
	/// </summary>
	public class StringItem
	{
		private string _key;
		private string _value;

		public StringItem(string key, string value)
		{
			_key = key;
			_value = value;
		}

		public string Key
		{
			get { return _key; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
