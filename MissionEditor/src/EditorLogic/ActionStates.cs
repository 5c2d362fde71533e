using System.Collections.Generic;
using System.Windows.Forms;

namespace MissionEditor.EditorLogic
{
	/// <summary>
	/// Named map actions bound to a mouse button and modifier keys, e.g. dragging the texture with
	/// Alt and the left button.
	/// </summary>
	public class ActionStates
	{
		private readonly Dictionary<string, KeyValuePair<MouseButtons, Keys>> _actions =
			new Dictionary<string, KeyValuePair<MouseButtons, Keys>>();

		public void SetActionState(string action, MouseButtons buttons, Keys keys)
		{
			_actions[action] = new KeyValuePair<MouseButtons, Keys>(buttons, keys);
		}

		/// <summary>
		/// True while the action's button is held and exactly its modifier keys are pressed.
		/// </summary>
		public bool GetActionState(string action)
		{
			KeyValuePair<MouseButtons, Keys> binding;
			if (!_actions.TryGetValue(action, out binding))
				return false;
			return (Control.MouseButtons & binding.Key) == binding.Key
				&& Control.ModifierKeys == binding.Value;
		}
	}
}
