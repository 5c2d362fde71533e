/*
 * Drives the wizard step that edits the mission type and win conditions by moving values between
 * the owner's MissionInfo and a left-panel control. On activation it creates a
 * single-player-attack type if none exists, then fills the panel. Panel edits reach OnInfoChanged,
 * which writes the values back and refreshes the owner's GUI. Saving writes back and then applies
 * the info to the generator.
 */
using System;
using System.Windows.Forms;
using MissionGen.Forms;
using MissionGen.Objects;


namespace MissionGen.WizardLogic
{
	internal class StepMisTypeWW2Wizard : WW2WizardStepBase, IStepMisTypeWW2WizardForForm
	{
		public StepMisTypeWW2Wizard(IWW2WizardInterfaceForStep owner)
			: base(owner, WW2WizardAdditionalLocalization.StepMisTypeTitle, WW2WizardAdditionalLocalization.StepMisTypeDescription)
		{
			// The panel receives the time limit range of 60 to 3599 seconds, with 1200 as the
			// default.
			_leftPanel = new WW2WizardLPanelStepMisType(this, _minTimeLimit, _maxTimeLimit, _defTimeLimit);
			// Only territory is drawn on this step; rects, their names and units stay hidden.
			_renderFlags.Rects = false;
			_renderFlags.RectNames = false;
			_renderFlags.Units = false;
			_renderFlags.Territory = true;
			_renderFlags.RectNamesEditorStyle = false;
		}

		public void OnInfoChanged()
		{
			CopyLeftPanelToInfo();
			_owner.UpdateGuiMissionInfo();
		}

		public override Type NextStepType
		{
			get { return typeof(StepArmyWW2Wizard); }
		}

		protected override void OnActivateStep()
		{
			// Copy mission info to GUI
			MissionInfo mi = _owner.MissionGenerator.MissionInfo;

			if (mi._missionType == null)
			{
				// first creation of mission type
				mi._missionType = new MissionType(MissionType.Types.SINGLE_PLAYER_ATTACK);
				_owner.UpdateGuiMissionInfo();
			}
			
			// This must run after the default type is created, because CopyInfoToLeftPanel reads
			// mi._missionType.Type.
			CopyInfoToLeftPanel();
			_leftPanel.SelectMainElement();
		}

		protected override void OnSaveStep()
		{
			CopyLeftPanelToInfo();
			_owner.MissionGenerator.ApplyMissionInfo();
		}

		protected override UserControl LeftPanel
		{
			get { return _leftPanel; }
		}

		protected override WW2WizardBottomButtonsBase BottomPanel
		{
			get { return _owner.BottomButtons; }
		}

		private void CopyInfoToLeftPanel()
		{
			// Copy values to GUI
			var info = new WW2WizardLPanelStepMisType.Info();

			MissionInfo mi = _owner.MissionGenerator.MissionInfo;

			info._destroyInfantry = mi._winConditions._destroyInfantry;
			info._destroyVehicles = mi._winConditions._destroyVehicles;
			info._timeLimit = mi._winConditions._timeLimitInSeconds;
			info._missionType = mi._missionType.Type;

			_leftPanel.CopyToControls(info);
		}

		private void CopyLeftPanelToInfo()
		{
			_leftPanel.CopyFromControls(_tmpLeftPanelToInfo);

            MissionInfo mi = _owner.MissionGenerator.MissionInfo;
			// Capture-the-flag and capture-zone are cleared on every write-back, so any earlier
			// setting of them is lost once this step copies its panel.
			mi._winConditions._captureTheFlag = false;
			mi._winConditions._captureZone = false;
			mi._winConditions._destroyInfantry = _tmpLeftPanelToInfo._destroyInfantry;
			mi._winConditions._destroyVehicles = _tmpLeftPanelToInfo._destroyVehicles;
			mi._winConditions._timeLimitInSeconds = _tmpLeftPanelToInfo._timeLimit;
			// A new MissionType is built from the selected type on every write-back.
			mi._missionType = new MissionType(_tmpLeftPanelToInfo._missionType);
		}

		const int _minTimeLimit = 60;
		const int _maxTimeLimit = 3599;
		const int _defTimeLimit = 1200;

		private readonly WW2WizardLPanelStepMisType _leftPanel;
		/// <summary>
		/// Because this buffer is static, all instances share it; CopyFromControls refills it
		/// before each read.
		/// </summary>
		private static readonly WW2WizardLPanelStepMisType.Info _tmpLeftPanelToInfo = new WW2WizardLPanelStepMisType.Info();
	}
}
