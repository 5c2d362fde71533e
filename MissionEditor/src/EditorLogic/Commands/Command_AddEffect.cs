using Editor.Commands;

using MissionEditor.Objects.Effects;

namespace MissionEditor.EditorLogic.Commands
{
	/// <summary>
	/// Command for adding <see cref="MissionEffect"/>.
	/// </summary>
	internal class Command_AddEffect : ICommandSymmetric
	{
		/// <summary>
		/// The effect to add.
		/// </summary>
		private MissionEffect _effect;

		/// <summary>
		/// Initialize a new instance of <see cref="Command_AddEffect"/> class
		/// to addd the given effect.
		/// </summary>
		/// <param name="effect">The effect to add.</param>
		public Command_AddEffect(MissionEffect effect)
		{
			_effect = effect;
		}

		#region ICommand Members

		/// <summary>
		/// Selection and view refresh happen only when notifyUI is true, so batch callers can add
		/// many effects and refresh once.
		/// </summary>
		public object Do(bool notifyUI)
		{
			MissionEffects.AddEffect(_effect);
			if (notifyUI)
			{
				Selection.Instance.Set(_effect);
				Editor.DocumentManager.Instance.
					UpdateViews(MissionEffects.getInstance(), 
								Editor.UpdateViewArgs.UpdateAll);
			}
			return true;
		}

		/// <summary>
		/// The effect is removed from the selection even when notifyUI is false, so the selection
		/// never keeps a removed effect.
		/// </summary>
		public void Undo(bool notifyUI)
		{
			MissionEffects.RemoveEffect(_effect);
			Selection.Instance.Remove(_effect);
			if (notifyUI)
				Editor.DocumentManager.Instance.
					UpdateViews(MissionEffects.getInstance(), 
									Editor.UpdateViewArgs.UpdateAll);
		}

		#endregion
	}
}
