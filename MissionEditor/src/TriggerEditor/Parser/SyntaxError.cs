using System;

namespace MissionEditor.TriggerEditor.Parser
{
	public class SyntaxError : SyntaxConstruct
	{
		private string m_errorText;

		/// <summary>
		/// stParam is null, so an error never becomes the trigger-name element.
		/// </summary>
		public SyntaxError(ISyntaxConstruct parent, int index, int length) : base(parent, null, index, length)
		{

		}

		public string ErrorText
		{
			get { return m_errorText; }
			set { m_errorText = value; }
		}

		#region ISyntaxConstruct Members

		/// <summary>
		/// A string representation of this error.
		/// </summary>
		/// <returns>
		/// The error and error location.
		/// </returns>
		public override string ToString()
		{
			return String.Format("Error: {0} at text pos {1}", m_errorText, Index);
		}

		/// <summary>
		/// Returns the message rather than a slice of the script, while ToString adds the position.
		/// </summary>
		public override string Text
		{
			get
			{
				return m_errorText;
			}
		}
		#endregion
	}
}
