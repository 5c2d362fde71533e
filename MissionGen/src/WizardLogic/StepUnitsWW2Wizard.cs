/*
 * Runs the wizard step where the user fills each army with units. In the left panel, units are
 * grouped into records of at most ten that share unit data and crew level. On activation the panel
 * is built from the mission's armies: armies from index 1 up are listed with their rects, and in
 * single-player missions army 0 becomes the player reserves. On save, only the reserves cost is
 * copied back, and undefined units are removed. Panel callbacks change a record's MissionUnits
 * directly through the UnitGenerator, then reselect those units on the map and revalidate, which
 * sets the error list and the Next button. Map selection changes flow back to update the shown
 * object name and the panel's selected record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Editor;
using Editor.JavaClasses;
using Editor.Utils;
using MissionEditor;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;
using MissionGen.Forms;
using MissionGen.Objects;
using MissionGen.Objects.Generators;

namespace MissionGen.WizardLogic {
   class StepUnitsWW2Wizard: WW2WizardStepBase, IStepUnitsWW2WizardForForm {
      public StepUnitsWW2Wizard(IWW2WizardInterfaceForStep owner) : base(owner, WW2WizardAdditionalLocalization.StepUnitsTitle, WW2WizardAdditionalLocalization.StepUnitsDescription) {
         // The panel gets the step as its callback target and a cap of 20 records.
         _leftPanel = new WW2WizardLPanelStepUnits(this, _maxRecordsCount);
         _renderFlags.Rects = true;
         _renderFlags.Units = true;
         _renderFlags.RectNames = false;
         _renderFlags.Territory = false;
         _renderFlags.RectNamesEditorStyle = false;
         // Drags are routed through OnChangeMissionUnitPos, which keeps units inside their army's
         // rect.
         _selOptions._rightClickRotate = true;
         _selOptions.onChangeDraggablePos = this.OnChangeMissionUnitPos;
         _selOptions.GetEditorDraggableSize = WW2WizardStepBase.GetViewUnitsSize;
      }

      #region IStepUnitsWW2WizardForForm

      /// <summary>
      /// Shows only the current army's rect and its units for the chosen deployment flag, then
      /// reselects the units of the current record.
      /// </summary>
      public void OnCurArmyIdChanged() {
         int id = _leftPanel.ArmyIndex;
         bool deployment = _leftPanel.Deployment;
         _owner.MissionGenerator.SetArmyRectVisibleOnly(id);
         _owner.MissionGenerator.SetArmyUnitsVisibleOnly(id, deployment);
         SelectRecordUnits(_leftPanel.SelectedRecord);
      }

      /// <summary>
      /// Updates the record in place. Growth is capped at _maxUnitsPerRecord, and shrinking removes
      /// units from the end. Example: with 8 units, newCount 15 is clamped to 10 and two units are
      /// added to the army. With 8 units, newCount 3 removes the last five.
      /// </summary>
      public void OnUnitsCountChanged(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord inOutUnitsRecord, int newCount) {
         int idArmy = _leftPanel.ArmyIndex;
         bool deployment = _leftPanel.Deployment;
         MissionGenerator missionGenerator = _owner.MissionGenerator;
         MissionArmy army = missionGenerator.ArmyGenerator.GetArmy(idArmy, deployment);
         if (newCount > inOutUnitsRecord._units.Count) {
            if (newCount > _maxUnitsPerRecord) {
               newCount = _maxUnitsPerRecord;
            }
            while (newCount > inOutUnitsRecord._units.Count) {
               MissionUnit unit = missionGenerator.UnitGenerator.AddUnit(army, inOutUnitsRecord._type, inOutUnitsRecord._acUnitData, inOutUnitsRecord._level);
               inOutUnitsRecord._units.Add(unit);
            }
            // Visibility is re-applied after units are added, because the new units belong to the
            // current army.
            _owner.MissionGenerator.SetArmyUnitsVisibleOnly(idArmy, deployment);
         } else if (newCount < inOutUnitsRecord._units.Count) {
            while (newCount < inOutUnitsRecord._units.Count) {
               int lastIndex = inOutUnitsRecord._units.Count - 1;
               MissionUnit lastChild = inOutUnitsRecord._units[lastIndex];
               UnitGenerator.RemoveUnit(lastChild);
               inOutUnitsRecord._units.RemoveAt(lastIndex);
            }
         }
         SelectRecordUnits(inOutUnitsRecord);
         this.OnMissionUnitsChanged();
      }

      public void OnUnitsExpChanged(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord inOutUnitsRecord, LevelTypes level) {
         int idArmy = _leftPanel.ArmyIndex;
         bool deployment = _leftPanel.Deployment;
         foreach (MissionUnit unit in inOutUnitsRecord._units) {
            // The level is stored on each unit as its name string, the same form SetArmyInfo
            // parses back.
            unit.CrewSetLevel.Value = LevelTypesParser.GetName(level);
         }
         inOutUnitsRecord._level = level;
         _owner.MissionGenerator.SetArmyUnitsVisibleOnly(idArmy, deployment);
         SelectRecordUnits(inOutUnitsRecord);
         this.OnMissionUnitsChanged();
      }

      public void OnUnitsTypeChanged(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord inOutUnitsRecord, ClassificationTypes type) {
         int idArmy = _leftPanel.ArmyIndex;
         bool deployment = _leftPanel.Deployment;
         MissionGenerator missionGenerator = _owner.MissionGenerator;
         foreach (MissionUnit unit in inOutUnitsRecord._units) {
            // Passing null data turns each unit into a bare member of the new classification. The
            // record's data is then cleared to match, until OnUnitsDataChanged supplies specific
            // data.
            missionGenerator.UnitGenerator.SetUnitData(unit, type, null, inOutUnitsRecord._level);
         }
         inOutUnitsRecord._acUnitData = null;
         inOutUnitsRecord._type = type;
         missionGenerator.SetArmyUnitsVisibleOnly(idArmy, deployment);
         SelectRecordUnits(inOutUnitsRecord);
         this.OnMissionUnitsChanged();
      }

      public void OnUnitsDataChanged(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord inOutUnitsRecord, ACUnitData data) {
         int idArmy = _leftPanel.ArmyIndex;
         bool deployment = _leftPanel.Deployment;
         MissionGenerator missionGenerator = _owner.MissionGenerator;
         foreach (MissionUnit unit in inOutUnitsRecord._units) {
            missionGenerator.UnitGenerator.SetUnitData(unit, data.unitClassification, data, inOutUnitsRecord._level);
         }
         inOutUnitsRecord._acUnitData = data;
         missionGenerator.SetArmyUnitsVisibleOnly(idArmy, deployment);
         SelectRecordUnits(inOutUnitsRecord);
         this.OnMissionUnitsChanged();
      }

      public void OnUnitsRecordWasRemoved(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord inOutUnitsRecord) {
         // Deletes every unit of the record, last first, then revalidates.
         while (inOutUnitsRecord._units.Count > 0) {
            int lastIndex = inOutUnitsRecord._units.Count - 1;
            MissionUnit lastChild = inOutUnitsRecord._units[lastIndex];
            UnitGenerator.RemoveUnit(lastChild);
            inOutUnitsRecord._units.RemoveAt(lastIndex);
         }
         this.OnMissionUnitsChanged();
      }

      public void OnUserChangedSelection(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord selectedRecord) {
         SelectRecordUnits(selectedRecord);
      }

      public void OnArrangeObjects(int objPerLine, int distObjects, int distLines) {
         // Passes the row layout straight to the formation of the current selection.
         Formation formation = Selection.Instance.Formation;
         formation.ArrangeMissionGenFormation(objPerLine, distObjects, distLines);
      }

      #endregion

      public override Type NextStepType {
         get {
            // Single-player missions go straight to the final step; other missions go through the
            // multiplayer zones step first.
            if (_owner.MissionGenerator.SinglePlayerMode) {
               return typeof(StepFinalWW2Wizard);
            } else {
               return typeof(StepMPZonesWW2Wizard);
            }
         }
      }

      protected override void OnSelectionChanged() {
         try {
            // Humans are mapped to the unit whose crew they belong to, so the name and record
            // lookup see owning units. The finally block empties the static dictionary so it holds
            // no units between calls.
            GetSelectedCrewUnits(_tmpSelectionChangedDic);
            _owner.MapObjectName = CalcMapObjectName(_tmpSelectionChangedDic);
            _leftPanel.ObjectsCountInFormation = Selection.Instance.Formation.Count;
            // While SelectRecordUnits is making the selection itself, the panel's record is left
            // unchanged.
            if (!_lockLeftPanelSelectionUpdate) {
               _leftPanel.SelectedRecord = _leftPanel.FindCurArmyRecord(_tmpSelectionChangedDic);
            }
         } finally {
            _tmpSelectionChangedDic.Clear();
         }
      }

      public override void OnMapDeleteBtnPressed() {
         try {
            GetSelectedCrewUnits(_tmpSelectedUnitsToRemove);
            // The selection and the panel's record are cleared before removal, so neither still
            // points at a deleted unit.
            Selection.Instance.ClearAll();
            _leftPanel.SelectedRecord = null;
            _leftPanel.ExcludeUnitsFromGUIList(_tmpSelectedUnitsToRemove);
            foreach (KeyValuePair<MissionUnit, MissionUnit> pair in _tmpSelectedUnitsToRemove) {
               UnitGenerator.RemoveUnit(pair.Value);
            }
         } finally {
            _tmpSelectedUnitsToRemove.Clear();
         }
         this.OnMissionUnitsChanged();
      }

      protected override void OnActivateStep() {
         Selection.Instance.EditMode = EditMode.ArmyUnits;
         // The object name stays blank until something is selected.
         _owner.MapObjectName = "";
         this.CopyInfoToLeftPanelControls();
         this.OnDataValidPossiblyChanged();
         _leftPanel.SelectMainElement();
      }

      protected override void OnSaveStep() {
         this.CopyLeftPanelControlsToInfo();
         _leftPanel.ClearInfo();
         MissionGenerator missionGenerator = _owner.MissionGenerator;
         // Units the generator reports as not defined are dropped when leaving the step.
         missionGenerator.UnitGenerator.RemoveNotDefinedUnits();
      }

      protected override UserControl LeftPanel {
         get { return _leftPanel; }
      }

      protected override WW2WizardBottomButtonsBase BottomPanel {
         get { return _owner.BottomButtons; }
      }

      /// <summary>
      /// A draggable that is not a MissionUnit is placed at the point as given. A MissionUnit is
      /// first clamped into its army's rect, and its crew keep their offsets. Example: a unit at
      /// (10,10) with a crew member at (12,9), dragged to (50,50) inside the rect, moves the crew
      /// member to (52,49).
      /// </summary>
      private void OnChangeMissionUnitPos(IViewDraggable draggable, float x, float y) {
         if (!(draggable is MissionUnit)) {
            System.Drawing.PointF pos = new System.Drawing.PointF();
            pos.X = x;
            pos.Y = y;
            draggable.SetWorldPoint(pos);
         } else {
            MissionUnit unit = (MissionUnit)draggable;
            _tmpNewUtilsUnitPos.Set(x, y);
            MissionRect army = _owner.MissionGenerator.ArmyGenerator.GetArmyRect(unit);
            army.Clamp(_tmpNewUtilsUnitPos);
            if (unit.HasCrew()) {
               // Crew are moved before unit.Point changes, because the offsets are measured from
               // the unit's old position.
               foreach (MissionUnit child in unit.CrewGroup.Units) {
                  float relX = child.Point.X - unit.Point.X;
                  float relZ = child.Point.Y - unit.Point.Y;
                  child.Point.Set(_tmpNewUtilsUnitPos.X + relX, _tmpNewUtilsUnitPos.Y + relZ);
               }
            }
            unit.Point.Set(_tmpNewUtilsUnitPos.X, _tmpNewUtilsUnitPos.Y);
         }
      }

      private void OnMissionUnitsChanged() {
         // The cap is recomputed because it is the summed cost of army 0, which changes as units
         // change.
         _leftPanel.MaxPlayersReservesCost = this.MaxPlayersReservesCost;
         this.OnDataValidPossiblyChanged();
      }

      private void CopyInfoToLeftPanelControls() {
         MissionGenerator missionGenerator = _owner.MissionGenerator;
         Mission mission = missionGenerator.Mission;
         WW2WizardLPanelStepUnits.Info info = new WW2WizardLPanelStepUnits.Info();
         // A mission is multiplayer whenever MPType is not none. The reserves cost is used only in
         // single player.
         info._multiPlayer = !(Mission.eMPType.none == mission.MPType);
         info._maxPlayerReservesCost = this.MaxPlayersReservesCost;
         if (!info._multiPlayer) {
            info._playerReservesCost = missionGenerator.MissionInfo._playerReservesCost;
         }
         ArmyList armyList = _owner.MissionGenerator.Mission.Armies;
         int countArmies = armyList.Count;
         // Starts at 1 because army 0 is not a listed army. In single player it becomes the player
         // reserves below, without its rect.
         for (int index = 1; index < countArmies; ++index) {
            WW2WizardLPanelStepUnits.InfoArmy infoArmy = new WW2WizardLPanelStepUnits.InfoArmy();
            MissionArmy missionArmy = armyList.GetArmy(index);
            SetArmyInfo(infoArmy, missionArmy, true);
            info._armies.Add(infoArmy);
         }
         if (!info._multiPlayer) {
            MissionArmy missionArmy = armyList.GetArmy(0);
            SetArmyInfo(info._playerReserves, missionArmy, false);
         }
         _leftPanel.CopyToControls(info);
      }

      private void CopyLeftPanelControlsToInfo() {
         WW2WizardLPanelStepUnits.Info info = new WW2WizardLPanelStepUnits.Info();
         _leftPanel.CopyFromControls(info);
         MissionGenerator missionGenerator = _owner.MissionGenerator;
         if (!info._multiPlayer) {
            missionGenerator.MissionInfo._playerReservesCost = info._playerReservesCost;
         }
      }

      private void OnDataValidPossiblyChanged() {
         MissionGenerator missionGenerator = _owner.MissionGenerator;
         UnitGenerator unitGenerator = missionGenerator.UnitGenerator;
         // The three checks are independent, and each failure takes the next slot, so up to three
         // messages appear. The last one does not advance the index.
         bool doAllArmiesHaveUnits = unitGenerator.DoAllArmiesHaveUnits();
         bool areAllUnitsDefined = unitGenerator.AreAllUnitsDefined();
         // A walkable unit count equal to the maximum is still accepted.
         bool enoughWalkableUnits = unitGenerator.WalkableUnitsCount <= MissionGenerator._maxWalkableUnitsCount;
         Array.Clear(_tmpErrorDescription, 0, _tmpErrorDescription.Length);
         int tmpErrorDescriptionIndex = 0;
         if (!doAllArmiesHaveUnits) {
            _tmpErrorDescription[tmpErrorDescriptionIndex] = WW2WizardAdditionalLocalization.StepUnitsWW2WizardErrorNotAllArmiesHaveUnits;
            tmpErrorDescriptionIndex += 1;
         }
         if (!areAllUnitsDefined) {
            _tmpErrorDescription[tmpErrorDescriptionIndex] = WW2WizardAdditionalLocalization.StepUnitsWW2WizardErrorNotAllUnitsDefined;
            tmpErrorDescriptionIndex += 1;
         }
         if (!enoughWalkableUnits) {
            _tmpErrorDescription[tmpErrorDescriptionIndex] = WW2WizardAdditionalLocalization.StepUnitsWW2WizardErrorTooManyUnits;
         }
         _owner.ErrorDescription = _tmpErrorDescription;
         _owner.BottomButtons.NextBtnEnabled = doAllArmiesHaveUnits && areAllUnitsDefined && enoughWalkableUnits;
      }

      /// <summary>
      /// Selects every unit of the record. A detachment with a crew group contributes its crew
      /// members instead of itself. The lock is set during the notification so OnSelectionChanged
      /// does not reassign the panel's record, and try/finally releases the lock even if the
      /// notification throws.
      /// </summary>
      private void SelectRecordUnits(WW2WizardLPanelStepUnits.InfoArmyUnitsRecord selectedRecord) {
         Selection selection = Selection.Instance;
         selection.ClearAll();
         if (selectedRecord != null) {
            foreach (MissionUnit unit in selectedRecord._units) {
               if (unit.IsDetachment() && unit.CrewGroup != null) {
                  foreach (MissionUnit crew in unit.CrewGroup) {
                     selection.Add(crew);
                  }
                  continue;
               }
               selection.Add(unit);
            }
         }
         _lockLeftPanelSelectionUpdate = true;
         try {
            selection.NotifySelectionChanged(eUpdateViewAction.RefreshFormation);
         } finally {
            _lockLeftPanelSelectionUpdate = false;
         }
      }

      /// <summary>
      /// Groups every unit of every group in the army by (data, level), then splits each group into
      /// records of at most ten. Example: 23 units with identical data and level give records of
      /// 10, 10 and 3.
      /// </summary>
      private void SetArmyInfo(WW2WizardLPanelStepUnits.InfoArmy result, MissionArmy army, bool saveAcRect) {
         result._missionArmy = army;
         result._country = CountryParser.Parse(army.Country.Value);
         if (saveAcRect) {
            // The rect is copied only for listed armies, not for the reserves.
            result._acRect.Set(_owner.MissionGenerator.ArmyGenerator.GetArmyRect(army.Index));
         }
         Dictionary<ACUnitDataLevelKey, IList<MissionUnit>> acDataToUnits = new Dictionary<ACUnitDataLevelKey, IList<MissionUnit>>();
         foreach (MissionGroup group in army.Groups) {
            foreach (MissionUnit unit in group) {
               ACUnitData data = unit.Data;
               LevelTypes level = LevelTypesParser.Parse(unit.CrewSetLevel.Value);
               ACUnitDataLevelKey key = new ACUnitDataLevelKey(data, level);
               IList<MissionUnit> units;
               if (acDataToUnits.ContainsKey(key)) {
                  units = acDataToUnits[key];
               } else {
                  units = new List<MissionUnit>();
                  acDataToUnits[key] = units;
               }
               units.Add(unit);
            }
         }
         foreach (KeyValuePair<ACUnitDataLevelKey, IList<MissionUnit>> pair in acDataToUnits) {
            ACUnitDataLevelKey key = pair.Key;
            WW2WizardLPanelStepUnits.InfoArmyUnitsRecord record = CreateRecord(key);
            foreach (MissionUnit unit in pair.Value) {
               // A full record is stored and a new one started before the next unit is added. No
               // empty record is produced, and the record in progress is stored after the loop.
               if (_maxUnitsPerRecord == record._units.Count) {
                  result._unitRecords.Add(record);
                  record = CreateRecord(key);
               }
               record._units.Add(unit);
            }
            result._unitRecords.Add(record);
         }
      }

      private static WW2WizardLPanelStepUnits.InfoArmyUnitsRecord CreateRecord(ACUnitDataLevelKey dataLevel) {
         WW2WizardLPanelStepUnits.InfoArmyUnitsRecord record = new WW2WizardLPanelStepUnits.InfoArmyUnitsRecord();
         record._acUnitData = dataLevel.Data;
         record._level = dataLevel.Level;
         // Units without data give a record whose type is -1, the value this file uses for no
         // classification.
         if (dataLevel.Data == null) {
            record._type = (ClassificationTypes)(-1);
         } else {
            record._type = dataLevel.Data.unitClassification;
         }
         return record;
      }

      /// <summary>
      /// Uses the dictionary as a set, so each owning unit appears once however many of its crew
      /// are selected. Objects that are not MissionUnits are ignored.
      /// </summary>
      private static void GetSelectedCrewUnits(IDictionary<MissionUnit, MissionUnit> result) {
         result.Clear();
         foreach (object obj in Selection.Instance) {
            if (obj is MissionUnit) {
               MissionUnit unit = (MissionUnit)obj;
               if (unit.IsHuman()) {
                  MissionUnit actualUnit = unit.OwnerGroup.CrewOwner;
                  if (!result.ContainsKey(actualUnit)) {
                     result.Add(actualUnit, actualUnit);
                  }
               } else if (!result.ContainsKey(unit)) {
                  result.Add(unit, unit);
               }
            }
         }
      }

      /// <summary>
      /// Returns the short name when every unit shares the same ACUnitData instance. Failing that,
      /// it returns the localized classification name when all units share one parsable
      /// classification. Otherwise, or for an empty dictionary, it returns "". Example: two tanks
      /// of different models make the data inconsistent, but the shared type still yields the tanks
      /// name. The loop stops early once both checks have failed.
      /// </summary>
      private static string CalcMapObjectName(IDictionary<MissionUnit,MissionUnit> dic) {
         ClassificationTypes type = (ClassificationTypes)(-1);
         ACUnitData data = null;
         bool inconsistentData = false;
         bool inconsistentType = false;
         foreach (KeyValuePair<MissionUnit, MissionUnit> pair in dic) {
            if (!inconsistentData) {
               if (pair.Value.Data == null) {
                  inconsistentData = true;
               } else if (!object.ReferenceEquals(pair.Value.Data, data)) {
                  if (data == null) {
                     data = pair.Value.Data;
                  } else {
                     inconsistentData = true;
                  }
               }
            }
            if (!inconsistentType) {
               ClassificationTypes tmpType = ClassificationTypesParser.Parse(pair.Value.Classification.Value);
               if ((ClassificationTypes)(-1) == tmpType) {
                  inconsistentType = true;
               } else if (tmpType != type) {
                  if ((ClassificationTypes)(-1) == type) {
                     type = tmpType;
                  } else {
                     inconsistentType = true;
                  }
               }
            }
            if (inconsistentType && inconsistentData) {
               break;
            }
         }
         if (!inconsistentData && data != null) {
            return data.LocalShortName;
         }
         if (!inconsistentType && (ClassificationTypes)(-1) != type) {
            return GetLocClassificationName(type);
         }
         return "";
      }

      private static string GetLocClassificationName(ClassificationTypes type) {
         switch (type) {
            case (ClassificationTypes)(-1): return null;
            case ClassificationTypes.artillery: return WW2WizardAdditionalLocalization.StepUnitsWW2Wizard_ClassificationArtillery;
            case ClassificationTypes.tanks: return WW2WizardAdditionalLocalization.StepUnitsWW2Wizard_ClassificationTanks;
            case ClassificationTypes.car: return WW2WizardAdditionalLocalization.StepUnitsWW2Wizard_ClassificationCar;
            case ClassificationTypes.detachment: return WW2WizardAdditionalLocalization.StepUnitsWW2Wizard_ClassificationDetachment;
            case ClassificationTypes.armoredcar: return WW2WizardAdditionalLocalization.StepUnitsWW2Wizard_ClassificationArmoredCar;
            case ClassificationTypes.spg: return WW2WizardAdditionalLocalization.StepUnitsWW2Wizard_ClassificationSPG;
            case ClassificationTypes.hmg: return WW2WizardAdditionalLocalization.StepUnitsWW2Wizard_ClassificationHMG;
            case ClassificationTypes.flak: return WW2WizardAdditionalLocalization.StepUnitsWW2Wizard_ClassificationFlaks;
            case ClassificationTypes.fortification: return WW2WizardAdditionalLocalization.StepUnitsWW2Wizard_ClassificationFortification;
            case ClassificationTypes.howitzer: return WW2WizardAdditionalLocalization.StepUnitsWW2Wizard_ClassificationHowitzer;
         }
         // Classifications not listed above throw.
         throw new ArgumentException("Unexpected value " + type);
      }

      /// <summary>
      /// In single player this is the summed cost of army 0; in multiplayer it is 0.
      /// </summary>
      private int MaxPlayersReservesCost {
         get {
            Mission mission = _owner.MissionGenerator.Mission;
            int maxReservesCost;
            if (mission.MPType == Mission.eMPType.none) {
               MissionArmy mainArmy = mission.Armies.GetArmy(0);
               maxReservesCost = mainArmy.GetSumCost();
            } else {
               maxReservesCost = 0;
            }
            return maxReservesCost;
         }
      }

      /// <summary>
      /// Static scratch dictionaries are shared by all instances and emptied in finally blocks
      /// after each use.
      /// </summary>
      private static readonly IDictionary<MissionUnit, MissionUnit> _tmpSelectionChangedDic = new Dictionary<MissionUnit, MissionUnit>();
      private static readonly IDictionary<MissionUnit, MissionUnit> _tmpSelectedUnitsToRemove = new Dictionary<MissionUnit, MissionUnit>();
      /// <summary>
      /// Static scratch point, overwritten on every unit drag.
      /// </summary>
      private static Editor.Utils.PointF _tmpNewUtilsUnitPos = new Editor.Utils.PointF();

      private readonly WW2WizardLPanelStepUnits _leftPanel;
      /// <summary>
      /// True only while SelectRecordUnits is notifying a selection change.
      /// </summary>
      private bool _lockLeftPanelSelectionUpdate;
      /// <summary>
      /// Also applied when SetArmyInfo splits existing units into records.
      /// </summary>
      private const int _maxUnitsPerRecord = 10;
      private const int _maxRecordsCount = 20;

      private static readonly string[] _tmpErrorDescription = new string[3];
   }
}
