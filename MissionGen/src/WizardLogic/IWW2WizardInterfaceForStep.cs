using System;
using System.Windows.Forms;
using Editor.Utils;
using MissionGen.Forms;
using MissionGen.Objects.Generators;

namespace MissionGen.WizardLogic
{
    /// <summary>
    /// This is the internal interface for wizard for step.
    /// </summary>
    internal interface IWW2WizardInterfaceForStep
    {
        void SetStepDescription(string title, string description);
        /// <summary>
        /// Each step supplies its own left panel and bottom button bar.
        /// </summary>
        void SetLeftBottomPanels(UserControl leftControl, WW2WizardBottomButtonsBase bottomControl);
        /// <summary>
        /// Limits map navigation to the given rectangle until UnlockMapViewRect is called.
        /// </summary>
        void LockMapViewRect(Rect rect);
        void UnlockMapViewRect();

        String MapObjectName { set; }
        /// <summary>
        /// Set to null to reset the description
        /// </summary>
        string[] ErrorDescription { set; }

        MissionGenerator MissionGenerator { get; }

        void UpdateGuiMissionInfo();
        WW2WizardBottomButtons BottomButtons { get; }
        WW2WizardBottomFinalButtons BottomFinalButtons { get; }

        String[] CampaignDirs { get; }

        /// <summary>
        /// Setting this to true stops another map from being loaded while a step depends on the
        /// current one.
        /// </summary>
        bool LockedToLoadMap { set; }
    }
}
