/*
 * Callbacks from the units step panel to the wizard logic: army switches, edits to one units
 * record's count, level, classification or data, record removal, selection, and object
 * arrangement.
 */
using MissionGen.Forms;
using Editor.JavaClasses;

namespace MissionGen.WizardLogic
{
    public interface IStepUnitsWW2WizardForForm
    {
        void OnCurArmyIdChanged();
        void OnUnitsCountChanged(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord inOutUnitsRecord, int newCount);
        void OnUnitsExpChanged(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord inOutUnitsRecord, LevelTypes level);
        void OnUnitsTypeChanged(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord inOutUnitsRecord, ClassificationTypes type);
        void OnUnitsDataChanged(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord inOutUnitsRecord, ACUnitData data);
        void OnUnitsRecordWasRemoved(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord inOutUnitsRecord);
        void OnUserChangedSelection(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord selectedRecord);
        /// <summary>
        /// Three integers drive the layout: objects per line, spacing between objects, and spacing
        /// between lines.
        /// </summary>
        void OnArrangeObjects(int objPerLine, int distObjects, int distLines);
    }
}
