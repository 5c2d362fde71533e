/*
 * An undoable editor command that adds one sound to a mission sound collection and removes it
 * again on undo. When notifyUI is set, it also selects the sound and refreshes the views of that
 * collection.
 */
using System.Collections.Generic;
using Editor.Commands;
using Editor;
using MissionEditor.Objects.Sounds;

namespace MissionEditor.EditorLogic.Commands
{
	public class Command_AddSound : ICommandSymmetric
    {
        private MissionSounds _sounds;
        private MissionSound _sound;
		public Command_AddSound(MissionSounds sounds, MissionSound sound)
		{
            _sounds = sounds;
            _sound = sound;
		}

		public object Do(bool notifyUI)
		{
            _sounds.AddSound(_sound);

            if (notifyUI)
            {
                Selection.Instance.Set(_sound);
                DocumentManager.Instance.UpdateViews(_sounds, UpdateViewArgs.UpdateAll);
            }

            // Do returns a plain true rather than the added sound.
            return true;
		}

		public void Undo(bool notifyUI)
		{
            _sounds.RemoveSound(_sound);
            // Runs whether or not notifyUI is set, while Do selects only when notifying.
            Selection.Instance.Remove(_sound);
            
            if (notifyUI)
            {
                DocumentManager.Instance.UpdateViews(_sounds, UpdateViewArgs.UpdateAll);
            }
		}
	}
}
