/*
 * Wizard step where the user sets the mission's territory rectangle. Activation stores the
 * territory's center and shows only the territory rect. While the step is open, drags are kept
 * inside the near zone and above a minimum size, and panel edits are written straight into the
 * territory. On save the territory is rounded and clamped into the near zone. Territory objects
 * are then shifted by how far the center moved, and finally clamped into the territory plus its
 * border.
 */
using System;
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
    class StepTerritoryWW2Wizard : WW2WizardStepBase, IStepTerritoryWW2Wizard
    {
        private static readonly Rect _tmpClampedTerritoryRect = new Rect();

        private readonly WW2WizardLPanelStepTerritory _leftPanel;


        public StepTerritoryWW2Wizard(IWW2WizardInterfaceForStep owner)
            : base(owner, WW2WizardAdditionalLocalization.StepTerritoryTitle, WW2WizardAdditionalLocalization.StepTerritoryDescription)
        {
            // The panel gets the near zone and the minimum territory size as its limits.
            _leftPanel = new WW2WizardLPanelStepTerritory(this, MissionGenerator._nearZoneRect, MissionGenerator._minTerritorySize);

            _selOptions.OnChangeMissionRect = OnChangeMissionRectPosSize;
            _renderFlags.Rects = true;
            _renderFlags.RectNames = false;
            _renderFlags.Units = false;
            _renderFlags.Territory = false;
            _renderFlags.RectNamesEditorStyle = false;
        }

        // IStepWW2WizardForForm
        public void OnControlsChanged()
        {
            // Every control change is written into the mission territory at once; no separate
            // apply step exists.
            _leftPanel.CopyFromControls(_owner.MissionGenerator.Mission.Territory);
        }

        // WW2WizardStepBase
        public override Type NextStepType
        {
            get { return typeof(StepWeatherWW2Wizard); }
        }

        protected override void OnActivateStep()
        {
            Selection.Instance.EditMode = EditMode.Territory;

            Rect curTerritory = _owner.MissionGenerator.Mission.Territory;
            // OnSaveStep compares the territory's center against this value to decide whether
            // objects must move.
            _oldTerritory = curTerritory.CenterPointF;

            _owner.MissionGenerator.SetTerritoryRectVisibleOnly();

            _leftPanel.CopyToControls(curTerritory, false);
            _leftPanel.SelectMainElement();
        }

        protected override void OnSaveStep()
        {
            MissionGenerator generator = _owner.MissionGenerator;
            Mission mission = generator.Mission;

            Rect curTerritory = mission.Territory;
            ((Rect)mission.Territory).Round();
            MissionGenerator._nearZoneRect.Clamp((Rect) mission.Territory);

            // The offset is taken after rounding and clamping, so objects follow the territory's
            // final position.
            float offsetX, offsetY;
            PointF oldTerritoryCenter = curTerritory.CenterPointF;
            offsetX = oldTerritoryCenter.X - _oldTerritory.X;
            offsetY = curTerritory.CenterPointF.Y - _oldTerritory.Y;

            // A shift below 0.0001 on both axes counts as no move.
            if (Math.Abs(offsetX) > 0.0001f || Math.Abs(offsetY) > 0.0001f)
            {
                generator.MoveTerritoryObjects(offsetX, offsetY);
            }

            generator.GetTerritoryWithARectBorder(_tmpClampedTerritoryRect);
            // Objects are clamped into the territory plus border on every save, even when nothing
            // moved.
            generator.ClampTerritoryObjects(_tmpClampedTerritoryRect);
        }

        protected override UserControl LeftPanel
        {
            get { return _leftPanel; }
        }

        protected override WW2WizardBottomButtonsBase BottomPanel
        {
            get { return _owner.BottomButtons; }
        }

        // SelectionOptions
        public void OnChangeMissionRectPosSize(MissionRect rect, Rect newRect)
        {
            MissionGenerator generator = _owner.MissionGenerator;

            if (rect == generator.Mission.Territory)
            {
                // Sizes are rounded before and after the constrained change; changedFast is true
                // when a rounded size differs, e.g. width 512.4 going to 513.2 turns 512 into 513.
                var oldWidth = (int)Math.Round(rect.Width);
                var oldHeight = (int)Math.Round(rect.Height);
                ChangeConstrainedRect(rect, newRect, MissionGenerator._nearZoneRect, MissionGenerator._minTerritorySize);

                int newWidth = (int)Math.Round(rect.Width);
                int newHeight = (int)Math.Round(rect.Height);
                bool changedFast = (oldWidth != newWidth) || (oldHeight != newHeight);

                _leftPanel.CopyToControls(_owner.MissionGenerator.Mission.Territory, changedFast);
            }
        }

        /// <summary>
        /// Territory center taken when the step was activated.
        /// </summary>
        private PointF _oldTerritory;

    }
}
