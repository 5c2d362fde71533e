/*
 * Runs the mission wizard as a stack of step objects. The constructor builds the generator, map
 * wrapper, button panels and main form. It registers one instance per step type, keyed by runtime
 * type, and subscribes to map and selection events. Loading the form pushes the maps step. Next
 * pushes CurStep.NextStepType, Back pops, and SwitchToStep saves the old step before activating
 * the new one. Most other members forward form or step calls to the form, map view or current
 * step. Completing the mission saves the current step and the generator, then marks the job done
 * so closing does not prompt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Editor;
using Editor.Utils;
using MissionEditor;
using MissionEditor.EditorLogic;
using Objects = MissionGen.Objects;
using Forms = MissionGen.Forms;

namespace MissionGen.WizardLogic
{
	/// <summary>
	/// A statemachine which controls the whole process of mission creation,
	/// also a bridge between classes from MissionGen.Objects and
	/// MissionGen.Forms.
	/// </summary>
	public class WW2Wizard : IWW2WizardInterfaceForForm, IWW2WizardInterfaceForStep
	{
		/// <summary>
		/// Candidate executable names handed to Launcher.Do along with the game data path.
		/// </summary>
		private static readonly string[] _appGameNames = new string[] { "game.bat", "africa1943.exe", "TOW2.exe" };
		private static readonly string[] _appEditorNames = new string[] { "editor.exe" };

		private readonly Forms.WW2WizardBase _wizardBase;
		private readonly Forms.WW2WizardBottomButtons _bottomButtons;
		private readonly Forms.WW2WizardBottomFinalButtons _bottomFinalButtons;
		private readonly Forms.WW2WizardMapWrapper _mapView;
		/// <summary>
		/// Set only on the save-and-exit and save-and-launch paths. While it is false,
		/// CanCloseWizard asks for confirmation.
		/// </summary>
		private bool _wizardCompletedJob = false;

		private readonly Objects.Generators.MissionGenerator _missionGenerator;
		/// <summary>
		/// Each step type has a single instance that is reused when pushed again, so a step keeps
		/// its fields between visits.
		/// </summary>
		private readonly IDictionary<Type, WW2WizardStepBase> _stepsDic;
		/// <summary>
		/// The navigation history. The last element is the current step, and PushStep allows each
		/// step to appear at most once.
		/// </summary>
		private readonly IList<WW2WizardStepBase> _stepsStack;

		/// <summary>
		/// Constructor.
		/// </summary>
		public WW2Wizard()
		{
			_missionGenerator = new MissionGen.Objects.Generators.MissionGenerator();
			_mapView = new Forms.WW2WizardMapWrapper(this);
			_bottomButtons = new Forms.WW2WizardBottomButtons(this);
			_bottomFinalButtons = new Forms.WW2WizardBottomFinalButtons(this);

			_wizardBase = new Forms.WW2WizardBase(this);
			_wizardBase.MapView = _mapView;

			_stepsDic = new Dictionary<Type, WW2WizardStepBase>();
			AddTypeToDictionary(_stepsDic, new StepMapsWW2Wizard(this));
			AddTypeToDictionary(_stepsDic, new StepTerritoryWW2Wizard(this));
			AddTypeToDictionary(_stepsDic, new StepWeatherWW2Wizard(this));
			AddTypeToDictionary(_stepsDic, new StepMisTypeWW2Wizard(this));
			AddTypeToDictionary(_stepsDic, new StepArmyWW2Wizard(this));
			AddTypeToDictionary(_stepsDic, new StepSupportWW2Wizard(this));
			AddTypeToDictionary(_stepsDic, new StepUnitsWW2Wizard(this));
			AddTypeToDictionary(_stepsDic, new StepMPZonesWW2Wizard(this));
			AddTypeToDictionary(_stepsDic, new StepFinalWW2Wizard(this));

			// The capacity equals the number of steps, because each step can be on the stack only
			// once.
			_stepsStack = new List<WW2WizardStepBase>(_stepsDic.Count);


			// The map view gets the current mission now and again on every MapChanged event.
			// Selection changes are routed to the current step.
			_mapView.OnMapChanged(_missionGenerator.Mission);
			_missionGenerator.Mission.MapChanged += OnMapChanged;
			Selection.Instance.SelectionChanged += OnSelectionChanged;
		}
		/// <summary>
		/// Show the wizard gui to user.
		/// </summary>
		public void Run()
		{
			Application.Run(_wizardBase);
		}
		public void SetStepDescription(string title, string description)
		{
			_wizardBase.SetStepDescription(title, description);
		}
		public void SetLeftBottomPanels(UserControl leftControl, Forms.WW2WizardBottomButtonsBase bottomControl)
		{
			_wizardBase.SetLeftBottomPanels(leftControl, bottomControl);
		}
		/// <summary>
		/// The map view lock and the form's LockedMapViewRect flag are always changed together.
		/// </summary>
		public void LockMapViewRect(Rect rect)
		{
			_mapView.LockMapViewRect(rect);
			_wizardBase.LockedMapViewRect = true;
		}
		public void UnlockMapViewRect()
		{
			_mapView.UnlockMapViewRect();
			_wizardBase.LockedMapViewRect = false;
		}
		public string MapObjectName
		{
			set { _wizardBase.MapObjectName = value; }
		}
		public string[] ErrorDescription
		{
			set { _wizardBase.ErrorDescription = value; }
		}
		public Objects.Generators.MissionGenerator MissionGenerator
		{
			get { return _missionGenerator; }
		}
		public void UpdateGuiMissionInfo()
		{
			_wizardBase.MissionInfo = _missionGenerator.MissionInfo;
		}
		/// <summary>
		/// 'Back' and 'Next' buttons on the bottom of the wizard window.
		/// </summary>
		public Forms.WW2WizardBottomButtons BottomButtons
		{
			get { return _bottomButtons; }
		}
		/// <summary>
		/// 'Save and exit' and 'Save and launch the game' buttons on the bottom
		/// of the wizard window.
		/// </summary>
		public Forms.WW2WizardBottomFinalButtons BottomFinalButtons
		{
			get { return _bottomFinalButtons; }
		}
		public string[] CampaignDirs
		{
			get { return _missionGenerator.TargetCampaignDirs; }
		}
		public bool LockedToLoadMap
		{
			set
			{
				// The map view is hidden for as long as the wizard is locked to loading a map.
				_mapView.Visible = !value;
				_wizardBase.LockedToLoadMap = value;
			}
		}
		public void OnWizardFormLoaded()
		{
			PushStep(typeof(StepMapsWW2Wizard));
		}
		public void OnMapUpButton(bool pressed)
		{
			_mapView.OnMapUpButton(pressed);
		}
		public void OnMapDownButton(bool pressed)
		{
			_mapView.OnMapDownButton(pressed);
		}
		public void OnMapLeftButton(bool pressed)
		{
			_mapView.OnMapLeftButton(pressed);
		}
		public void OnMapRightButton(bool pressed)
		{
			_mapView.OnMapRightButton(pressed);
		}
		public void OnMapZoomInButton(bool pressed)
		{
			_mapView.OnMapZoomInButton(pressed);
		}
		public void OnMapZoomOutButton(bool pressed)
		{
			_mapView.OnMapZoomOutButton(pressed);
		}
		public void OnMapCenterOutButtonPressed()
		{
			_mapView.OnMapCenterOutButtonPressed();
		}
		public void OnMapDeleteBtnPressed()
		{
			CurStep.OnMapDeleteBtnPressed();
		}
		public void OnShowMapHeightFieldChanged(bool wasChecked)
		{
			_mapView.RenderFlags.HeightMap = wasChecked;
		}
		public void OnShowMapIsolinesChanged(bool wasChecked)
		{
			_mapView.RenderFlags.Isolines = wasChecked;
		}
		public void OnShowMapTreesChanged(bool wasChecked)
		{
			_mapView.RenderFlags.Trees = wasChecked;
		}
		public void OnShowMapStaticsChanged(bool wasChecked)
		{
			_mapView.RenderFlags.Statics = wasChecked;
		}
		public void OnNextButtonPressed()
		{
			PushStep(CurStep.NextStepType);
		}
		public void OnBackButtonPressed()
		{
			PopStep();
		}
		public void OnExitButtonPressed()
		{
			_wizardBase.Close();
		}
		/// <summary>
		/// Returns true without asking once the job is complete. Otherwise a Yes/No box is shown,
		/// and No cancels the close.
		/// </summary>
		public bool CanCloseWizard()
		{
			if (!_wizardCompletedJob)
			{
				DialogResult dr =
					MessageBox.Show(
						_wizardBase,
						WW2WizardAdditionalLocalization.WW2WizardAskExitWithoutSave,
						_wizardBase.Text,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question);
				if (DialogResult.No == dr) return false;
			}
			return true;
		}
		public void OnWizardClosed()
		{
			// The panels are detached before the generator is disposed.
			_wizardBase.SetLeftBottomPanels(null, null);
			_missionGenerator.Dispose();
		}
		public void OnSaveAndExitButtonPressed()
		{
			CompleteMission();
			_wizardCompletedJob = true;
			_wizardBase.Close();
		}
		public void OnSaveAndLaunchTheGameButtonPressed()
		{
			// The mission is saved before the names are read and before the form closes. Launching
			// happens last.
			CompleteMission();

			// we store it here because after _wizardBase.Close() affector
			// of this WW2Wizard will release _missionGenerator and all
			// sub-object prosesses.
			string camp = _missionGenerator.Mission.Campaign.Value;
			string mis = _missionGenerator.Mission.Name;

			_wizardCompletedJob = true;
			_wizardBase.Close();

			Objects.Launcher.Do(
				Editor.Configuration.WW2Project.WW2Options.Instance.Path.WW2_DATA,
				_appGameNames,
				camp,
				mis);
		}
		public void OnSaveAndLaunchTheEditorButtonPressed()
		{
			CompleteMission();

			string camp = _missionGenerator.Mission.Campaign.Value;
			string mis = _missionGenerator.Mission.Name;

			_wizardCompletedJob = true;
			_wizardBase.Close();

			// Same sequence as the game launch, but the editor is looked up in the current
			// directory.
			Objects.Launcher.Do(".", _appEditorNames, camp, mis);
		}
		public void SetMousePos(float x, float y, bool visible)
		{
			_wizardBase.SetMapMousePos(x, y, visible);
		}

		private void OnMapChanged(object sender, EventArgs args)
		{
			_mapView.OnMapChanged(_missionGenerator.Mission);
		}
		private void OnSelectionChanged(Editor.eUpdateViewAction action)
		{
			// CurStep needs at least one pushed step. On an empty stack the list index of -1
			// throws.
			CurStep.OnSelectionChangedBase();
		}


		private WW2WizardStepBase CurStep
		{
			get { return _stepsStack[_stepsStack.Count - 1]; }
		}
		private void PushStep(Type type)
		{
			// An unregistered type throws from the dictionary lookup. Pushing a step already on
			// the stack throws ArgumentException, so moving forward can never revisit a step.
			WW2WizardStepBase newStep = _stepsDic[type];
			if (_stepsStack.Contains(newStep))
			{
				throw new ArgumentException(
					"Step of type " + type + " has already been pushed to the stack ");
			}
			_stepsStack.Add(newStep);
			int cnt = _stepsStack.Count;
			// The first push has no previous step, so null is passed as the old step.
			if (cnt > 1)
			{
				SwitchToStep(_stepsStack[cnt - 2], newStep);
			}
			else
			{
				SwitchToStep(null, newStep);
			}
		}
		private void PopStep()
		{
			int cnt = _stepsStack.Count;
			// At least two entries are required, so the first step can never be popped.
			if (cnt < 2) throw new InvalidOperationException(
							   "_stepsStack.Count is expected to be >= 2, but got " +
							   cnt);
			WW2WizardStepBase oldStep = _stepsStack[cnt - 1];
			WW2WizardStepBase newStep = _stepsStack[cnt - 2];
			// The top entry is removed before switching. The old step is saved and the previous
			// one is activated again.
			_stepsStack.RemoveAt(cnt - 1);
			SwitchToStep(oldStep, newStep);
		}
		private void SwitchToStep(WW2WizardStepBase oldStep, WW2WizardStepBase newStep)
		{
			// Switching to the same step does nothing. A null new step throws once the old and new
			// steps differ.
			if (oldStep == newStep) return;

			if (newStep == null)
			{
				throw new ArgumentNullException("newStep");
			}

			// Redraw of the left panel is suspended during the switch and resumed in finally, even
			// if saving or activating throws.
			_wizardBase.LockRedrawLeftPanel = true;
			try
			{
				if (oldStep != null) oldStep.OnSaveStepBase();
				newStep.OnActivateStepBase();
				_mapView.RenderFlags.CopyFrom(newStep.RenderFlags, false, false, false);
			}
			finally
			{
				_wizardBase.LockRedrawLeftPanel = false;
			}
		}


		private void CompleteMission()
		{
			// The current step is saved first so its panel data reaches the mission before the
			// generator saves.
			CurStep.OnSaveStepBase();
			_missionGenerator.Save();
		}


		private static void AddTypeToDictionary(
			IDictionary<Type, WW2WizardStepBase> dic, WW2WizardStepBase step)
		{
			// Entries are keyed by runtime type. Adding a second instance of the same type throws
			// ArgumentException.
			dic.Add(step.GetType(), step);
		}
	}
}
