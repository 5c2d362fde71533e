/*
 * Callbacks from the support step panel to the wizard logic for army switches, support record
 * edits and selection changes.
 */
using MissionGen.Forms;

namespace MissionGen.WizardLogic
{
    public interface IStepSupportWW2WizardForForm
    {
        void OnCurArmyIdChanged();
        void OnSupportWillBeAdded(WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport);
        void OnSupportWillBeRemoved(WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport);
        void OnSupportPresetChanged(WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport);
        void OnSupportXChanged(WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport);
        void OnSupportYChanged(WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport);
        /// <summary>
        /// Each validator gets the edited coordinate by ref so it may be changed in place, with the
        /// other coordinate passed in for context.
        /// </summary>
        void ValidateSupportPosX(ref int x, int y);
        void ValidateSupportPosY(int x, ref int y);
        void OnUserChangedSelection();
    }
}
