/*
 * Runs the last wizard step, where the user sets the mission folder name, mission name,
 * description and task name before saving. Activation fills the left panel from the generator's
 * MissionInfo, using localized starting text for null strings, and shows every rect except
 * territory plus every unit. Saving copies the panel back into MissionInfo. Between these,
 * OnMissionInfoChanged is the callback offered to the panel: it pushes the mission name to the GUI
 * at once, validates the entries, and sets the owner's error list and whether the save buttons are
 * enabled.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Editor.GameObjects;
using MissionEditor.EditorLogic;
using MissionGen.Forms;
using MissionGen.Objects.Generators;

namespace MissionGen.WizardLogic {
   /// <summary>
   /// Narrow view of the step handed to the final-step panel, through which the panel reports edits
   /// to the mission entries.
   /// </summary>
   public interface IStepFinalWW2WizardForForm {
      void OnMissionInfoChanged();
   }

   class StepFinalWW2Wizard : WW2WizardStepBase, IStepFinalWW2WizardForForm {
      public StepFinalWW2Wizard(IWW2WizardInterfaceForStep owner)
            : base(owner, WW2WizardAdditionalLocalization.StepFinalTitle, WW2WizardAdditionalLocalization.StepFinalDescription) {
         // The panel receives the step itself so it can call back through
         // IStepFinalWW2WizardForForm.
         _leftPanel = new WW2WizardLPanelStepFinal(this);
         _renderFlags.Rects = true;
         _renderFlags.RectNames = true;
         _renderFlags.Units = true;
         _renderFlags.Territory = true;
         _renderFlags.RectNamesEditorStyle = false;
         // Right-click rotation is off in this step.
         _selOptions._rightClickRotate = false;
         _selOptions.GetEditorDraggableSize = WW2WizardStepBase.GetViewUnitsSize;
      }

      #region IStepFinalWW2WizardForForm

      public void OnMissionInfoChanged() {
         // Reads the controls into the static scratch INFO, not a new object. Only the mission
         // name goes into the generator here; the other fields wait until OnSaveStep.
         _leftPanel.CopyFromControls(_tmpMissionInfoChanged);
         Objects.MissionInfo info = _owner.MissionGenerator.MissionInfo;
         info._missionName = _tmpMissionInfoChanged._missionName;
         _owner.UpdateGuiMissionInfo();
         bool dirNameIsNotEmpty, dirNameContainsCorrectSymbols, dirNameIsUnique;
         CalcMissionInfoChangedFlags(_tmpMissionInfoChanged, out dirNameIsNotEmpty, out dirNameContainsCorrectSymbols, out dirNameIsUnique);
         // Clearing drops messages left by the previous call. At most three slots are needed: one
         // folder-name error (the branches are else-if, so only the first failure counts), one
         // mission-name error and one task-name error.
         Array.Clear(_tmpErrorDescription, 0, _tmpErrorDescription.Length);
         int tmpErrorDescriptionIndex = 0;
         if (!dirNameIsNotEmpty) {
            _tmpErrorDescription[tmpErrorDescriptionIndex] = WW2WizardAdditionalLocalization.StepFinalErrorDirNameIsEmpty;
            ++tmpErrorDescriptionIndex;
         } else if (!dirNameContainsCorrectSymbols) {
            _tmpErrorDescription[tmpErrorDescriptionIndex] = WW2WizardAdditionalLocalization.StepFinalErrorDirNameNotContainsCorrectSymbols;
            ++tmpErrorDescriptionIndex;
         } else if (!dirNameIsUnique) {
            _tmpErrorDescription[tmpErrorDescriptionIndex] = WW2WizardAdditionalLocalization.StepFinalErrorDirNameAlreadyExists;
            ++tmpErrorDescriptionIndex;
         }
         bool missionNameIsNotEmpty = _tmpMissionInfoChanged._missionName != null && _tmpMissionInfoChanged._missionName.Length > 0;
         if (!missionNameIsNotEmpty) {
            _tmpErrorDescription[tmpErrorDescriptionIndex] = WW2WizardAdditionalLocalization.StepFinalErrorMissionNameEmpty;
            ++tmpErrorDescriptionIndex;
         }
         // A task name is required only when it is shown, which CopyInfoToLeftPanel ties to
         // single-player mode.
         bool taskNameIsValid = !_tmpMissionInfoChanged._showTaskName || _tmpMissionInfoChanged._taskName != null && _tmpMissionInfoChanged._taskName.Length > 0;
         if (!taskNameIsValid) {
            // This is the last possible slot, so the index is not advanced.
            _tmpErrorDescription[tmpErrorDescriptionIndex] = WW2WizardAdditionalLocalization.StepFinalErrorTaskNameEmpty;
         }
         _owner.ErrorDescription = _tmpErrorDescription;
         // The save buttons are enabled only when all five checks pass.
         _owner.BottomFinalButtons.SaveBtnsEnabled = dirNameIsNotEmpty && dirNameContainsCorrectSymbols && dirNameIsUnique && missionNameIsNotEmpty && taskNameIsValid;
      }

      /// <summary>
      /// Computes the flags in order and reports a later flag as true when an earlier one fails, so
      /// the caller names only the first problem. _dirName must be non-null. Example: for "my
      /// mission" the regex matches "my" at index 0 with length 2, which is not 10. The symbols
      /// flag is false, and uniqueness is not queried but set to true.
      /// </summary>
      private void CalcMissionInfoChangedFlags(WW2WizardLPanelStepFinal.INFO info, out bool dirNameIsNotEmpty, out bool dirNameContainsCorrectSymbols, out bool dirNameIsUnique) {
         dirNameIsNotEmpty = info._dirName.Length > 0;
         if (dirNameIsNotEmpty) {
            Match match = _tmpCheckMissionDirName.Match(info._dirName);
            dirNameContainsCorrectSymbols = match != null && match.Index == 0 && info._dirName.Length == match.Length && match.Length > 0;
         } else {
            dirNameContainsCorrectSymbols = true;
         }
         if (dirNameIsNotEmpty && dirNameContainsCorrectSymbols) {
            // The campaign folders are checked only for a name that is non-empty and well formed.
            dirNameIsUnique = !ACDataRequests.DoesMissionDirExist(_owner.CampaignDirs, info._dirName);
         } else {
            dirNameIsUnique = true;
         }
      }

      #endregion

      public override Type NextStepType {
         // This step is the last one, so asking for the next step throws.
         get { throw new InvalidOperationException(); }
      }

      protected override void OnActivateStep() {
         this.CopyInfoToLeftPanel();
         // The run-game button is available only in single-player mode.
         _owner.BottomFinalButtons.RunGameBtnEnabled = _owner.MissionGenerator.SinglePlayerMode;
         _owner.MissionGenerator.SetAllRectsVisibleExceptForTerritory();
         _owner.MissionGenerator.SetAllUnitsVisible();
      }

      protected override void OnSaveStep() {
         // Selection state is reset to the defaults before the panel values are copied back.
         Selection.Instance.ClearAll();
         Selection.Instance.Options = Selection.DefaultOptions;
         this.CopyInfoFromLeftPanel();
      }

      protected override UserControl LeftPanel {
         get { return _leftPanel; }
      }

      protected override WW2WizardBottomButtonsBase BottomPanel {
         get { return _owner.BottomFinalButtons; }
      }

      private void CopyInfoToLeftPanel() {
         WW2WizardLPanelStepFinal.INFO info = new WW2WizardLPanelStepFinal.INFO();
         MissionGenerator missionGenerator = _owner.MissionGenerator;
         Objects.MissionInfo generatorInfo = missionGenerator.MissionInfo;
         info._dirName = generatorInfo.MissionDirName;
         info._missionName = generatorInfo._missionName;
         // Null fields mean the value was never set; the panel then shows localized starting text
         // instead.
         if (info._missionName == null) {
            info._missionName = WW2WizardAdditionalLocalization.StepFinalInitialMissionName;
         }
         info._missionDescription = generatorInfo._missionDescription;
         if (info._missionDescription == null) {
            info._missionDescription = WW2WizardAdditionalLocalization.StepFinalInitialMissionDescription;
         }
         info._taskName = generatorInfo._taskName;
         if (info._taskName == null) {
            info._taskName = WW2WizardAdditionalLocalization.StepFinalInitialTaskDescription;
         }
         // This drives both whether the task name is shown and whether it is validated.
         info._showTaskName = missionGenerator.SinglePlayerMode;
         _leftPanel.CopyToControls(info);
         _leftPanel.SelectMainElement();
      }

      private void CopyInfoFromLeftPanel() {
         WW2WizardLPanelStepFinal.INFO info = new WW2WizardLPanelStepFinal.INFO();
         _leftPanel.CopyFromControls(info);
         Objects.MissionInfo generatorInfo = _owner.MissionGenerator.MissionInfo;
         // All four texts are written back. _showTaskName is not, because it is derived from the
         // mode each time the step activates.
         generatorInfo.MissionDirName = info._dirName;
         generatorInfo._missionName = info._missionName;
         generatorInfo._missionDescription = info._missionDescription;
         generatorInfo._taskName = info._taskName;
      }

      private WW2WizardLPanelStepFinal _leftPanel;

      /// <summary>
      /// Static scratch buffers are shared by every instance of this class and overwritten by each
      /// validation call.
      /// </summary>
      private static readonly string[] _tmpErrorDescription = new string[3];
      private static readonly WW2WizardLPanelStepFinal.INFO _tmpMissionInfoChanged = new WW2WizardLPanelStepFinal.INFO();
      /// <summary>
      /// Combined with the index and length check in CalcMissionInfoChangedFlags, this accepts only
      /// names made entirely of ASCII letters, digits and underscores.
      /// </summary>
      private static readonly Regex _tmpCheckMissionDirName = new Regex("[_a-zA-Z0-9]+[_a-zA-Z0-9]*");
   }
}
