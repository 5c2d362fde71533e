/*
 * Lets the user edit support entries for each of the two armies of a single-player mission.
 * CopyToControls deep-copies the caller's Info into the private _info and rebuilds the controls,
 * and CopyFromControls deep-copies _info back out. Picking an army refills the support list.
 * Picking a support loads its position, delay, time and type into the field controls, and edits to
 * those controls write straight into that InfoArmySupport and notify _owner. Four lock flags keep
 * the handlers from reacting to the panel's own programmatic control changes. Within one army the
 * type combo hides preset types already used by other supports.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Editor;
using Editor.JavaClasses;
using Editor.Utils;

using MissionEditor.Objects;

using MissionGen.Forms.FormTools;
using MissionGen.WizardLogic;

namespace MissionGen.Forms
{
	public partial class WW2WizardLPanelStepSupport : UserControl
	{
		/// <summary>
		/// Receives every change notification and validates X/Y positions through ref parameters.
		/// </summary>
		readonly IStepSupportWW2WizardForForm _owner;

		/// <summary>
		/// Set while CopyToControls changes numeric ranges and refills the army combo. Every GUI
		/// handler except the key handler returns early while it is set.
		/// </summary>
		bool _lockValueChangeHandlers;

		/// <summary>
		/// Set while code rebuilds or edits the support list, so list selection, button and field
		/// handlers ignore the resulting events.
		/// </summary>
		bool _lockInfoArmyValueChangeHandlers;

		/// <summary>
		/// Set while CopyCurSupportToControls loads the selected support into the field controls,
		/// so their change handlers don't write the values back or notify the owner.
		/// </summary>
		bool _lockInfoSupportSelectionChangeHandlers;

		/// <summary>
		/// Set only by the SelectedSupport setter: the selection handler still refreshes the fields
		/// but skips OnUserChangedSelection.
		/// </summary>
		bool _lockUserSelectionChangedNotifier;

		/// <summary>
		/// The panel's working copy. Support list items carry references into it as Tags, so edits
		/// mutate this copy, never the caller's Info.
		/// </summary>
		readonly WW2WizardLPanelStepSupport.Info _info = new WW2WizardLPanelStepSupport.Info();

		public class Info
		{
			/// <summary>
			/// Deep copy: existing armies are dropped, then every army and support is cloned, so
			/// later edits to either side don't affect the other.
			/// </summary>
			public void CopyFrom(WW2WizardLPanelStepSupport.Info other)
			{
				_armies.Clear();

				WW2WizardLPanelStepSupport.InfoArmy infoArmy;
				foreach(WW2WizardLPanelStepSupport.InfoArmy curArmy in other._armies)
				{
					infoArmy = new InfoArmy();
					infoArmy.CopyFrom(curArmy);
					_armies.Add(infoArmy);
				}
			}

			public void Clear()
			{
				_armies.Clear();
			}

			/// <summary>
			/// With index 0 for army 1, index 1 for army 2.
			/// </summary>
			public IList<WW2WizardLPanelStepSupport.InfoArmy> _armies = new List<WW2WizardLPanelStepSupport.InfoArmy>();
		}

		public class InfoArmy
		{
			public Country _country;

			/// <summary>
			/// Copies the country and clones each support into this army's list, replacing whatever
			/// was there.
			/// </summary>
			public void CopyFrom(WW2WizardLPanelStepSupport.InfoArmy other)
			{
				_country = other._country;

				_supports.Clear();

				WW2WizardLPanelStepSupport.InfoArmySupport infoSupport;
				foreach(WW2WizardLPanelStepSupport.InfoArmySupport curSupport in other._supports)
				{
					infoSupport = new InfoArmySupport();
					infoSupport.CopyFrom(curSupport);
					_supports.Add(infoSupport);
				}
			}

			public readonly IList<WW2WizardLPanelStepSupport.InfoArmySupport> _supports = 
				new List<WW2WizardLPanelStepSupport.InfoArmySupport>();
		}

		public class InfoArmySupport
		{
			public Support _support;

			/// <summary>
			/// May be null.
			/// </summary>
			public ACSupportPreset _preset;

			public int _delayInSeconds;

			public int _timeoutInSeconds;

			public int _x;

			public int _y;

			/// <summary>
			/// Field-by-field copy. _support and _preset are assigned, not cloned, so both copies
			/// refer to the same objects.
			/// </summary>
			public void CopyFrom(WW2WizardLPanelStepSupport.InfoArmySupport other)
			{
				_support = other._support;
				_preset = other._preset;
				_delayInSeconds = other._delayInSeconds;
				_timeoutInSeconds = other._timeoutInSeconds;
				_x = other._x;
				_y = other._y;
			}
		}

		public WW2WizardLPanelStepSupport(IStepSupportWW2WizardForForm owner)
		{
			_owner = owner;

			InitializeComponent();
		}

		/// <summary>
		/// Requires exactly two armies, otherwise throws ArgumentException. _info is filled before
		/// the controls because the army combo and list read from it through CurArmyInfo.
		/// </summary>
		public void CopyToControls(WW2WizardLPanelStepSupport.Info info, Rect supportZoneRect)
		{
			int armiesCount = info._armies.Count;
			if(2 != armiesCount)
			{
				throw new ArgumentException("info._armies.Count was expected to be 2 for SP game, but got " + armiesCount);
			}

			_info.CopyFrom(info);

			_lockValueChangeHandlers = true;
			try
			{
				// Minimum truncates and Maximum rounds up the far edge, e.g. X 10.5 and Width
				// 100.2 give a range of 10 to 111.
				_nudX.Minimum = (int)supportZoneRect.X;
				_nudX.Maximum = (int)Math.Ceiling(supportZoneRect.X + supportZoneRect.Width);
				_nudY.Minimum = (int)supportZoneRect.Y;
				_nudY.Maximum = (int)Math.Ceiling(supportZoneRect.Y + supportZoneRect.Height);

				FillArmiesCombo(armiesCount);
			}
			finally
			{
				_lockValueChangeHandlers = false;
			}

			// Army selection changes made under the lock were ignored, so the handler runs once
			// here: it rebuilds the support list and notifies the owner.
			CbArmyNumber_SelectedIndexChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Deep-copies out, so the caller's Info stays detached from the panel.
		/// </summary>
		public void CopyFromControls(WW2WizardLPanelStepSupport.Info info)
		{
			info.CopyFrom(_info);
		}

		/// <summary>
		/// Updates a support whose position changed elsewhere. Controls are refreshed only if it is
		/// the selected one, under the field lock, so the owner is not notified again. x and y must
		/// lie inside the ranges set by CopyToControls, or assigning NumericUpDown.Value throws.
		/// </summary>
		public void SetPos(WW2WizardLPanelStepSupport.InfoArmySupport infoSupport, int x, int y)
		{
			infoSupport._x = x;
			infoSupport._y = y;

			if(infoSupport == CurArmySupportInfo)
			{
				CopyCurSupportToControls();
			}
		}

		public void ClearInfo()
		{
			_info.Clear();
		}

		public void SelectMainElement()
		{
			_cbArmyNumber.Select();
		}

		/// <summary>
		/// 1-based army number taken from the selected combo item's Tag. Throws when nothing is
		/// selected or the Tag is below 1.
		/// </summary>
		public int ArmyIndex
		{
			get
			{
				if(null == _cbArmyNumber.SelectedItem)
				{
					throw new ApplicationException("_cbArmyNumber.SelectedItem was not expected to be null");
				}
				
				int armyIndex = (int)((ListItem)_cbArmyNumber.SelectedItem).Tag;
				if(armyIndex < 1)
				{
					throw new ApplicationException("ArmyIndex must be greater than or equal to 1, but got " + armyIndex);
				}

				return armyIndex;
			}
		}

		public InfoArmySupport SelectedSupport
		{
			get
			{
				return (InfoArmySupport)FormListAndComboTools.GetSelectedItem(_lstbSupports);
			}
			// Selects without raising OnUserChangedSelection. The field controls still refresh.
			set
			{
				_lockUserSelectionChangedNotifier = true;
				try
				{
					FormListAndComboTools.SelectItem(_lstbSupports, value);
				}
				finally
				{
					_lockUserSelectionChangedNotifier = false;
				}
			}
		}

		/// <summary>
		/// Linear search in the current army's supports, comparing with ==. Returns null when none
		/// matches.
		/// </summary>
		public InfoArmySupport FindInfoSupport(Support support)
		{
			InfoArmy infoArmy = CurArmyInfo;
			foreach(InfoArmySupport infoSupport in infoArmy._supports)
			{
				if(support == infoSupport._support)
				{
					return infoSupport;
				}
			}
			return null;
		}

		/// <summary>
		/// Removes each given support from the current army's model and from the list box, throwing
		/// if a support has no list item. The list lock keeps each removal from firing the
		/// selection handler, which then runs once at the end.
		/// </summary>
		public void ExcludeSupportsFromGUIList(IList<Support> supports)
		{
			if(supports.Count <= 0)
			{
				return;
			}

			_lstbSupports.BeginUpdate();
			_lockInfoArmyValueChangeHandlers = true;
			try
			{
				InfoArmy infoArmy = CurArmyInfo;
				if(null == infoArmy)
				{
					throw new ApplicationException("CurArmyInfo is null");
				}

				InfoArmySupport infoSupport;
				int itemIndex;
				foreach(Support support in supports)
				{
					infoSupport = FindInfoSupport(support);
					infoArmy._supports.Remove(infoSupport);

					itemIndex = FormListAndComboTools.FindSelectedItem(_lstbSupports, infoSupport);
					if(itemIndex < 0)
					{
						throw new ApplicationException("itemIndex not found for the support " + infoSupport._support);
					}
					_lstbSupports.Items.RemoveAt(itemIndex);
				}
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
				_lstbSupports.EndUpdate();
			}

			UpdateBtnAddEnableState();
			LstbSupports_SelectedIndexChanged(this, null);
		}

		#region GUI event handlers

		/// <summary>
		/// Skipped during CopyToControls, which calls it itself once the lock is released.
		/// </summary>
		private void CbArmyNumber_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(_lockValueChangeHandlers)
			{
				return;
			}

			CopyCurArmySupportsToControls();

			_owner.OnCurArmyIdChanged();
		}

		/// <summary>
		/// Loads the selected support into the fields, or disables them when none is selected.
		/// </summary>
		private void LstbSupports_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers)
			{
				return;
			}

			CopyCurSupportToControls(); // CHANGED_FOR_NEW_SUPPORT

			if(!_lockUserSelectionChangedNotifier)
			{
				_owner.OnUserChangedSelection();
			}
		}

		/// <summary>
		/// Insert and Delete mirror the Add and Remove buttons. AddSupport still checks
		/// IsAddingEnabled, and removal needs a selection.
		/// </summary>
		private void LstbSupports_KeyDown(object sender, KeyEventArgs e)
		{
			if(Keys.Insert == e.KeyCode)
			{
				AddSupport();
			}
			else if(Keys.Delete == e.KeyCode)
			{
				RemoveSelectedSupport();
			}
		}

		private void BtnAdd_Click(object sender, EventArgs e)
		{
			if(_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers)
			{
				return;
			}

			AddSupport();
		}

		private void BtnRemove_Click(object sender, EventArgs e)
		{
			if(_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers)
			{
				return;
			}

			RemoveSelectedSupport();
		}

		/// <summary>
		/// Stores the chosen preset in the selected support, or null when the combo has no
		/// selection, then renames its list item.
		/// </summary>
		private void CbType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers || _lockInfoSupportSelectionChangeHandlers)
			{
				return;
			}

			int supportItemIndex = _lstbSupports.SelectedIndex;
			if(supportItemIndex < 0)
			{
				throw new InvalidOperationException("supportItemIndex < 0, supportItemIndex = " + supportItemIndex);
			}

			ListItem supportItem = (ListItem)_lstbSupports.Items[supportItemIndex];
			if(null == supportItem)
			{
				throw new InvalidOperationException("null == supportItem");
			}

			InfoArmySupport infoSupport = (InfoArmySupport)supportItem.Tag;
			if(null == infoSupport)
			{
				throw new InvalidOperationException("null == support");
			}

			ListItem presetItem = (ListItem)_cbType.SelectedItem; // CHANGED_FOR_NEW_SUPPORT
			infoSupport._preset = (null == presetItem ? null : (ACSupportPreset)presetItem.Tag);
			_owner.OnSupportPresetChanged(infoSupport); // CHANGED_FOR_NEW_SUPPORT

			supportItem.LocName = GetPresetName(infoSupport._preset);

			_lockInfoArmyValueChangeHandlers = true;
			try
			{
				// Reassigning the item at the same index makes the list box redraw the new name.
				// The lock stops that from re-running the selection handler.
				_lstbSupports.Items[supportItemIndex] = supportItem;
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
			}
		}

		/// <summary>
		/// The owner may correct x through the ref parameter. The corrected value is written back
		/// under the lock so this handler does not run again, and only the corrected value is
		/// stored.
		/// </summary>
		private void NudX_ValueChanged(object sender, EventArgs e)
		{
			if(_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers || _lockInfoSupportSelectionChangeHandlers)
			{
				return;
			}

			InfoArmySupport infoSupport = CurArmySupportInfo;
			if(null == infoSupport)
			{
				throw new InvalidOperationException("null == CurArmySupportInfo");
			}

			int x = (int)_nudX.Value;
			int y = (int)_nudY.Value;

			int newX = x;
			_owner.ValidateSupportPosX(ref newX, y);
			if(newX != x)
			{
				_lockInfoArmyValueChangeHandlers = true;
				try
				{
					_nudX.Value = newX;
				}
				finally
				{
					_lockInfoArmyValueChangeHandlers = false;
				}
			}

			infoSupport._x = newX;
			_owner.OnSupportXChanged(infoSupport);
		}

		/// <summary>
		/// Same flow as NudX_ValueChanged, with the owner correcting y instead.
		/// </summary>
		private void NudY_ValueChanged(object sender, EventArgs e)
		{
			if(_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers || _lockInfoSupportSelectionChangeHandlers)
			{
				return;
			}

			InfoArmySupport infoSupport = CurArmySupportInfo;
			if(null == infoSupport)
			{
				throw new InvalidOperationException("null == CurArmySupportInfo");
			}
			
			int x = (int)_nudX.Value;
			int y = (int)_nudY.Value;

			int newY = y;
			_owner.ValidateSupportPosY(x, ref newY);
			if(newY != y)
			{
				_lockInfoArmyValueChangeHandlers = true;
				try
				{
					_nudY.Value = newY;
				}
				finally
				{
					_lockInfoArmyValueChangeHandlers = false;
				}
			}

			infoSupport._y = newY;
			_owner.OnSupportYChanged(infoSupport);
		}

		/// <summary>
		/// Stores the control's SecondsOrMinutes value. Unlike X and Y, the owner is not notified.
		/// </summary>
		private void TudDelay_ValueChanged(object sender, EventArgs e)
		{
			if(_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers || _lockInfoSupportSelectionChangeHandlers)
			{
				return;
			}

			InfoArmySupport infoSupport = CurArmySupportInfo;
			if(null == infoSupport)
			{
				throw new InvalidOperationException("null == CurArmySupportInfo");
			}

			infoSupport._delayInSeconds = _tudDelay.SecondsOrMinutes;
		}

		private void TudTime_ValueChanged(object sender, EventArgs e)
		{
			if(_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers || _lockInfoSupportSelectionChangeHandlers)
			{
				return;
			}

			InfoArmySupport infoSupport = CurArmySupportInfo;
			if(null == infoSupport)
			{
				throw new InvalidOperationException("null == CurArmySupportInfo");
			}

			infoSupport._timeoutInSeconds = _tudTime.SecondsOrMinutes;
		}

		#endregion

		#region protected, private

		/// <summary>
		/// The owner can initialise the new support, e.g. its preset or position, before it joins
		/// the army. The list name comes from whatever preset it has then. Selecting the new item
		/// is not locked, so the fields refresh and the owner gets OnUserChangedSelection.
		/// </summary>
		void AddSupport()
		{
			if(!IsAddingEnabled)
			{
				return;
			}

			InfoArmy infoArmy = CurArmyInfo;

			InfoArmySupport infoSupport = new InfoArmySupport();

			_owner.OnSupportWillBeAdded(infoSupport);

			infoArmy._supports.Add(infoSupport);

			ListItem item = new ListItem(infoSupport, GetPresetName(infoSupport._preset));
			_lstbSupports.SelectedIndex = _lstbSupports.Items.Add(item);

			UpdateBtnAddEnableState();
		}

		void RemoveSelectedSupport()
		{
			// Selection first moves to a neighbour so one stays selected after removal. With 3
			// items, removing index 0 selects index 1, which becomes index 0. Removing index 2
			// selects index 1. A lone item gets no neighbour.
			int removedIndex = _lstbSupports.SelectedIndex;
			if(removedIndex < 0)
			{
				return;
			}

			_lockInfoArmyValueChangeHandlers = true;
			try
			{
				if(removedIndex < _lstbSupports.Items.Count - 1)
				{
					_lstbSupports.SelectedIndex = removedIndex + 1;
				}
				else if(_lstbSupports.Items.Count > 1)
				{
					_lstbSupports.SelectedIndex = removedIndex - 1;
				}

				ListItem removedItem = (ListItem)_lstbSupports.Items[removedIndex];
				InfoArmySupport infoSupport = (InfoArmySupport)(removedItem.Tag);

				InfoArmy infoArmy = CurArmyInfo;

				// The owner is told before the support leaves the model and the list.
				_owner.OnSupportWillBeRemoved(infoSupport);

				infoArmy._supports.Remove(infoSupport);

				_lstbSupports.Items.Remove(removedItem);
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
			}

			// Runs once after the lock so the fields reflect the new selection.
			LstbSupports_SelectedIndexChanged(null, EventArgs.Empty);

			UpdateBtnAddEnableState();
		}

		/// <summary>
		/// Rebuilds the list from the current army and selects the first entry. The selection
		/// handler is held back by the lock and then run once, so the owner is notified a single
		/// time.
		/// </summary>
		void CopyCurArmySupportsToControls()
		{
			_lockInfoArmyValueChangeHandlers = true;
			try
			{
				InfoArmy infoArmy = CurArmyInfo;

				_lstbSupports.BeginUpdate();
				try
				{
					_lstbSupports.Items.Clear();

					foreach(InfoArmySupport curUnloadedSupp in infoArmy._supports)
					{
						_lstbSupports.Items.Add(new ListItem(curUnloadedSupp, GetPresetName(curUnloadedSupp._preset)));
					}

					if(_lstbSupports.Items.Count > 0)
					{
						_lstbSupports.SelectedIndex = 0;
					}
				}
				finally
				{
					_lstbSupports.EndUpdate();
				}
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
			}

			LstbSupports_SelectedIndexChanged(this, null); // CopyToCurSupport

			UpdateBtnAddEnableState();
		}

		/// <summary>
		/// Fills the field controls from the selected support, or resets and disables them when
		/// nothing is selected.
		/// </summary>
		void CopyCurSupportToControls()
		{
			_lockInfoSupportSelectionChangeHandlers = true;
			try
			{
				ListItem item = (ListItem)_lstbSupports.SelectedItem;
				if(null == item)
				{
					// Clamps 0 into the allowed range, e.g. range 10 to 111 gives 10, and range
					// -50 to -5 gives -5.
					_nudX.Value = Math.Max(_nudX.Minimum, Math.Min(_nudX.Maximum, 0m));
					_nudX.Enabled = false;
					_lblX.Enabled = false;
					_nudY.Value = Math.Max(_nudY.Minimum, Math.Min(_nudY.Maximum, 0m));
					_nudY.Enabled = false;
					_lblY.Enabled = false;
					_tudDelay.SecondsOrMinutes = 0;
					_tudDelay.Enabled = false;
					_lblDelay.Enabled = false;
					_tudTime.SecondsOrMinutes = 0;
					_tudTime.Enabled = false;
					_lblTime.Enabled = false;
					_btnRemove.Enabled = false;

					// UNKNOWN and -1 make FillSupportTypes leave the type combo empty and
					// disabled.
					FillSupportTypes(Country.UNKNOWN, -1);  // CHANGED_FOR_NEW_SUPPORT
				}
				else
				{
					InfoArmy infoArmy = CurArmyInfo;

					InfoArmySupport infoSupport = (InfoArmySupport)item.Tag;
					_nudX.Value = infoSupport._x;
					_nudX.Enabled = true;
					_lblX.Enabled = true;
					_nudY.Value = infoSupport._y;
					_nudY.Enabled = true;
					_lblY.Enabled = true;
					_tudDelay.SecondsOrMinutes = infoSupport._delayInSeconds;
					_tudDelay.Enabled = true;
					_lblDelay.Enabled = true;
					_tudTime.SecondsOrMinutes = infoSupport._timeoutInSeconds;
					_tudTime.Enabled = true;
					_lblTime.Enabled = true;
					_btnRemove.Enabled = true;

					// CHANGED_FOR_NEW_SUPPORT:
					int otherTypesFlags = 0;
					// Collects one bit per preset type used by the other supports. With others of
					// types 0 and 2 the flags are 0b101, so only the current support's own type
					// and unused types stay selectable.
					foreach(InfoArmySupport other in infoArmy._supports)
					{
						if((other != infoSupport) && (null != other._preset))
						{
							otherTypesFlags |= GetPresetFlagType(other._preset);
						}
					}

					FillSupportTypes(infoArmy._country, otherTypesFlags);

					// Setting the right preset may allow exiting the current item in the items collection:
					FormListAndComboTools.SelectItem(_cbType, infoSupport._preset);
				}
			}
			finally
			{
				_lockInfoSupportSelectionChangeHandlers = false;
			}
		}

		/// <summary>
		/// Accepts only 2. Keeps the previously selected army, clamped to 1..2 (none selected yet
		/// gives 1). The caller's lock stops the reselection from firing the handler.
		/// </summary>
		void FillArmiesCombo(int armiesCount)
		{
			if(2 != armiesCount)
			{
				throw new ArgumentException("armiesCount for SP was expected to be 2");
			}

			int oldArmyIndex;
			if(null == _cbArmyNumber.SelectedItem)
			{
				oldArmyIndex = -1;
			}
			else
			{
				oldArmyIndex = ArmyIndex;
			}

			_cbArmyNumber.BeginUpdate();
			try
			{
				_cbArmyNumber.Items.Clear();
				_cbArmyNumber.Items.Add(new ListItem(1, WW2WizardAdditionalLocalization.WW2WizardStepSupportSPArmy1));
				_cbArmyNumber.Items.Add(new ListItem(2, WW2WizardAdditionalLocalization.WW2WizardStepSupportSPArmy2));
			}
			finally
			{
				_cbArmyNumber.EndUpdate();
			}

			if(oldArmyIndex < 1)
			{
				oldArmyIndex = 1;
			}
			else if(oldArmyIndex > armiesCount)
			{
				oldArmyIndex = armiesCount;
			}
			SetArmyIndex(oldArmyIndex);
		}

		/// <summary>
		/// Lists presets of the given country whose type bit is not in presetsTypesFlags. -1 has
		/// every bit set and is used here as the signal to disable the combo.
		/// </summary>
		void FillSupportTypes(Country country, int presetsTypesFlags)
		{
			_cbType.BeginUpdate();
			try
			{
				_cbType.Items.Clear();

				if((Country.UNKNOWN == country) || (-1 == presetsTypesFlags))
				{
					_lblType.Enabled = false;
					_cbType.Enabled = false;
				}
				else
				{
					_lblType.Enabled = true;
					_cbType.Enabled = true;

					int curTypeFlags;
					ListItem item;
					foreach(ACSupportPreset curUnitType in ACSupportPreset.All.Values)
					{
						if(curUnitType.UnitData.country == country)
						{
							curTypeFlags = GetPresetFlagType(curUnitType);
							if(0 == (curTypeFlags & presetsTypesFlags))
							{
								item = new ListItem(curUnitType, curUnitType.LocalName);
								_cbType.Items.Add(item);
							}
						}
					}
				}
			}
			finally
			{
				_cbType.EndUpdate();
			}
		}

		void SetArmyIndex(int value) {FormListAndComboTools.SelectItem(_cbArmyNumber, value);}

		void UpdateBtnAddEnableState() {_btnAdd.Enabled = IsAddingEnabled;}

		/// <summary>
		/// Maps the 1-based ArmyIndex to the 0-based _armies list, so army 2 is _armies[1].
		/// </summary>
		InfoArmy CurArmyInfo
		{
			get
			{
				int curArmyIndex = ArmyIndex;
				return _info._armies[curArmyIndex - 1];
			}
		}

		/// <summary>
		/// Counts the distinct preset type bits for the army's country. Adding is allowed while the
		/// army has fewer supports than that count. With presets of types 0, 0 and 3 the count is
		/// 2, so a third support cannot be added.
		/// </summary>
		bool IsAddingEnabled
		{
			get
			{
				InfoArmy infoArmy = CurArmyInfo;
				int supportsCount = infoArmy._supports.Count;

				// CHANGED_FOR_NEW_SUPPORT:
				int presetFlagTypesCount = 0;
				Country country = infoArmy._country;
				int presetsTypesAccountedFlags = 0;
				int curPresetFlagType;
				foreach(ACSupportPreset curUnitType in ACSupportPreset.All.Values)
				{
					if(curUnitType.UnitData.country == country)
					{
						curPresetFlagType = GetPresetFlagType(curUnitType);
						if(0 == (presetsTypesAccountedFlags & curPresetFlagType))
						{
							presetsTypesAccountedFlags |= curPresetFlagType;
							++presetFlagTypesCount;
						}
					}
				}

				return (presetFlagTypesCount > supportsCount);
			}
		}

		InfoArmySupport CurArmySupportInfo
		{
			get
			{
				ListItem item = (ListItem)_lstbSupports.SelectedItem;
				if(null == item)
				{
					return null;
				}
				return (InfoArmySupport)item.Tag;
			}
		}

		/// <summary>
		/// Supports without a preset show the localized new-support placeholder name.
		/// </summary>
		static string GetPresetName(ACSupportPreset preset)
		{
			if(null == preset)
			{
				return WW2WizardAdditionalLocalization.WW2WizardLPanelStepSupport_NewSupportItemName;
			}
			return preset.LocalName;
		}

		/// <summary>
		/// One bit per type, e.g. type 3 gives 8. Types need to stay within 0..31 to get distinct
		/// bits, since C# masks an int shift count to 5 bits.
		/// </summary>
		static int GetPresetFlagType(ACSupportPreset preset)
		{
			return 1 << preset.Type;
		}

		#endregion
	}
}
