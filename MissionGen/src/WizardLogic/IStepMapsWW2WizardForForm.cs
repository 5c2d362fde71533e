/*
 * Maps step form reports control changes and whether a map is selected.
 */
namespace MissionGen.WizardLogic
{
    public interface IStepMapsWW2WizardForForm
    {
        void OnControlsChanged(bool mapSelected);
    }
}
