/*
 * Callbacks through which the MP zones step panel reports group, zone and army edits to the wizard
 * logic, plus two army id queries.
 */
using MissionGen.Forms;

namespace MissionGen.WizardLogic
{
    public interface IStepMPZonesWW2Wizard
    {
        void OnGroupWillBeAdded(WW2WizardLPanelStepMPZones.InfoGroup infoGroup);
        void OnGroupWillBeRemoved(WW2WizardLPanelStepMPZones.InfoGroup infoGroup);
        void OnCurGroupChanged();
        void OnZoneWillBeAdded(WW2WizardLPanelStepMPZones.InfoZone infoZone);
        void OnZoneWillBeRemoved(WW2WizardLPanelStepMPZones.InfoZone infoZone);
        void OnZonePosDirChanged(WW2WizardLPanelStepMPZones.InfoZone infoZone);
        void OnUserSelectedZone();
        void OnArmyWillBeAdded(int armyId);
        void OnArmyWillBeRemoved(int armyId);
        /// <summary>
        /// Returns an army id for the panel to use, while CanSetArmy answers yes or no for a given
        /// id.
        /// </summary>
        int GetNextNotBusyArmyId();
        bool CanSetArmy(int armyId);
    }
}
