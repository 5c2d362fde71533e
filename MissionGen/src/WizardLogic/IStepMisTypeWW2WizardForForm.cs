/*
 * Notifies the wizard logic that the mission type step's info changed.
 */
namespace MissionGen.WizardLogic
{
    public interface IStepMisTypeWW2WizardForForm
    {
        void OnInfoChanged();
    }
}
