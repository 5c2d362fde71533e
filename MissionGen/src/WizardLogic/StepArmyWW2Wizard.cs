/*
 * Wizard step where the user sets each army's rectangle and country. On activation it records the
 * center of every army rect and fills the left panel from the armies, starting at id 1, not 0.
 * While the step is open, drags on the current army's rect are kept inside the territory and above
 * a minimum size. On save it writes countries back, dropping units and supports of any army whose
 * country changed, and marks armies playable in multiplayer. It then rounds and clamps each rect
 * and moves that army's units by how far its center shifted since activation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Editor.JavaClasses;
using Editor.Utils;
using PointF = System.Drawing.PointF;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;
using MissionGen.Forms;
using MissionGen.Objects.Generators;

namespace MissionGen.WizardLogic
{
    internal class StepArmyWW2Wizard : WW2WizardStepBase, IStepArmyWW2WizardForForm
    {
        /// <summary>
        /// Scratch object that AddArmy fills and returns; each call overwrites it, so a caller must
        /// take what it needs before the next AddArmy.
        /// </summary>
        private static readonly WW2WizardLPanelStepArmy.InfoArmy tmpAddedArmyInfo =
            new WW2WizardLPanelStepArmy.InfoArmy();

        /// <summary>
        /// Scratch rects that receive the territory-with-border bounds, reused on every drag and
        /// save instead of allocating.
        /// </summary>
        private static readonly Rect _tmpTerritoryWithARectBorder = new Rect();
        private static readonly Rect _tmpClampedTerritoryWithARectBorder = new Rect();
        private readonly WW2WizardLPanelStepArmy _leftPanel;
        /// <summary>
        /// Centers of the army rects taken at activation, with position i holding army id i+1;
        /// OnSaveStep uses them to measure how far each rect moved.
        /// </summary>
        private readonly IList<PointF> _oldCenterPointArmyRects = new List<PointF>(8);


        public StepArmyWW2Wizard(IWW2WizardInterfaceForStep owner)
            : base(owner, WW2WizardAdditionalLocalization.StepArmyTitle, WW2WizardAdditionalLocalization.StepArmyDescription)
        {
            _leftPanel = new WW2WizardLPanelStepArmy(this, MissionGenerator._minARectSize);

            // Drags and resizes of mission rects go to OnChangeMissionRectPosSize, which keeps
            // army rects constrained.
            _selOptions.OnChangeMissionRect = OnChangeMissionRectPosSize;
            _renderFlags.Rects = true;
            _renderFlags.RectNames = true;
            _renderFlags.Units = false;
            _renderFlags.Territory = true;
            _renderFlags.RectNamesEditorStyle = false;
        }

        public WW2WizardLPanelStepArmy.InfoArmy AddArmy()
        {
            MissionGenerator generator = _owner.MissionGenerator;
            MissionArmy army = generator.ArmyGenerator.AddArmy();
            SetArmyInfo(tmpAddedArmyInfo, army);
            // After an add, only the rect of the army currently picked in the panel stays visible.
            _owner.MissionGenerator.SetArmyRectVisibleOnly(_leftPanel.ArmyIndex);

            return tmpAddedArmyInfo;
        }

        public void RemoveArmy(WW2WizardLPanelStepArmy.InfoArmy army, int armyId)
        {
            _owner.MissionGenerator.ArmyGenerator.RemoveArmy(army._missionArmy, armyId);
            // Army id n maps to stored position n-1; the guard skips id 0 and ids past the stored
            // list, e.g. id 3 when only two centers are stored.
            if (armyId >= 1 && armyId - 1 < _oldCenterPointArmyRects.Count)
            {
                _oldCenterPointArmyRects.RemoveAt(armyId - 1);
            }
            _owner.MissionGenerator.SetArmyRectVisibleOnly(_leftPanel.ArmyIndex);
        }

        public void OnRectChanged(WW2WizardLPanelStepArmy.InfoArmy army, int armyId, Rect rect)
        {
            // The panel's army and the passed id must agree; a mismatch raises ArgumentException
            // instead of editing the wrong army.
            if (army._missionArmy.Index != armyId)
            {
                throw new ArgumentException("army._missionArmy.Index != armyId; armyId = " + armyId + ", army._missionArmy.Index = " + army._missionArmy.Index);
            }

            var missionRect = _owner.MissionGenerator.ArmyGenerator.GetArmyRect(armyId);
            if (missionRect == null)
            {
                throw new ArgumentException("Rect for armyId = " + armyId + " not found");
            }
            missionRect.Set(rect);
        }

        public void OnCurArmyIdChanged(WW2WizardLPanelStepArmy.InfoArmy army, int armyId)
        {
            if (army._missionArmy.Index != armyId)
            {
                throw new ArgumentException("army._missionArmy.Index != armyId; armyId = " + armyId + ", army._missionArmy.Index = " + army._missionArmy.Index);
            }

            // Selection is cleared before switching, so nothing picked for the previous army stays
            // selected; then only the new army's rect is shown.
            Selection.Instance.ClearAll();
            _owner.MissionGenerator.SetArmyRectVisibleOnly(armyId);
        }

        protected override void OnActivateStep()
        {
            Selection.Instance.EditMode = EditMode.Army;

            // Centers must be captured before any editing, or OnSaveStep cannot tell how far each
            // rect moved.
            StoreOldArmyRects();

            MissionGenerator generator = _owner.MissionGenerator;
            Mission mission = generator.Mission;

            WW2WizardLPanelStepArmy.Info info = new WW2WizardLPanelStepArmy.Info();
            // Army rects in the panel are limited to the territory plus its border.
            generator.GetTerritoryWithARectBorder(info._restrictionRect);

            info._multiPlayer = (Mission.eMPType.none != mission.MPType);

            ArmyList armies = _owner.MissionGenerator.Mission.Armies;
            // Starts at army id 1 and skips id 0, so the panel gets Count-1 entries, e.g. Count 4
            // gives ids 1 to 3; OnSaveStep checks for this count.
            for (int i = armies.Count, armyId = 1; armyId < i; armyId++)
            {
                WW2WizardLPanelStepArmy.InfoArmy armyInfo = new WW2WizardLPanelStepArmy.InfoArmy();

                MissionArmy missionArmy = armies.GetArmy(armyId);
                SetArmyInfo(armyInfo, missionArmy);

                info._armies.Add(armyInfo);
            }

            _leftPanel.CopyToControls(info);
            _leftPanel.SelectMainElement();
        }

        protected override void OnSaveStep()
        {
            WW2WizardLPanelStepArmy.Info info = new WW2WizardLPanelStepArmy.Info();
            _leftPanel.CopyFromControls(info);
            _leftPanel.ClearInfo();

            MissionGenerator generator = _owner.MissionGenerator;
            UnitGenerator unitGenerator = generator.UnitGenerator;
            SupportGenerator supportGenerator = generator.SupportGenerator;
            Mission mission = generator.Mission;
            ArmyList armyList = mission.Armies;

            // The panel must return one entry per army id 1..Count-1, in the same order, or the
            // save stops with an exception.
            if (info._armies.Count != armyList.Count - 1)
            {
                throw new ApplicationException("info._armies.Count != armies.Count - 1");
            }

            bool multiPlayer = info._multiPlayer;

            if (multiPlayer)
            {
                // In multiplayer, MaxPlayers becomes the number of edited armies, e.g. 3 panel
                // entries give 3.
                mission.MaxPlayers = info._armies.Count;
            }

            for (int i = info._armies.Count, index = 0; index < i; index++)
            {
                MissionArmy army = armyList.GetArmy(index + 1);
                WW2WizardLPanelStepArmy.InfoArmy infoArmy = info._armies[index];

                if (infoArmy._missionArmy != army)
                {
                    throw new ApplicationException("info._armies[i]._missionArmy != armies.GetArmy(i + 1), i = " + index);
                }

                // The stored country name is parsed and compared with the panel's choice. Only on
                // a change is the name written back and the army's units and supports removed.
                Country country = CountryParser.Parse(army.Country.Value);
                if (country != infoArmy._country)
                {
                    army.Country.SetValue(CountryParser.GetName(infoArmy._country), true);

                    unitGenerator.RemoveArmyUnits(army);
                    supportGenerator.RemoveArmySupports(army);
                }

                if (multiPlayer)
                {
                    // In multiplayer every edited army is set playable.
                    army.SetCmdMPState(ACArmyMPState.playable_army);
                }
            }


            Selection.Instance.ClearAll();
            Selection.Instance.Options = Selection.DefaultOptions;

            // Rects are clamped and units moved last, after all country changes and removals are
            // done.
            ClampMoveArmyRectsObjects();
        }

        protected override UserControl LeftPanel
        {
            get { return _leftPanel; }
        }

        protected override WW2WizardBottomButtonsBase BottomPanel
        {
            get { return _owner.BottomButtons; }
        }

        public override Type NextStepType
        {
            get
            {
                // Single-player skips the units step and goes straight to supports.
                return _owner.MissionGenerator.SinglePlayerMode ? typeof(StepSupportWW2Wizard) : typeof(StepUnitsWW2Wizard);
            }
        }

        // SelectionOptions
        public void OnChangeMissionRectPosSize(MissionRect rect, Rect newRect)
        {
            MissionGenerator generator = _owner.MissionGenerator;
            ArmyGenerator armyGenerator = generator.ArmyGenerator;

            // Only the rect of the army currently picked in the panel reacts; drags of any other
            // rect are ignored.
            if (rect == armyGenerator.GetArmyRect(_leftPanel.ArmyIndex))
            {
                generator.GetTerritoryWithARectBorder(_tmpTerritoryWithARectBorder);
                // Keeps the rect within the territory plus border and at least the minimum size,
                // then mirrors it into the panel's controls.
                ChangeConstrainedRect(rect, newRect, _tmpTerritoryWithARectBorder, MissionGenerator._minARectSize);

                _leftPanel.CopyRectToCurrentInfoArmyControls(rect);
            }
        }

        private void SetArmyInfo(WW2WizardLPanelStepArmy.InfoArmy result, MissionArmy army)
        {
            result._missionArmy = army;
            result._country = CountryParser.Parse(army.Country.Value);
            result._acRect.Set(_owner.MissionGenerator.ArmyGenerator.GetArmyRect(army.Index));
        }

        private void StoreOldArmyRects()
        {
            MissionGenerator generator = _owner.MissionGenerator;
            ArmyGenerator armyGenerator = generator.ArmyGenerator;

            Mission mission = generator.Mission;
            ArmyList armies = mission.Armies;

            _oldCenterPointArmyRects.Clear();
            // Fills Count-1 positions, one per army id from 1 up, e.g. Count 3 stores the centers
            // of ids 1 and 2.
            for (int i = armies.Count - 1, armyId = 0; armyId < i; armyId++)
            {
                MissionArmy missionArmy = armies.GetArmy(armyId + 1);
                MissionRect missionRect = armyGenerator.GetArmyRect(missionArmy);
                PointF pointF = missionRect.CenterPointF;
                _oldCenterPointArmyRects.Add(pointF);
            }
        }

        private void ClampMoveArmyRectsObjects()
        {
            MissionGenerator generator = _owner.MissionGenerator;
            UnitGenerator unitGenerator = generator.UnitGenerator;
            ArmyGenerator armyGenerator = generator.ArmyGenerator;

            Mission mission = generator.Mission;
            ArmyList armies = mission.Armies;

            generator.GetTerritoryWithARectBorder(_tmpClampedTerritoryWithARectBorder);
            // Math.Min skips armies that have no stored center, e.g. two stored centers and Count
            // 4 handle ids 1 and 2 only, and id 3 is left as is.
            for (int i = Math.Min(_oldCenterPointArmyRects.Count, armies.Count - 1), armyId = 0; armyId < i; armyId++)
            {
                MissionArmy missionArmy = armies.GetArmy(armyId + 1);
                MissionRect missionRect = armyGenerator.GetArmyRect(missionArmy);
                ((Rect)missionRect).Round();
                // Rounding and clamping come before the offset is measured, so units follow the
                // rect's final position; e.g. old center (100,50) and new center (110,50) move
                // units by 10 in X.
                _tmpClampedTerritoryWithARectBorder.Clamp(missionRect);

                float offsetX = missionRect.CenterPointF.X - _oldCenterPointArmyRects[armyId].X;
                float offsetY = missionRect.CenterPointF.Y - _oldCenterPointArmyRects[armyId].Y;

                // A shift below 0.001 on both axes counts as no move.
                if (Math.Abs(offsetX) > 0.001f || Math.Abs(offsetY) > 0.001f)
                {
                    unitGenerator.MoveArmyUnits(missionArmy, offsetX, offsetY);
                }
            }
            // Cleared so that a later save with no new activation moves nothing.
            _oldCenterPointArmyRects.Clear();

            // After the moves, all unit positions are clamped.
            unitGenerator.ClampUnitsPos();
        }
    }
}
