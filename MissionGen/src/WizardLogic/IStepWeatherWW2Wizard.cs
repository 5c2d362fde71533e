/*
 * Weather step reports that its info changed, with no arguments.
 */
namespace MissionGen.WizardLogic
{
    public interface IStepWeatherWW2Wizard
    {
        void OnInfoChanged();
    }
}
