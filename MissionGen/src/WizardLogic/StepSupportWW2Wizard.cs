/*
 * Drives the wizard step where the user places supports for each army on the map. The left panel
 * reports edits through the OnSupport* callbacks, and these write straight into the Support
 * objects held by the owner's MissionGenerator. Map drags go through OnChangeSupportPos, which
 * clamps and snaps the point and then pushes it back into the panel. Activating the step copies
 * the mission's supports into a panel Info tree and locks the map view. Saving copies the panel
 * back, drops undefined supports and fills derived fields. After each change,
 * OnDataValidPossiblyChanged enables Next only when every support in the mission is defined.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MissionEditor.EditorLogic;
using MissionEditor.Objects;
using Editor.Utils;
using Editor;
using Objects = MissionGen.Objects;
using Forms = MissionGen.Forms;
using Editor.JavaClasses;
using System.Drawing;

namespace MissionGen.WizardLogic
{
	internal class StepSupportWW2Wizard : WW2WizardStepBase, IStepSupportWW2WizardForForm
	{
		private const int _supportIconRect = 32;
		/// <summary>
		/// Used to lock the map view while the step is active. OnActivateStep locks it and
		/// OnSaveStep unlocks it.
		/// </summary>
		private static readonly Rect _supportViewZoneRect =
			new Rect(-2348f, -2348f, 6744f, 6744f);

		/// <summary>
		/// Static scratch objects are reused on every call to avoid allocations, so all instances
		/// of this step share them.
		/// </summary>
		private static IList<Support> _tmpSelectedSupportsToRemove =
			new List<Support>();
		private static Editor.Utils.PointF _tmpNewUtilsSupportPos = new Editor.Utils.PointF();
		private static System.Drawing.PointF _tmpSysDrawingPos =
			new System.Drawing.PointF();
		/// <summary>
		/// Passed as a whole to the owner's ErrorDescription. Only slot 0 is filled here; the other
		/// slots stay null.
		/// </summary>
		private static readonly string[] _tmpErrorDescription = new string[3];

		private Forms.WW2WizardLPanelStepSupport _leftPanel;
		/// <summary>
		/// Set only while SelectSupport raises the selection notification. This stops
		/// OnSelectionChanged from writing the same selection back into the panel.
		/// </summary>
		private bool _lockLeftPanelSelectionUpdate;

		public StepSupportWW2Wizard(IWW2WizardInterfaceForStep owner)
			: base(
				owner,
				WW2WizardAdditionalLocalization.StepSupportTitle,
				WW2WizardAdditionalLocalization.StepSupportDescription)
		{
			_leftPanel = new Forms.WW2WizardLPanelStepSupport(this);
			_renderFlags.Rects = true;
			_renderFlags.RectNames = true;
			_renderFlags.Units = false;
			_renderFlags.Territory = false;
			_renderFlags.RectNamesEditorStyle = true;
			_renderFlags.Supports = true;
			// Map dragging uses these delegates. Every support is sized as a fixed icon, and every
			// drag is routed through OnChangeSupportPos.
			_selOptions.GetEditorDraggableSize = GetViewSupportSize;
			_selOptions.onChangeDraggablePos = OnChangeSupportPos;
		}

		/// <summary>
		/// Shows only the chosen army's rect and supports, then selects on the map the support the
		/// panel currently has selected. If none is selected, the map selection is cleared.
		/// </summary>
		public void OnCurArmyIdChanged()
		{
			int curArmy = _leftPanel.ArmyIndex;
			Objects.Generators.MissionGenerator mg = _owner.MissionGenerator;
			mg.SetArmyRectVisibleOnly(curArmy);
			mg.SetArmySupportsVisibleOnly(curArmy);

			SelectSupport(_leftPanel.SelectedSupport);
		}
		public void OnSupportWillBeAdded(
			Forms.WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport)
		{
			int curArmyId = _leftPanel.ArmyIndex;
			Objects.Generators.MissionGenerator mg = _owner.MissionGenerator;
			// The support is created in the generator first. Its values are then copied into the
			// new panel row, so the row's _support points at the real object.
			MissionArmy army = mg.ArmyGenerator.GetArmy(curArmyId, true);
			Support sup = mg.SupportGenerator.AddSupport(army);
			CopyToInfoArmySupport(sup, infoArmySupport);

			// Visibility is refreshed after adding, so the new support appears together with the
			// rest of the current army's supports.
			mg.SetArmySupportsVisibleOnly(curArmyId);
			OnDataValidPossiblyChanged();
		}
		public void OnSupportWillBeRemoved(
			Forms.WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport)
		{
			Objects.Generators.MissionGenerator mg = _owner.MissionGenerator;
			mg.SupportGenerator.RemoveSupport(infoArmySupport._support);
			OnDataValidPossiblyChanged();
		}
		public void OnSupportPresetChanged(
			Forms.WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport)
		{
			// Keeps Preset.Value in step with the row's _preset. CopyToSupport later throws if the
			// row's _preset differs from support.SupportPreset.
			if (infoArmySupport._preset == null) infoArmySupport._support.Preset.Value = null;
			else infoArmySupport._support.Preset.Value = infoArmySupport._preset.FullName;
			OnDataValidPossiblyChanged();
		}
		public void OnSupportXChanged(
			Forms.WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport)
		{
			// Copies the value as given. Keeping it out of the near zone is left to
			// ValidateSupportPosX/Y and OnChangeSupportPos.
			infoArmySupport._support.X = infoArmySupport._x;
		}
		public void OnSupportYChanged(
			Forms.WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport)
		{
			infoArmySupport._support.Y = infoArmySupport._y;
		}
		/// <summary>
		/// A point outside the near zone is left alone. A point inside has only x moved past a
		/// vertical edge, chosen by which side of the centre x lies on. Example with zone X=100,
		/// Width=50 and centre 125: x=110 becomes 150, and x=140 becomes 99.
		/// </summary>
		public void ValidateSupportPosX(ref int x, int y)
		{
			if (!Objects.Generators.MissionGenerator._nearZoneRect.Contains(x, y))
			{
				return;
			}
			if (x < Objects.Generators.MissionGenerator._nearZoneRect.CenterPoint.X)
			{
				x = (int)Math.Ceiling(Objects.Generators.MissionGenerator._nearZoneRect.Width + Objects.Generators.MissionGenerator._nearZoneRect.X);
			}
			else
			{
				x = (int)(Objects.Generators.MissionGenerator._nearZoneRect.X - 1);
			}
		}
		/// <summary>
		/// This is the y counterpart of ValidateSupportPosX. Example with zone Y=100, Height=50:
		/// y=110 becomes 150, and y=140 becomes 99.
		/// </summary>
		public void ValidateSupportPosY(int x, ref int y)
		{
			if (!Objects.Generators.MissionGenerator._nearZoneRect.Contains(x, y))
			{
				return;
			}
			if (y < Objects.Generators.MissionGenerator._nearZoneRect.CenterPoint.Y)
			{
				y = (int)Math.Ceiling(Objects.Generators.MissionGenerator._nearZoneRect.Height + Objects.Generators.MissionGenerator._nearZoneRect.Y);
			}
			else
			{
				y = (int)(Objects.Generators.MissionGenerator._nearZoneRect.Y - 1);
			}
		}
		public void OnUserChangedSelection()
		{
			SelectSupport(_leftPanel.SelectedSupport);
		}

		protected override void OnSelectionChanged()
		{
			// Returns early while SelectSupport is notifying, because that selection already came
			// from the panel.
			if (_lockLeftPanelSelectionUpdate) return;
			// Only a single selected Support maps to a panel row; any other selection clears the
			// panel selection.
			if (1 == Selection.Instance.Count && Selection.Instance.First is Support)
			{
				_leftPanel.SelectedSupport = _leftPanel.FindInfoSupport(
					(Support)Selection.Instance.First);
			}
			else
			{
				_leftPanel.SelectedSupport = null;
			}
		}
		/// <summary>
		/// Only Support objects in the selection are removed; any other selected objects are
		/// ignored.
		/// </summary>
		public override void OnMapDeleteBtnPressed()
		{
			_tmpSelectedSupportsToRemove.Clear();
			try
			{
				foreach (object obj in Selection.Instance)
				{
					if (obj is Support)
					{
						_tmpSelectedSupportsToRemove.Add((Support)obj);
					}
				}
				// The selection and panel selection are cleared before removal, so neither still
				// points at a support being removed.
				Selection.Instance.ClearAll();
				_leftPanel.SelectedSupport = null;
				
				Objects.Generators.MissionGenerator mg = _owner.MissionGenerator;
				_leftPanel.ExcludeSupportsFromGUIList(_tmpSelectedSupportsToRemove);
				foreach (Support s in _tmpSelectedSupportsToRemove)
				{
					mg.SupportGenerator.RemoveSupport(s);
				}
			}
			finally
			{
				// Clearing in finally means the shared scratch list is emptied even if a removal
				// throws.
				_tmpSelectedSupportsToRemove.Clear();
			}
			OnDataValidPossiblyChanged();
		}

		protected override void OnActivateStep()
		{
			_owner.BottomButtons.BackBtnEnabled = true;
			Selection.Instance.EditMode = EditMode.Objects;

			// The panel is filled before validation and before SelectMainElement, since both read
			// what it holds.
			CopyInfoToLeftPanel();
			OnDataValidPossiblyChanged();
			_leftPanel.SelectMainElement();
			_owner.LockMapViewRect(_supportViewZoneRect);
		}
		protected override void OnSaveStep()
		{
			_owner.UnlockMapViewRect();
			// The map is unlocked first. Panel data is then written back to the supports, and only
			// after that are the panel's rows cleared.
			CopyLeftPanelControlsToInfo();
			_leftPanel.ClearInfo();
		}
		public override Type NextStepType
		{
			get { return typeof(StepUnitsWW2Wizard); }
		}
		protected override UserControl LeftPanel
		{
			get { return _leftPanel; }
		}
		protected override Forms.WW2WizardBottomButtonsBase BottomPanel
		{
			get { return _owner.BottomButtons; }
		}

		private void OnChangeSupportPos(
			IViewDraggable draggable, float x, float y)
		{
			// Draggables that are not supports take the raw position with no clamping or snapping.
			if (!(draggable is Support))
			{
				_tmpSysDrawingPos.X = x;
				_tmpSysDrawingPos.Y = y;
				draggable.SetWorldPoint(_tmpSysDrawingPos);
				return;
			}

			Support support = draggable as Support;
			_tmpNewUtilsSupportPos.Set(x, y);

			// The point is clamped into the support zone before any near-zone snapping.
			Objects.Generators.MissionGenerator._supportZoneRect.Clamp(_tmpNewUtilsSupportPos);
			Forms.WW2WizardLPanelStepSupport.InfoArmySupport sup;
			// The near-zone test uses the unclamped x, y passed in, not the clamped point.
			if (Objects.Generators.MissionGenerator._nearZoneRect.Contains(x, y))
			{
				System.Drawing.Point center = Objects.Generators.MissionGenerator._nearZoneRect.CenterPoint;
				// The point snaps out along the axis where it is farther from the centre. Example
				// with centre (125,125) and point (140,130): dx is 15 and dy is 5, so X is used.
				// Since 140 > 125, X becomes the zone's X+Width.
				if (Math.Abs(center.X - _tmpNewUtilsSupportPos.X) >
					Math.Abs(Objects.Generators.MissionGenerator._nearZoneRect.CenterPoint.Y - _tmpNewUtilsSupportPos.Y))
				{
					if (_tmpNewUtilsSupportPos.X > Objects.Generators.MissionGenerator._nearZoneRect.CenterPoint.X)
					{
						_tmpNewUtilsSupportPos.X = Objects.Generators.MissionGenerator._nearZoneRect.Width + Objects.Generators.MissionGenerator._nearZoneRect.X;
					}
					else
					{
						_tmpNewUtilsSupportPos.X = Objects.Generators.MissionGenerator._nearZoneRect.X - 1;
					}
				}
				else
				{
					if (_tmpNewUtilsSupportPos.Y > Objects.Generators.MissionGenerator._nearZoneRect.CenterPoint.Y)
					{
						_tmpNewUtilsSupportPos.Y = Objects.Generators.MissionGenerator._nearZoneRect.Height + Objects.Generators.MissionGenerator._nearZoneRect.Y;
					}
					else
					{
						_tmpNewUtilsSupportPos.Y = (Objects.Generators.MissionGenerator._nearZoneRect.Y - 1);
					}
				}
			}
			_tmpSysDrawingPos.X = _tmpNewUtilsSupportPos.X;
			_tmpSysDrawingPos.Y = _tmpNewUtilsSupportPos.Y;
			draggable.SetWorldPoint(_tmpSysDrawingPos);

			sup = _leftPanel.FindInfoSupport(support);
			// Every support on the map is expected to have a panel row; a missing row throws.
			if (sup == null) throw new ArgumentException("Support " + support + " was not found");
			// The panel gets rounded integer coordinates of the final snapped world point.
			_leftPanel.SetPos(
				sup,
				(int)Math.Round(_tmpSysDrawingPos.X),
				(int)Math.Round(_tmpSysDrawingPos.Y));
		}

		/// <summary>
		/// The size is 32 no matter the zoom level or whether the call is for rendering.
		/// </summary>
		private static float GetViewSupportSize(IViewDraggable draggable, float zoom, bool toRender)
		{
			return _supportIconRect;
		}
		private void CopyInfoToLeftPanel()
		{
			Objects.Generators.MissionGenerator mg = _owner.MissionGenerator;
			Mission mission = mg.Mission;
			ArmyList armies = mission.Armies;
			int armyCnt = armies.Count;
			Forms.WW2WizardLPanelStepSupport.Info info =
				new Forms.WW2WizardLPanelStepSupport.Info();
			// The loop starts at 1, so the army at index 0 never gets a panel entry.
			for (int i = 1; i < armyCnt; i++)
			{
				Forms.WW2WizardLPanelStepSupport.InfoArmy ia =
					new Forms.WW2WizardLPanelStepSupport.InfoArmy();
				MissionArmy curArmy = armies.GetArmy(i);
				ia._country = CountryParser.Parse(curArmy.Country.Value);
				// Supports are matched to an army by comparing the army's index, as a decimal
				// string, with Army.Value. For i=2 the text compared is "2". All supports are
				// scanned once for each army.
				string curArmyStr = "" + i;
				foreach (Support s in mission.Supports)
				{
					if (curArmyStr.Equals(s.Army.Value))
					{
						Forms.WW2WizardLPanelStepSupport.InfoArmySupport supp =
							new Forms.WW2WizardLPanelStepSupport.InfoArmySupport();
						CopyToInfoArmySupport(s, supp);
						ia._supports.Add(supp);
					}
				}
				info._armies.Add(ia);
			}
			_leftPanel.CopyToControls(info, Objects.Generators.MissionGenerator._supportZoneRect);
		}
		/// <summary>
		/// Reads the panel back. Supports that IsSupportDefined rejects are removed from the
		/// generator; all others are checked and completed by CopyToSupport.
		/// </summary>
		private void CopyLeftPanelControlsToInfo()
		{
			Forms.WW2WizardLPanelStepSupport.Info info =
				new Forms.WW2WizardLPanelStepSupport.Info();
			_leftPanel.CopyFromControls(info);

			Objects.Generators.MissionGenerator mg = _owner.MissionGenerator;
			foreach (Forms.WW2WizardLPanelStepSupport.InfoArmy ia in info._armies)
			{
				foreach (Forms.WW2WizardLPanelStepSupport.InfoArmySupport supp in ia._supports)
				{
					if (!Objects.Generators.SupportGenerator.IsSupportDefined(supp._support))
					{
						mg.SupportGenerator.RemoveSupport(supp._support);
						continue;
					}
					CopyToSupport(supp);
				}
			}
		}
		private static void CopyToInfoArmySupport(Support support,
			Forms.WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport)
		{
			infoArmySupport._support = support;

			ACSupportPreset cur = support.SupportPreset;
			infoArmySupport._preset = cur;

			// Math.Round uses banker's rounding by default. So 10.5 becomes 10, 11.5 becomes 12,
			// and 10.6 becomes 11.
			infoArmySupport._x = (int)System.Math.Round(support.X);
			infoArmySupport._y = (int)System.Math.Round(support.Y);

			infoArmySupport._delayInSeconds = support.Delay;
			infoArmySupport._timeoutInSeconds = support.Timeout;
		}
		/// <summary>
		/// First checks that the row and the support agree: the preset must be non-null and equal
		/// to SupportPreset, and the position may differ by at most 1 unit to allow for rounding.
		/// Any mismatch throws InvalidOperationException. It then writes timing, call count and
		/// height.
		/// </summary>
		private void CopyToSupport(Forms.WW2WizardLPanelStepSupport.InfoArmySupport infoArmySupport)
		{
			if (null == infoArmySupport._preset)
			{
				throw new InvalidOperationException("null == infoArmySupport._preset");
			}
			Support support = infoArmySupport._support;
			if (infoArmySupport._preset != support.SupportPreset)
			{
				throw new InvalidOperationException(
					"infoArmySupport._preset.FullName != support.Preset.Value: " +
					"infoArmySupport._preset.FullName = " + infoArmySupport._preset.FullName +
					"; support.Preset.Value = " + support.Preset.Value);
			}
			if (Math.Abs(support.X - infoArmySupport._x) > 1)
			{
				throw new InvalidOperationException(
					"Math.Abs(support.X - infoArmySupport._x) > 1: support.X  = " + support.X + "; infoArmySupport._x = " + infoArmySupport._x);
			}
			if (Math.Abs(support.Y - infoArmySupport._y) > 1)
			{
				throw new InvalidOperationException(
					"Math.Abs(support.Y - infoArmySupport._y) > 1: support.Y  = " + support.Y + "; infoArmySupport._y = " + infoArmySupport._y);
			}
			support.Delay = infoArmySupport._delayInSeconds;
			support.Timeout = infoArmySupport._timeoutInSeconds;
			// Calldown is delay plus timeout plus one. For delay 30 and timeout 60 this gives 91.
			support.Calldown = infoArmySupport._delayInSeconds + infoArmySupport._timeoutInSeconds + 1;
			support.NumCalls = infoArmySupport._preset.defCallsCount;
			support.H = _owner.MissionGenerator.SupportGenerator.CalculateSupportHeight(support);

			// For art supports this call comes last, after NumCalls has been set from the preset.
			if (support.IsArtSupport()) support.forceNumCallsOrAmmo(100);
		}

		/// <summary>
		/// Replaces the map selection with the row's support, or with nothing for null. The lock
		/// flag is set during the notification and reset in finally, even if a handler throws.
		/// </summary>
		private void SelectSupport(Forms.WW2WizardLPanelStepSupport.InfoArmySupport selected)
		{
			Selection selection = Selection.Instance;
			selection.ClearAll();
			if (selected != null)
			{
				selection.Add(selected._support);
			}
			_lockLeftPanelSelectionUpdate = true;
			try
			{
				selection.NotifySelectionChanged(Editor.eUpdateViewAction.SelectionChanged | eUpdateViewAction.UserChangedSelection);
			}
			finally
			{
				_lockLeftPanelSelectionUpdate = false;
			}
		}

		private void OnDataValidPossiblyChanged()
		{
			Mission mis = _owner.MissionGenerator.Mission;
			bool dataValid = true;
			// The scan stops at the first undefined support; one is enough to disable Next.
			foreach (Support s in mis.Supports)
			{
				if (!Objects.Generators.SupportGenerator.IsSupportDefined(s))
				{
					dataValid = false;
					break;
				}
			}
			// The shared array is cleared on every call, so a message from an earlier failed check
			// does not remain once the data is valid.
			Array.Clear(_tmpErrorDescription, 0, _tmpErrorDescription.Length);
			if (!dataValid)
			{
                _tmpErrorDescription[0] = WW2WizardAdditionalLocalization.StepSupportWW2WizardErrorNotAllSupportsDefined;
			}
			_owner.ErrorDescription = _tmpErrorDescription;
			_owner.BottomButtons.NextBtnEnabled = dataValid;
		}
	}
}
