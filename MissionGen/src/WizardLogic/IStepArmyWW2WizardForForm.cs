/*
 * Callbacks the army step's panel uses to add or remove an army and to report rectangle or
 * current-army changes.
 */
using Editor.Utils;
using MissionGen.Forms;

namespace MissionGen.WizardLogic {
   public interface IStepArmyWW2WizardForForm {
      WW2WizardLPanelStepArmy.InfoArmy AddArmy();
      void RemoveArmy(WW2WizardLPanelStepArmy.InfoArmy army, int armyId);
      void OnRectChanged(WW2WizardLPanelStepArmy.InfoArmy army, int armyId, Rect rect);
      void OnCurArmyIdChanged(WW2WizardLPanelStepArmy.InfoArmy army, int armyId);
   }
}
