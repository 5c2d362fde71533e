/*
 * Form-facing entry points of the wizard: load and close, step navigation, the save and exit
 * variants, and map view controls and layers.
 */
namespace MissionGen.WizardLogic
{
    /// <summary>
    /// This is the interface for the Wizard logic of all steps.
    /// </summary>
    public interface IWW2WizardInterfaceForForm
    {
        void OnWizardFormLoaded();
        /// <summary>
        /// Direction and zoom handlers take a bool for press state, so one method can serve both
        /// the press and the release of a button.
        /// </summary>
        void OnMapUpButton(bool pressed);
        void OnMapDownButton(bool pressed);
        void OnMapLeftButton(bool pressed);
        void OnMapRightButton(bool pressed);
        void OnMapZoomInButton(bool pressed);
        void OnMapZoomOutButton(bool pressed);
        void OnMapCenterOutButtonPressed();
        void OnMapDeleteBtnPressed();
        void OnShowMapHeightFieldChanged(bool wasChecked);
        void OnShowMapIsolinesChanged(bool wasChecked);
        void OnShowMapTreesChanged(bool wasChecked);
        void OnShowMapStaticsChanged(bool wasChecked);
        /// <summary>
        /// The only query here besides plain handlers, letting the form ask whether the wizard may
        /// close.
        /// </summary>
        bool CanCloseWizard();
        void OnWizardClosed();
        void OnNextButtonPressed();
        void OnBackButtonPressed();
        void OnExitButtonPressed();
        void OnSaveAndExitButtonPressed();
        void OnSaveAndLaunchTheGameButtonPressed();
        void OnSaveAndLaunchTheEditorButtonPressed();
        void SetMousePos(float x, float y, bool visible);
    }
}
