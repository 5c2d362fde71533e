/*
 * Wizard step for choosing the mission map. The constructor builds the left panel, fills the map
 * list from the available maps, preselects the first one, and turns off rendering of rects, rect
 * names, units and territory. Activating the step copies that info into the panel and disables
 * Back. Saving copies it back, clears the panel and writes the map name into MissionInfo. Picking
 * a different map in the panel loads it at once while lock flags are set, then recolors the
 * territory and rects.
 */
using System;
using System.Collections.Generic;

using System.Drawing;

using System.Windows.Forms;

using MissionGen.Forms;

using MissionEditor.Objects;
using MissionGen.Objects;
using Editor.GameObjects;

namespace MissionGen.WizardLogic
{
    /// <remarks>
    /// member of IStepMapsWW2WizardForForm will be called only if step is active
    /// </remarks>
    class StepMapsWW2Wizard : WW2WizardStepBase, IStepMapsWW2WizardForForm
    {
        /// <summary>
        /// Static buffer of three error slots shared by all instances and cleared on each
        /// validation; this step fills only slot 0.
        /// </summary>
        private static readonly string[] _tmpErrorDescription = new string[3];

        private WW2WizardLPanelStepMaps _leftPanel;
        private WW2WizardLPanelStepMaps.SETINFO _info;

        public StepMapsWW2Wizard(IWW2WizardInterfaceForStep owner)
            : base(owner, WW2WizardAdditionalLocalization.StepMapsTitle,
                          WW2WizardAdditionalLocalization.StepMapsDescription)
        {
            //--
            _leftPanel = new WW2WizardLPanelStepMaps(this);
            _leftPanel.MapChanged += new WW2WizardLPanelStepMaps.MapChangedHandler(MapChanged);
            //--
            _info = new WW2WizardLPanelStepMaps.SETINFO();
            System.Collections.IList maps = ACDataRequests.GetAvailableMaps();
            foreach (string s in maps) _info._maps.Add(s);

            // With no maps available, the selected name keeps its default and nothing is
            // preselected.
            if (maps.Count > 0)
            {
                _info._selectedMapName = (string)maps[0];
            }
            //--
            _renderFlags.Rects = false;
            _renderFlags.RectNames = false;
            _renderFlags.Units = false;
            _renderFlags.Territory = false;
            _renderFlags.RectNamesEditorStyle = false;
        }

        public void OnControlsChanged(bool mapSelected)
        {
            // Clearing first removes an error from an earlier call, so a valid selection reports
            // no errors.
            Array.Clear(_tmpErrorDescription, 0, _tmpErrorDescription.Length);

            if (!mapSelected) _tmpErrorDescription[0] = WW2WizardAdditionalLocalization.StepMapsErrorMapNotSelected;

            _owner.ErrorDescription = _tmpErrorDescription;
            _owner.BottomButtons.NextBtnEnabled = mapSelected;
        }

        protected override void OnActivateStep()
        {
            _owner.BottomButtons.BackBtnEnabled = false;

            _leftPanel.CopyToControls(_info);
            _leftPanel.SelectMainElement();
        }

        protected override void OnSaveStep()
        {
            // The panel is read before it is cleared, so _info holds the choice that is written to
            // MissionInfo.
            _leftPanel.CopyFromControls(_info);
            _leftPanel.ClearInfo();

            MissionInfo missionInfo = _owner.MissionGenerator.MissionInfo;
            missionInfo.MapName = _info._selectedMapName;
        }

        public override Type NextStepType
        {
            get
            {
                return typeof(StepTerritoryWW2Wizard);
            }
        }

        protected override UserControl LeftPanel
        {
            get
            {
                return _leftPanel;
            }
        }

        protected override WW2WizardBottomButtonsBase BottomPanel
        {
            get
            {
                return _owner.BottomButtons;
            }
        }

       private void MapChanged(string dirName)
        {
            // Choosing the map that is already set, ignoring case, reloads and recolors nothing.
            if (dirName.Equals(_owner.MissionGenerator.MissionInfo.MapName, System.StringComparison.InvariantCultureIgnoreCase)) return;

            // Lock flags are raised on the panel, the owner and the buttons while the map is set
            // and the GUI is refreshed, then lowered in the same order.
            _leftPanel.LockedToLoadMap = true;
            _owner.LockedToLoadMap = true;
            _owner.BottomButtons.LockedToLoadMap = true;

            _owner.MissionGenerator.MissionInfo.MapName = dirName;
            _owner.UpdateGuiMissionInfo();

            _leftPanel.LockedToLoadMap = false;
            _owner.LockedToLoadMap = false;
            _owner.BottomButtons.LockedToLoadMap = false;
            
            _leftPanel.SelectChooseMapControl();

            // Runs after the new map is set, so the color is read from the newly loaded textures.
            UpdateMapColorInfo(_owner.MissionGenerator.Mission);
        }

        /// <summary>
        /// Gives the territory and every rect the same rect color from the mission's texture color
        /// scheme.
        /// </summary>
        private static void UpdateMapColorInfo(Mission mission)
        {
            Color color = mission._textures.ColorScheme.ColorRect;
            mission.Territory.Color = color;

            foreach (MissionRect rect in mission.Rects)
                rect.Color = color;
        }
    }
}
