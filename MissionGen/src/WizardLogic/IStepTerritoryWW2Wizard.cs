/*
 * Territory step reports that its controls changed, with no arguments.
 */
namespace MissionGen.WizardLogic
{
    public interface IStepTerritoryWW2Wizard
    {
        void OnControlsChanged();
    }
}
