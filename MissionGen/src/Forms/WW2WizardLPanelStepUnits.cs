/*
 * A WinForms user control for one wizard step, where the user edits each army's list of unit
 * records (type, unit data, experience level, count) in a DataGridView. All data lives in a
 * private Info working copy. CopyToControls checks and deep-copies the caller's Info, fills the
 * army combo and rebuilds the grid; CopyFromControls copies it back out. Cell edits are passed to
 * the owner interface first, and the handler then writes back whatever value the record holds, so
 * the owner decides what sticks. Three lock flags mute the handlers while the code changes
 * controls itself, so those writes are not treated as user edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Editor.GameObjects;
using Editor.JavaClasses;
using Editor.Utils;
using MissionEditor.Objects;
using MissionGen.Forms.FormTools;
using MissionGen.WizardLogic;

namespace MissionGen.Forms
{
	public class WW2WizardLPanelStepUnits : UserControl
	{
		/// <summary>
		/// Raised while CopyToControls and ClearInfo rebuild controls; every value, row and
		/// selection handler returns early while it is set.
		/// </summary>
		private bool _lockValueChangeHandlers;
		/// <summary>
		/// Raised around programmatic grid, radio-button and cost changes in the current army, so
		/// the cell, row, radio and cost handlers ignore them; CbArmyNumber_SelectedIndexChanged
		/// does not check it.
		/// </summary>
		private bool _lockInfoArmyValueChangeHandlers;
		/// <summary>
		/// Raised by the SelectedRecord setter, so a selection made by the owner still updates the
		/// Remove button but is not reported back through OnUserChangedSelection.
		/// </summary>
		private bool _lockUserSelectionChangedNotifier;

		private readonly IStepUnitsWW2WizardForForm _owner;
		/// <summary>
		/// Working copy edited in place; each grid row's Tag points at an InfoArmyUnitsRecord
		/// inside it.
		/// </summary>
		private readonly Info _info = new Info();
		/// <summary>
		/// Row cap for the shown list, enforced by AddRow and reflected by UpdateBtnAddEnableState.
		/// </summary>
		private readonly int _maxRecordsCount;
		/// <summary>
		/// Maps the localized strings stored in combo cells back to enum values; rebuilt by
		/// FillClassificationsControl.
		/// </summary>
		private readonly IDictionary<string, ClassificationTypes> _locToClassificationTypesDic =
			new Dictionary<string, ClassificationTypes>();
		/// <summary>
		/// Filled once by FillExpControl; the inverse of GetLevelName.
		/// </summary>
		private readonly IDictionary<string, LevelTypes> _locToLevelTypeDic = new Dictionary<string, LevelTypes>();
		/// <summary>
		/// Rebuilt per country by FillNamesCombo; if two units share a short name, the later one
		/// wins.
		/// </summary>
		private readonly IDictionary<string, ACUnitData> _locToNameDic = new Dictionary<string, ACUnitData>();

		private IContainer components;
		private GroupBox _gbCurrentArmySettings;
		private ComboBox _cbArmyNumber;
		private Label _lblArmyNumber;
		private GroupBox _gbElements;
		private RadioButton _rbReserves;
		private RadioButton _rbDeployment;
		private NumericUpDown _nudTotalCost;
		private Label _lblTotalCost;
		private DataGridView _dgvUnitsList;
		private Button _btnArrange;
		private Button _btnRemove;
		private Button _btnAdd;
		private Label _lblDistanceBtw;
		private Label _lblDistBtwLines;
		private Label _lblDistBtwObjects;
		private Label _lblObjPerLine;
		private NumericUpDown _nudDistLines;
		private NumericUpDown _nudDistObjects;
		private NumericUpDown _nudObjPerLine;
		private DataGridViewComboBoxColumn _clmnType;
		private DataGridViewComboBoxColumn _clmnName;
		private DataGridViewComboBoxColumn _clmnExp;
		private DataGridViewTextBoxColumn _clmnCount;

		public WW2WizardLPanelStepUnits(IStepUnitsWW2WizardForForm owner, int maxRecordsCount)
		{
			// InitializeComponent must run before InitControls, because FillExpControl fills
			// _clmnExp, which it creates.
			_owner = owner;
			_maxRecordsCount = maxRecordsCount;
			InitializeComponent();
			InitControls();
		}

		#region class Info

		/// <summary>
		/// Whole-step data: _armies is indexed by ArmyIndex - 1, and _playerReserves holds a
		/// separate record list used only when single-player army 1 is in reserves mode.
		/// </summary>
		public class Info
		{
			public readonly InfoArmy _playerReserves = new InfoArmy();
			public readonly IList<InfoArmy> _armies = new List<InfoArmy>();
			public bool _multiPlayer;
			public int _playerReservesCost;
			public int _maxPlayerReservesCost;

			public Info()
			{
				// do nothing
			}

			/// <summary>
			/// Deep-copies the armies and their record lists, so the two Info objects never share
			/// lists; countries, mission armies and MissionUnit objects are still shared by
			/// reference.
			/// </summary>
			public void CopyFrom(Info other)
			{
				_playerReservesCost = other._playerReservesCost;
				_maxPlayerReservesCost = other._maxPlayerReservesCost;
				_multiPlayer = other._multiPlayer;

				_armies.Clear();
				foreach (InfoArmy otherArmy in other._armies)
				{
					InfoArmy army = new InfoArmy();
					army.CopyFrom(otherArmy);
					_armies.Add(army);
				}
				_playerReserves.CopyFrom(other._playerReserves);
			}

			/// <summary>
			/// Leaves the cost fields and _multiPlayer as they were.
			/// </summary>
			public void Clear()
			{
				_armies.Clear();
				_playerReserves.Clear();
			}
		}

		#endregion // class Info

		#region class InfoArmy

		/// <summary>
		/// One army's data: _acRect is copied by value through Set, and the record list is rebuilt
		/// record by record.
		/// </summary>
		public class InfoArmy
		{
			public readonly Rect _acRect = new Rect();
			public readonly IList<InfoArmyUnitsRecord> _unitRecords = new List<InfoArmyUnitsRecord>();
			public Country _country;
			public MissionArmy _missionArmy;

			public InfoArmy()
			{
				// do nothing
			}

			public void CopyFrom(InfoArmy other)
			{
				_country = other._country;
				_missionArmy = other._missionArmy;
				_acRect.Set(other._acRect);

				_unitRecords.Clear();
				foreach (InfoArmyUnitsRecord otherUnitRecord in other._unitRecords)
				{
					InfoArmyUnitsRecord unitRecord = new InfoArmyUnitsRecord();
					unitRecord.CopyFrom(otherUnitRecord);
					_unitRecords.Add(unitRecord);
				}
			}

			/// <summary>
			/// Keeps _country and _acRect; only the records and the mission army are dropped.
			/// </summary>
			public void Clear()
			{
				_unitRecords.Clear();
				_missionArmy = null;
			}
		}

		#endregion // class InfoArmy

		#region class InfoArmyUnitsRecord

		/// <summary>
		/// One grid row: a group of units sharing type, level and unit data; the Count column shows
		/// _units.Count.
		/// </summary>
		public class InfoArmyUnitsRecord
		{
			public readonly List<MissionUnit> _units = new List<MissionUnit>();
			public ClassificationTypes _type = ClassificationTypes.UNKNOWN;
			public LevelTypes _level = LevelTypes.UNKNOWN;
			public ACUnitData _acUnitData;

			public InfoArmyUnitsRecord()
			{
				// do nothing
			}

			/// <summary>
			/// Copies the list but not the units, so both records refer to the same MissionUnit
			/// objects.
			/// </summary>
			public void CopyFrom(InfoArmyUnitsRecord other)
			{
				_type = other._type;
				_level = other._level;
				_acUnitData = other._acUnitData;
				_units.Clear();
				foreach (MissionUnit unit in other._units)
				{
					_units.Add(unit);
				}
			}
		}

		#endregion // class InfoArmyUnitsRecord

		#region public methods

		/// <summary>
		/// Single-player needs exactly 2 armies and multiplayer 2 to 8; for example, 9 multiplayer
		/// armies throw ArgumentOutOfRangeException and 3 single-player armies throw
		/// ArgumentException, before anything is copied.
		/// </summary>
		public void CopyToControls(Info info)
		{
			int armiesCount = info._armies.Count;
			if (info._multiPlayer)
			{
				if (armiesCount < 2 || armiesCount > 8)
				{
					throw new ArgumentOutOfRangeException(
						"info._armies.Count was expected to be >= 2 and <= 8, but got " + armiesCount);
				}
			}
			else if (2 != armiesCount)
			{
				throw new ArgumentException(
					"info._armies.Count was expected to be 2 for SP game, but got " + armiesCount);
			}

			_info.CopyFrom(info);

			_lockValueChangeHandlers = true;
			try
			{
				// Rebuilding the combo items can fire SelectedIndexChanged several times; the lock
				// keeps the handler from loading half-built state.
				FillArmiesCombo(armiesCount, _info._multiPlayer);
			}
			finally
			{
				_lockValueChangeHandlers = false;
			}

			// Run once by hand after the lock is released, to load the selected army into the
			// controls and tell the owner.
			CbArmyNumber_SelectedIndexChanged(this, EventArgs.Empty);
		}

		public void CopyFromControls(Info info)
		{
			// Deep copy, so the caller never gets lists the control keeps editing.
			info.CopyFrom(_info);
		}

		public void ClearInfo()
		{
			_info.Clear();

			_lockValueChangeHandlers = true;
			try
			{
				// Cleared under the lock, so RowsRemoved and SelectionChanged do not notify the
				// owner.
				_dgvUnitsList.Rows.Clear();
			}
			finally
			{
				_lockValueChangeHandlers = false;
			}
		}

		public void SelectMainElement()
		{
			_cbArmyNumber.Select();
		}

		/// <summary>
		/// 1-based army number taken from the selected ListItem's Tag; throws if nothing is
		/// selected.
		/// </summary>
		public int ArmyIndex
		{
			get
			{
				ListItem selectedItem = (ListItem) _cbArmyNumber.SelectedItem;
				if (null == selectedItem)
				{
					throw new ApplicationException("_cbArmyNumber.SelectedItem was not expected to be null");
				}
				int result = (int) selectedItem.Tag;
				if (result < 1)
				{
					throw new ApplicationException(
						"ArmyIndex must be greater than or equal to 1, but got " + result);
				}
				return result;
			}
		}

		public int MaxPlayersReservesCost
		{
			set
			{
				// Negative limits are rejected; 0 disables the total-cost controls through
				// UpdateControlTotalCostConstraints.
				if (value < 0)
				{
					throw new ArgumentException("value was expected to be >= 0, but got " + value, "value");
				}
				_info._maxPlayerReservesCost = value;
				UpdateControlTotalCostConstraints();
			}
		}

		public int ObjectsCountInFormation
		{
			set
			{
				// Values below 1 are clamped to 1; for example, 0 becomes 1, which disables all
				// arrangement controls. A value of 5 caps objects per line at 5 and enables them.
				int unitsCount = value;
				if (unitsCount < 1)
				{
					unitsCount = 1;
				}

				_nudObjPerLine.Maximum = unitsCount;

				bool objPerLineGreaterThanOne = unitsCount > 1;
				_nudObjPerLine.Enabled = objPerLineGreaterThanOne;
				_lblObjPerLine.Enabled = objPerLineGreaterThanOne;
				_lblDistanceBtw.Enabled = objPerLineGreaterThanOne;
				_nudDistLines.Enabled = objPerLineGreaterThanOne;
				_lblDistBtwLines.Enabled = objPerLineGreaterThanOne;
				_nudDistObjects.Enabled = objPerLineGreaterThanOne;
				_lblDistBtwObjects.Enabled = objPerLineGreaterThanOne;
				_btnArrange.Enabled = objPerLineGreaterThanOne;
			}
		}

		public bool Deployment
		{
			get { return _rbDeployment.Checked; }
		}

		public InfoArmyUnitsRecord SelectedRecord
		{
			get
			{
				// Returns null unless exactly one row is selected.
				if (1 == _dgvUnitsList.SelectedRows.Count)
				{
					DataGridViewRow row = _dgvUnitsList.SelectedRows[0];
					return (InfoArmyUnitsRecord) row.Tag;
				}

				return null;
			}

			// Selection made by the owner: null clears it; otherwise the first row whose Tag
			// equals the record is selected and made current, and nothing changes if no row
			// matches.
			set
			{
				_lockUserSelectionChangedNotifier = true;
				try
				{
					if (null == value)
					{
						_dgvUnitsList.ClearSelection();
					}
					else
					{
						foreach (DataGridViewRow row in _dgvUnitsList.Rows)
						{
							if (value.Equals(row.Tag))
							{
								row.Selected = true;
								_dgvUnitsList.CurrentCell = row.Cells[0];
								break;
							}
						}
					}
				}
				finally
				{
					_lockUserSelectionChangedNotifier = false;
				}
			}
		}

		/// <summary>
		/// Finds the record in the shown list whose units are exactly the dictionary's keys: same
		/// count, and each unit is a key. For example, keys {a,b} match a record holding {a,b},
		/// while a record with {a,b,c} is skipped on count. An empty dictionary gives null.
		/// </summary>
		public InfoArmyUnitsRecord FindCurArmyRecord(IDictionary<MissionUnit, MissionUnit> units)
		{
			if (units.Count <= 0)
			{
				return null;
			}

			InfoArmy selectedArmy = CurArmyInfo;
			foreach (InfoArmyUnitsRecord unitsRecord in selectedArmy._unitRecords)
			{
				if (unitsRecord._units.Count != units.Count)
				{
					continue;
				}

				bool contains = true;
				foreach (MissionUnit unit in unitsRecord._units)
				{
					if (!units.ContainsKey(unit))
					{
						contains = false;
						break;
					}
				}

				if (contains)
				{
					return unitsRecord;
				}
			}

			return null;
		}

		/// <summary>
		/// Each value must belong to a record in the shown list, or FindArmyUnitsRecord throws. The
		/// row index is read before the unit is removed, and a record left with no units loses its
		/// grid row.
		/// </summary>
		public void ExcludeUnitsFromGUIList(IDictionary<MissionUnit, MissionUnit> units)
		{
			_lockInfoArmyValueChangeHandlers = true;
			try
			{
				foreach (KeyValuePair<MissionUnit, MissionUnit> pair in units)
				{
					MissionUnit unit = pair.Value;
					InfoArmyUnitsRecord unitsRecord = FindArmyUnitsRecord(unit);
					int rowIndex = FindDataGridRowIndex(unitsRecord);
					unitsRecord._units.Remove(unit);
					int unitsLeft = unitsRecord._units.Count;
					if (unitsLeft <= 0)
					{
						// remove whole units record
						_dgvUnitsList.Rows.RemoveAt(rowIndex);
					}
					else
					{
						// decrement amount
						_dgvUnitsList.Rows[rowIndex].Cells[_clmnCount.Index].Value = unitsLeft;
					}
				}
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
			}

			// The row and selection handlers were muted above, so the Remove button, owner
			// selection and Add button are refreshed once here.
			DgvUnitsList_SelectionChanged(this, null);
			UpdateBtnAddEnableState();
		}

		#endregion // public methods

		#region gui events

		#region form controls

		private void CbArmyNumber_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Checks only the outer lock, so the explicit call from CopyToControls still runs.
			if (_lockValueChangeHandlers)
			{
				return;
			}

			CopyCurArmyToInfoArmyControls();
			_owner.OnCurArmyIdChanged();
		}

		private void NudTotalCost_ValueChanged(object sender, EventArgs e)
		{
			if (_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers)
			{
				return;
			}

			// Only single-player army 1 keeps a reserves cost; for the other armies the control is
			// forced to 0 and disabled.
			if (SPPlayerArmySelected)
			{
				_info._playerReservesCost = (int) _nudTotalCost.Value;
			}
		}

		private void RbDeployment_CheckedChanged(object sender, EventArgs e)
		{
			if (_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers)
			{
				return;
			}

			// Only _rbDeployment is wired; since the pair toggles together, one handler sees every
			// switch between the army and reserves lists.
			CopyCurArmyUnitsToDataGridView();
			_owner.OnCurArmyIdChanged();
		}

		private void DgvUnitsList_KeyDown(object sender, KeyEventArgs e)
		{
			if (Keys.Insert == e.KeyCode)
			{
				AddRow();
				return;
			}

			// Delete acts only on a single selected row, the same rule as the Remove button.
			if (Keys.Delete == e.KeyCode && 1 == _dgvUnitsList.SelectedRows.Count)
			{
				RemoveRow(_dgvUnitsList.SelectedRows[0].Index);
			}
		}

		private void BtnAdd_Click(object sender, EventArgs e)
		{
			AddRow();
		}

		private void BtnRemove_Click(object sender, EventArgs e)
		{
			if (1 == _dgvUnitsList.SelectedRows.Count)
			{
				RemoveRow(_dgvUnitsList.SelectedRows[0].Index);
			}
		}

		/// <summary>
		/// MultiSelect is off; Mono still selects a new row (clicked or added) before it leaves the
		/// old one, and that passing state of two rows is followed by one of a single row, so it is
		/// let pass. Internal callers pass a null or empty EventArgs.
		/// </summary>
		private void DgvUnitsList_SelectionChanged(object sender, EventArgs e)
		{
			if (_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers)
			{
				return;
			}

			// A count of two (see summary) matches neither branch, so nothing changes until the
			// one-row state follows.
			DataGridViewSelectedRowCollection selected = _dgvUnitsList.SelectedRows;
			if (1 == selected.Count)
			{
				_btnRemove.Enabled = true;
				if (!_lockUserSelectionChangedNotifier)
				{
					DataGridViewRow row = selected[0];
					InfoArmyUnitsRecord unitsRecord = (InfoArmyUnitsRecord) row.Tag;
					_owner.OnUserChangedSelection(unitsRecord);
				}
			}
			else if (0 == selected.Count)
			{
				_btnRemove.Enabled = false;
				if (!_lockUserSelectionChangedNotifier)
				{
					_owner.OnUserChangedSelection(null);
				}
			}
		}

		#endregion // form controls

		#region dgv events

		private void DgvUnitsList_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers)
			{
				return;
			}

			// Negative row indexes come from the header rather than a data row.
			int rowIndex = e.RowIndex;
			if (rowIndex < 0)
			{
				// header clicked
				return;
			}

			DataGridViewRow dgvRow = _dgvUnitsList.Rows[rowIndex];
			// Every data row must carry its record in Tag, set by AddRow or
			// CopyCurArmyUnitsToDataGridView.
			InfoArmyUnitsRecord infoRecord = dgvRow.Tag as InfoArmyUnitsRecord;
			if (null == infoRecord)
			{
				throw new InvalidOperationException(
					"Wrong record.Tag for rowIndex = " + e.RowIndex);
			}

			int colIndex = e.ColumnIndex;
			DataGridViewCell valueCell = dgvRow.Cells[colIndex];
			if (colIndex == _clmnType.Index)
			{
				DgvUnitsList_ColumnTypeChanged(valueCell, infoRecord);
				return;
			}

			if (colIndex == _clmnName.Index)
			{
				DgvUnitsList_ColumnNameChanged(valueCell, infoRecord);
				return;
			}

			if (colIndex == _clmnExp.Index)
			{
				DgvUnitsList_ColumnExpChanged(valueCell, infoRecord);
				return;
			}

			if (colIndex == _clmnCount.Index)
			{
				DgvUnitsList_ColumnCountChanged(valueCell, infoRecord);
				return;
			}
		}

		private void DgvUnitsList_ColumnTypeChanged(DataGridViewCell cell, InfoArmyUnitsRecord record)
		{
			// A null cell means cleared; a string missing from the map would throw
			// KeyNotFoundException.
			string newTypeLoc = (string) cell.Value;
			ClassificationTypes newValue = (null == newTypeLoc)
				? ClassificationTypes.UNKNOWN
				: _locToClassificationTypesDic[newTypeLoc];
			// The owner is told first and may set record._type or leave it.
			_owner.OnUnitsTypeChanged(record, newValue);

			_lockInfoArmyValueChangeHandlers = true;
			try
			{
				var row = _dgvUnitsList.Rows[cell.RowIndex];
				// Names are filtered by type, so the old name is blanked; under the lock this does
				// not reach ColumnNameChanged or the owner.
				row.Cells[_clmnName.Index].Value = null;

				// If the owner kept the old type, the cell shows that type again.
				if (record._type != newValue)
				{
					cell.Value = GetLocClassificationName(record._type);
				}
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
			}
		}

		private void DgvUnitsList_ColumnNameChanged(DataGridViewCell cell, InfoArmyUnitsRecord record)
		{
			string newNameLoc = (string) cell.Value;
			ACUnitData newValue = (null == newNameLoc)
				? null
				: _locToNameDic[newNameLoc];
			_owner.OnUnitsDataChanged(record, newValue);

			// If the owner did not adopt the chosen unit data, the cell reverts to the record's
			// current short name, or blank.
			if (!ReferenceEquals(newValue, record._acUnitData))
			{
				_lockInfoArmyValueChangeHandlers = true;
				try
				{
					cell.Value = (null == record._acUnitData) ? null : record._acUnitData.LocalShortName;
				}
				finally
				{
					_lockInfoArmyValueChangeHandlers = false;
				}
			}
		}

		private void DgvUnitsList_ColumnExpChanged(DataGridViewCell cell, InfoArmyUnitsRecord record)
		{
			string newLevelLoc = (string) cell.Value;
			LevelTypes newValue = (null == newLevelLoc)
				? LevelTypes.UNKNOWN
				: _locToLevelTypeDic[newLevelLoc];
			_owner.OnUnitsExpChanged(record, newValue);

			// If the owner rejected the level, the cell returns to the record's level; UNKNOWN
			// gives a blank cell.
			if (newValue != record._level)
			{
				_lockInfoArmyValueChangeHandlers = true;
				try
				{
					cell.Value = GetLevelName(record._level);
				}
				finally
				{
					_lockInfoArmyValueChangeHandlers = false;
				}
			}
		}

		private void DgvUnitsList_ColumnCountChanged(DataGridViewCell cell, InfoArmyUnitsRecord record)
		{
			// Concatenation turns a null cell into an empty string, so a cleared cell fails the
			// parse instead of throwing.
			string text = "" + cell.Value;
			bool syncNeeded = false;
			int count;
			if (!int.TryParse(text, out count))
			{
				syncNeeded = true;
				count = 1;
			}
			// Unparsable or below-1 input becomes 1; for example, "" or "0" sends 1 to the owner
			// and rewrites the cell.
			if (count < 1)
			{
				syncNeeded = true;
				count = 1;
			}

			_owner.OnUnitsCountChanged(record, count);

			// The record decides the final count: if the user enters 5 and the owner ends with 3
			// units, the cell is rewritten to "3".
			if (count != record._units.Count)
			{
				syncNeeded = true;
				count = record._units.Count;
			}

			if (syncNeeded)
			{
				_lockInfoArmyValueChangeHandlers = true;
				try
				{
					cell.Value = "" + count;
				}
				finally
				{
					_lockInfoArmyValueChangeHandlers = false;
				}
			}
		}

		private void DgvUnitsList_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			int armyIndex = ArmyIndex;
			// The country comes from the army entry even in reserves mode, matching how the names
			// column was filled.
			InfoArmy infoArmy = _info._armies[armyIndex - 1];

			int curColIndex = _dgvUnitsList.CurrentCell.ColumnIndex;

			// name
			if (curColIndex == _clmnName.Index)
			{
				int curRowIndex = _dgvUnitsList.CurrentCell.RowIndex;
				var currentRow = _dgvUnitsList.Rows[curRowIndex];
				string typeLoc = (string) currentRow.Cells[_clmnType.Index].Value;
				// The editing control starts with every name for the country from the column
				// items; this leaves only those of the row's type, or none if no type is chosen
				// yet.
				DataGridViewComboBoxEditingControl cbc = (DataGridViewComboBoxEditingControl) e.Control;
				if (string.IsNullOrEmpty(typeLoc))
				{
					cbc.Items.Clear();
				}
				else
				{
					ClassificationTypes clsType = _locToClassificationTypesDic[typeLoc];
					FilterNamesCombo(cbc, infoArmy._country, clsType);
				}

				return;
			}

			// count
			if (curColIndex == _clmnCount.Index)
			{
				DataGridViewTextBoxEditingControl tb = (DataGridViewTextBoxEditingControl) e.Control;
				// The editing control can be reused between edits, so removing the handler first
				// stops it being attached twice.
				tb.KeyDown -= TextBoxCount_KeyDown;
				tb.KeyDown += TextBoxCount_KeyDown;
			}
		}

		private void DgvUnitsList_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			if (_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers)
			{
				return;
			}

			UpdateBtnAddEnableState();
		}

		private void DgvUnitsList_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			if (_lockValueChangeHandlers || _lockInfoArmyValueChangeHandlers)
			{
				return;
			}

			UpdateBtnAddEnableState();
		}

		#endregion // dgv events

		#region cell editing control events

		private void TextBoxCount_KeyDown(object sender, KeyEventArgs e)
		{
			// Digits are checked against KeyData, which includes modifier bits: Shift+D1 is above
			// D9 and is rejected. Navigation keys are checked against KeyCode, so they pass with
			// modifiers too; Prior and Next are Page Up and Page Down.
			if (Keys.D0 <= e.KeyData && e.KeyData <= Keys.D9
					|| Keys.NumPad0 <= e.KeyData && e.KeyData <= Keys.NumPad9
					|| Keys.Return == e.KeyData
					|| Keys.Back == e.KeyData
					|| Keys.Tab == e.KeyData
					|| Keys.Up == e.KeyCode
					|| Keys.Down == e.KeyCode
					|| Keys.Right == e.KeyCode
					|| Keys.Left == e.KeyCode
					|| Keys.Home == e.KeyCode
					|| Keys.Prior == e.KeyCode
					|| Keys.Next == e.KeyCode
					|| Keys.End == e.KeyCode)
			{
				e.Handled = false;
				return;
			}

			// do not let user to enter the other keys
			e.Handled = true;
			e.SuppressKeyPress = true;
		}

		#endregion // cell editing control events

		#region generation of units events

		private void BtnArrange_Click(object sender, EventArgs e)
		{
			// Only reads the three settings; the owner does the arranging.
			int objPerLine = (int) _nudObjPerLine.Value;
			int distObjects = (int) _nudDistObjects.Value;
			int distLines = (int) _nudDistLines.Value;
			_owner.OnArrangeObjects(objPerLine, distObjects, distLines);
		}

		#endregion // generation of units events

		#region General manipulation methods

		private void AddRow()
		{
			// Silently ignored at the cap, which keyboard Insert can reach even when the Add
			// button is disabled.
			if (_dgvUnitsList.Rows.Count >= _maxRecordsCount)
			{
				return;
			}

			int rowIndex = _dgvUnitsList.Rows.Add();
			DataGridViewRow dgvRow = _dgvUnitsList.Rows[rowIndex];

			// {Add} Add DataGridView row tag
			InfoArmyUnitsRecord newRecord = new InfoArmyUnitsRecord();
			// The Tag must be set before the count cell is written below, because that write
			// raises CellValueChanged outside any lock and the handler throws on a row with no
			// record.
			dgvRow.Tag = newRecord;

			InfoArmy selectedArmy = CurArmyInfo;
			// Goes into whichever list is shown: the army's deployment records or the
			// single-player reserves.
			selectedArmy._unitRecords.Add(newRecord);

			// Fill DataGridView settings on form
			dgvRow.Cells[_clmnCount.Index].Value = 1;

			// Bringing newly added row for visibility
			dgvRow.Selected = true;
			// Selecting the new row raises SelectionChanged, which reports the new record to the
			// owner.
			_dgvUnitsList.CurrentCell = dgvRow.Cells[0];
		}

		private void RemoveRow(int rowIndex)
		{
			DataGridViewRow dgvRow = _dgvUnitsList.Rows[rowIndex];
			InfoArmyUnitsRecord infoRecord = dgvRow.Tag as InfoArmyUnitsRecord;
			if (null == infoRecord)
			{
				throw new InvalidOperationException(
					"Wrong record.Tag for rowIndex = " + rowIndex);
			}

			_lockInfoArmyValueChangeHandlers = true;
			try
			{
				// The next row is selected before removal, or the previous one if this is the last
				// row; for example, removing index 2 of 3 rows selects row 1, and removing the
				// only row leaves nothing selected.
				if (rowIndex < _dgvUnitsList.Rows.Count - 1)
				{
					_dgvUnitsList.Rows[rowIndex + 1].Selected = true;
				}
				else if (_dgvUnitsList.Rows.Count > 1)
				{
					_dgvUnitsList.Rows[rowIndex - 1].Selected = true;
				}

				InfoArmy selectedArmy = CurArmyInfo;
				selectedArmy._unitRecords.Remove(infoRecord);

				// {Remove} DataGridView row
				_dgvUnitsList.Rows.RemoveAt(rowIndex);
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
			}

			// With the lock released, this sets the Remove button and reports the new selection
			// before the owner hears of the removal.
			DgvUnitsList_SelectionChanged(this, EventArgs.Empty);

			_owner.OnUnitsRecordWasRemoved(infoRecord);
		}

		#endregion // General manipulation methods

		#endregion // gui events

		#region Methods for the inner use only

		private void InitControls()
		{
			FillExpControl();
		}

		private void FillArmiesCombo(int armiesCount, bool mp)
		{
			// The old army number is kept, so the same army stays selected after a rebuild where
			// possible.
			int curIndex;
			if (null == _cbArmyNumber.SelectedItem)
			{
				curIndex = -1;
			}
			else
			{
				curIndex = ArmyIndex;
			}

			_cbArmyNumber.BeginUpdate();
			try
			{
				_cbArmyNumber.Items.Clear();
				if (mp)
				{
					for (int i = 0; i < armiesCount; ++i)
					{
						// Multiplayer items are numbered 1 to armiesCount, and the single-player
						// pair uses tags 1 and 2; ArmyIndex reads these tags.
						_cbArmyNumber.Items.Add(new ListItem(i + 1, "" + (i + 1)));
					}
				}
				else
				{
					_cbArmyNumber.Items.Add(
						new ListItem(1, WW2WizardAdditionalLocalization.WW2WizardStepArmySPArmy1));
					_cbArmyNumber.Items.Add(
						new ListItem(2, WW2WizardAdditionalLocalization.WW2WizardStepArmySPArmy2));
				}
			}
			finally
			{
				_cbArmyNumber.EndUpdate();
			}

			// Clamps to 1..armiesCount; for example, a previous selection of 5 with 3 armies
			// becomes 3, and no selection becomes 1.
			if (curIndex < 1)
			{
				curIndex = 1;
			}
			else if (curIndex > armiesCount)
			{
				curIndex = armiesCount;
			}

			SetArmyIndex(curIndex);
		}

		private void FillNamesCombo(Country country)
		{
			// Column items hold every unit name for the country, of any type, because a combo cell
			// can only show values in its column's items; narrowing by type happens per edit in
			// FilterNamesCombo.
			_clmnName.Items.Clear();
			_locToNameDic.Clear();

			foreach (string fileId in FilesID.getInstance())
			{
				ACUnitData acUnitData = ACDataRequests.TryGetOrdinaryMissionXmlUnit(fileId);
				if (null == acUnitData)
				{
					continue;
				}
				if (acUnitData.country != country)
				{
					continue;
				}

				string locName = acUnitData.LocalShortName;
				_clmnName.Items.Add(locName);
				_locToNameDic[locName] = acUnitData;
			}
		}

		/// <summary>
		/// Removes from the editing control the names of the country's units whose classification
		/// differs from clsType, keeping only matching ones.
		/// </summary>
		private static void FilterNamesCombo(
			DataGridViewComboBoxEditingControl ctrl, Country country, ClassificationTypes clsType)
		{
			foreach (string fileId in FilesID.getInstance())
			{
				ACUnitData acUnitData = ACDataRequests.TryGetOrdinaryMissionXmlUnit(fileId);
				if (null == acUnitData)
				{
					continue;
				}
				if (acUnitData.country != country)
				{
					continue;
				}
				if (acUnitData.unitClassification == clsType)
				{
					continue;
				}

				// remove combo item
				string locName = acUnitData.LocalShortName;
				int index = ctrl.Items.IndexOf(locName);
				if (index >= 0)
				{
					ctrl.Items.RemoveAt(index);
				}
			}
		}

		private void FillExpControl()
		{
			_clmnExp.Items.Clear();
			_locToLevelTypeDic.Clear();

			// UNKNOWN is left out, so the experience drop-down offers only real levels and a blank
			// cell means unset.
			foreach (LevelTypes level in Enum.GetValues(typeof (LevelTypes)))
			{
				if (LevelTypes.UNKNOWN == level)
				{
					continue;
				}
				string levelName = GetLevelName(level);
				_clmnExp.Items.Add(levelName);
				_locToLevelTypeDic[levelName] = level;
			}
		}

		/// <summary>
		/// The only caller here passes false, so fortification does not appear in the type column.
		/// </summary>
		private void FillClassificationsControl(bool includeFortification)
		{
			_clmnType.Items.Clear();
			_locToClassificationTypesDic.Clear();

			foreach (ClassificationTypes type in Enum.GetValues(typeof (ClassificationTypes)))
			{
				if (!IsClassificationEnabled(type, includeFortification))
				{
					continue;
				}
				string typeName = GetLocClassificationName(type);
				_locToClassificationTypesDic[typeName] = type;
				_clmnType.Items.Add(typeName);
			}
		}

		/// <summary>
		/// Planes, humans, containers, mortars and UNKNOWN are never offered; fortification only
		/// when asked.
		/// </summary>
		private static bool IsClassificationEnabled(ClassificationTypes type, bool includeFortification)
		{
			if (ClassificationTypes.planes == type)
			{
				return false;
			}
			if (ClassificationTypes.human == type)
			{
				return false;
			}
			if (ClassificationTypes.UNKNOWN == type)
			{
				return false;
			}
			if (ClassificationTypes.container == type)
			{
				return false;
			}
			if (ClassificationTypes.mortar == type)
			{
				return false;
			}
			if (!includeFortification && ClassificationTypes.fortification == type)
			{
				return false;
			}
			return true;
		}

		private void SetArmyIndex(int value)
		{
			FormListAndComboTools.SelectItem(_cbArmyNumber, value);
		}

		private static string GetLevelName(LevelTypes level)
		{
			switch (level)
			{
				case LevelTypes.UNKNOWN:
					// Null gives a blank cell for an unset level.
					return null;
				case LevelTypes.novice:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_LevelNovice;
				case LevelTypes.regular:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_LevelRegular;
				case LevelTypes.veteran:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_LevelVeteran;
				case LevelTypes.elite:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_LevelElite;
				default:
					throw new ArgumentException("Unexpected value " + level);
			}
		}

		private static string GetLocClassificationName(ClassificationTypes type)
		{
			switch (type)
			{
				case ClassificationTypes.UNKNOWN:
					// Null gives a blank cell for an unset type.
					return null;
				case ClassificationTypes.artillery:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_ClassificationArtillery;
				case ClassificationTypes.tanks:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_ClassificationTanks;
				case ClassificationTypes.car:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_ClassificationCar;
				case ClassificationTypes.detachment:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_ClassificationDetachment;
				case ClassificationTypes.armoredcar:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_ClassificationArmoredCar;
				case ClassificationTypes.spg:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_ClassificationSPG;
				case ClassificationTypes.hmg:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_ClassificationHMG;
				case ClassificationTypes.flak:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_ClassificationFlaks;
				case ClassificationTypes.fortification:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_ClassificationFortification;
				case ClassificationTypes.howitzer:
					return WW2WizardAdditionalLocalization.WW2WizardLPanelStepUnits_ClassificationHowitzer;
				default:
					throw new ArgumentException("Unexpected value " + type);
			}
		}

		private void CopyCurArmyToInfoArmyControls()
		{
			_lockInfoArmyValueChangeHandlers = true;
			try
			{
				// Runs before the cost value is set below, so the new Maximum already applies and
				// the stored cost does not exceed it.
				UpdateControlTotalCostConstraints();

				bool singlePlayerArmy1 = SPPlayerArmySelected;
				// Every army except single-player army 1 is locked to deployment, so CurArmyInfo
				// can only reach the reserves for that army.
				if (!singlePlayerArmy1)
				{
					_rbDeployment.Checked = true;
					_rbReserves.Checked = false;
					_rbDeployment.Enabled = false;
					_rbReserves.Enabled = false;
				}
				else
				{
					_rbDeployment.Enabled = true;
					_rbReserves.Enabled = true;
					_nudTotalCost.Value = _info._playerReservesCost;
					if (!_rbDeployment.Checked && !_rbReserves.Checked)
					{
						_rbDeployment.Checked = true;
						_rbReserves.Checked = false;
					}
				}
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
			}

			// Called once after the lock, so the radio changes above do not rebuild the grid
			// twice.
			CopyCurArmyUnitsToDataGridView();
		}

		private void CopyCurArmyUnitsToDataGridView()
		{
			int armyIndex = ArmyIndex;
			if (armyIndex < 1)
			{
				throw new ApplicationException(
					"ArmyIndex must be greater than or equal to 1, but got " + armyIndex);
			}

			_lockInfoArmyValueChangeHandlers = true;
			try
			{
				bool spPlayerArmy1 = !_info._multiPlayer && 1 == armyIndex;
				// Reserves are shown only for single-player army 1 with Deployment unchecked;
				// otherwise the army's own records are shown.
				bool armyIndexEnabled = !spPlayerArmy1 || _rbDeployment.Checked;
				InfoArmy army = _info._armies[armyIndex - 1];
				InfoArmy armyCur = (armyIndexEnabled)
					? _info._armies[armyIndex - 1]
					: _info._playerReserves;

				// Items are refilled after the old rows are cleared and before new rows are added,
				// so every restored cell value is in its column's items.
				_dgvUnitsList.Rows.Clear();
				FillClassificationsControl(false);
				FillNamesCombo(army._country);
				foreach (InfoArmyUnitsRecord unitsRecord in armyCur._unitRecords)
				{
					int rowIndex = _dgvUnitsList.Rows.Add();
					DataGridViewRow dgvRow = _dgvUnitsList.Rows[rowIndex];
					dgvRow.Cells[_clmnType.Index].Value = GetLocClassificationName(unitsRecord._type);
					if (null == unitsRecord._acUnitData)
					{
						dgvRow.Cells[_clmnName.Index].Value = null;
					}
					else
					{
						dgvRow.Cells[_clmnName.Index].Value = unitsRecord._acUnitData.LocalShortName;
					}
					dgvRow.Cells[_clmnExp.Index].Value = GetLevelName(unitsRecord._level);
					// Records with no units show an empty count cell instead of 0.
					if (0 == unitsRecord._units.Count)
					{
						dgvRow.Cells[_clmnCount.Index].Value = null;
					}
					else
					{
						dgvRow.Cells[_clmnCount.Index].Value = "" + unitsRecord._units.Count;
					}
					dgvRow.Tag = unitsRecord;
				}
			}
			finally
			{
				_lockInfoArmyValueChangeHandlers = false;
			}

			// Row events were muted during the rebuild, so the button states and owner selection
			// are synced once here.
			DgvUnitsList_SelectionChanged(this, null);
			UpdateBtnAddEnableState();
		}

		private void UpdateControlTotalCostConstraints()
		{
			bool spPlayerArmy1 = SPPlayerArmySelected;
			if (!spPlayerArmy1)
			{
				_lblTotalCost.Enabled = false;
				// Non-player armies show 0 and cannot be edited; this assignment does not change
				// the stored reserves cost.
				_nudTotalCost.Value = 0;
				_nudTotalCost.Enabled = false;
				return;
			}

			_lblTotalCost.Enabled = _info._maxPlayerReservesCost > 0;
			// Lowering Maximum below the current value clamps Value; from the
			// MaxPlayersReservesCost setter there is no lock, so the stored reserves cost follows
			// the clamp.
			_nudTotalCost.Maximum = _info._maxPlayerReservesCost;
			_nudTotalCost.Enabled = _info._maxPlayerReservesCost > 0;
		}

		private void UpdateBtnAddEnableState()
		{
			_btnAdd.Enabled = _dgvUnitsList.Rows.Count < _maxRecordsCount;
		}

		#endregion // Methods for the inner use only

		#region Some internal util methods

		private InfoArmy CurArmyInfo
		{
			get
			{
				int armyIndex = ArmyIndex;
				if (armyIndex < 1)
				{
					throw new ApplicationException(
						"ArmyIndex must be greater than or equal to 1, but got " + armyIndex);
				}

				bool deployment = Deployment;
				// This is the list that AddRow, RemoveRow and the lookup helpers act on.
				return (deployment) ? _info._armies[armyIndex - 1] : _info._playerReserves;
			}
		}

		private bool SPPlayerArmySelected
		{
			// True only in single-player mode with army 1 selected.
			get { return !_info._multiPlayer && 1 == ArmyIndex; }
		}

		private InfoArmyUnitsRecord FindArmyUnitsRecord(MissionUnit unit)
		{
			if (null == unit)
			{
				throw new ArgumentNullException("unit");
			}

			InfoArmy army = CurArmyInfo;
			foreach (InfoArmyUnitsRecord unitsRecord in army._unitRecords)
			{
				foreach (MissionUnit otherUnit in unitsRecord._units)
				{
					// Matches by reference; the first record holding the unit wins, and a unit in
					// no record of the shown list throws.
					if (ReferenceEquals(otherUnit, unit))
					{
						return unitsRecord;
					}
				}
			}

			throw new InvalidOperationException("unit " + unit + " was not found in the list");
		}

		private int FindDataGridRowIndex(InfoArmyUnitsRecord record)
		{
			if (null == record)
			{
				throw new ArgumentNullException("record");
			}

			int count = _dgvUnitsList.Rows.Count;
			for (int i = 0; i < count; ++i)
			{
				DataGridViewRow dgvRow = _dgvUnitsList.Rows[i];
				// InfoArmyUnitsRecord has no Equals override here, so this is a reference match
				// against the row Tag.
				if (record.Equals(dgvRow.Tag))
				{
					return i;
				}
			}

			throw new InvalidOperationException(
				"record width acUnitData = " + record._acUnitData + " was not found in the list");
		}

		#endregion // Some internal util methods

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wires every handler above; user row adding and deleting are off, so rows come only from
		/// AddRow, RemoveRow and the rebuild code.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WW2WizardLPanelStepUnits));
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
			this._gbCurrentArmySettings = new GroupBox();
			this._nudTotalCost = new NumericUpDown();
			this._lblTotalCost = new Label();
			this._cbArmyNumber = new ComboBox();
			this._lblArmyNumber = new Label();
			this._gbElements = new GroupBox();
			this._nudDistLines = new NumericUpDown();
			this._nudDistObjects = new NumericUpDown();
			this._nudObjPerLine = new NumericUpDown();
			this._lblDistanceBtw = new Label();
			this._lblDistBtwLines = new Label();
			this._lblDistBtwObjects = new Label();
			this._lblObjPerLine = new Label();
			this._dgvUnitsList = new DataGridView();
			this._clmnType = new DataGridViewComboBoxColumn();
			this._clmnName = new DataGridViewComboBoxColumn();
			this._clmnExp = new DataGridViewComboBoxColumn();
			this._clmnCount = new DataGridViewTextBoxColumn();
			this._btnArrange = new Button();
			this._btnRemove = new Button();
			this._btnAdd = new Button();
			this._rbReserves = new RadioButton();
			this._rbDeployment = new RadioButton();
			this._gbCurrentArmySettings.SuspendLayout();
			((ISupportInitialize) (this._nudTotalCost)).BeginInit();
			this._gbElements.SuspendLayout();
			((ISupportInitialize) (this._nudDistLines)).BeginInit();
			((ISupportInitialize) (this._nudDistObjects)).BeginInit();
			((ISupportInitialize) (this._nudObjPerLine)).BeginInit();
			((ISupportInitialize) (this._dgvUnitsList)).BeginInit();
			this.SuspendLayout();
			//
			// _gbCurrentArmySettings
			//
			this._gbCurrentArmySettings.Controls.Add(this._nudTotalCost);
			this._gbCurrentArmySettings.Controls.Add(this._lblTotalCost);
			this._gbCurrentArmySettings.Controls.Add(this._cbArmyNumber);
			this._gbCurrentArmySettings.Controls.Add(this._lblArmyNumber);
			resources.ApplyResources(this._gbCurrentArmySettings, "_gbCurrentArmySettings");
			this._gbCurrentArmySettings.Name = "_gbCurrentArmySettings";
			this._gbCurrentArmySettings.TabStop = false;
			//
			// _nudTotalCost
			//
			resources.ApplyResources(this._nudTotalCost, "_nudTotalCost");
			this._nudTotalCost.Maximum = new decimal(new int[] {9999, 0, 0, 0});
			this._nudTotalCost.Name = "_nudTotalCost";
			this._nudTotalCost.Value = new decimal(new int[] {1000, 0, 0, 0});
			this._nudTotalCost.ValueChanged += new EventHandler(this.NudTotalCost_ValueChanged);
			//
			// _lblTotalCost
			//
			resources.ApplyResources(this._lblTotalCost, "_lblTotalCost");
			this._lblTotalCost.Name = "_lblTotalCost";
			//
			// _cbArmyNumber
			//
			this._cbArmyNumber.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cbArmyNumber.FormattingEnabled = true;
			resources.ApplyResources(this._cbArmyNumber, "_cbArmyNumber");
			this._cbArmyNumber.Name = "_cbArmyNumber";
			this._cbArmyNumber.SelectedIndexChanged += new EventHandler(this.CbArmyNumber_SelectedIndexChanged);
			//
			// _lblArmyNumber
			//
			resources.ApplyResources(this._lblArmyNumber, "_lblArmyNumber");
			this._lblArmyNumber.Name = "_lblArmyNumber";
			//
			// _gbElements
			//
			this._gbElements.Controls.Add(this._nudDistLines);
			this._gbElements.Controls.Add(this._nudDistObjects);
			this._gbElements.Controls.Add(this._nudObjPerLine);
			this._gbElements.Controls.Add(this._lblDistanceBtw);
			this._gbElements.Controls.Add(this._lblDistBtwLines);
			this._gbElements.Controls.Add(this._lblDistBtwObjects);
			this._gbElements.Controls.Add(this._lblObjPerLine);
			this._gbElements.Controls.Add(this._dgvUnitsList);
			this._gbElements.Controls.Add(this._btnArrange);
			this._gbElements.Controls.Add(this._btnRemove);
			this._gbElements.Controls.Add(this._btnAdd);
			this._gbElements.Controls.Add(this._rbReserves);
			this._gbElements.Controls.Add(this._rbDeployment);
			resources.ApplyResources(this._gbElements, "_gbElements");
			this._gbElements.Name = "_gbElements";
			this._gbElements.TabStop = false;
			//
			// _nudDistLines
			//
			resources.ApplyResources(this._nudDistLines, "_nudDistLines");
			this._nudDistLines.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this._nudDistLines.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this._nudDistLines.Name = "_nudDistLines";
			this._nudDistLines.Value = new decimal(new int[] {10, 0, 0, 0});
			//
			// _nudDistObjects
			//
			resources.ApplyResources(this._nudDistObjects, "_nudDistObjects");
			this._nudDistObjects.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this._nudDistObjects.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this._nudDistObjects.Name = "_nudDistObjects";
			this._nudDistObjects.Value = new decimal(new int[] {10, 0, 0, 0});
			//
			// _nudObjPerLine
			//
			resources.ApplyResources(this._nudObjPerLine, "_nudObjPerLine");
			this._nudObjPerLine.Maximum = new decimal(new int[] {99, 0, 0, 0});
			this._nudObjPerLine.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this._nudObjPerLine.Name = "_nudObjPerLine";
			this._nudObjPerLine.Value = new decimal(new int[] {2, 0, 0, 0});
			//
			// _lblDistanceBtw
			//
			resources.ApplyResources(this._lblDistanceBtw, "_lblDistanceBtw");
			this._lblDistanceBtw.Name = "_lblDistanceBtw";
			//
			// _lblDistBtwLines
			//
			resources.ApplyResources(this._lblDistBtwLines, "_lblDistBtwLines");
			this._lblDistBtwLines.Name = "_lblDistBtwLines";
			//
			// _lblDistBtwObjects
			//
			resources.ApplyResources(this._lblDistBtwObjects, "_lblDistBtwObjects");
			this._lblDistBtwObjects.Name = "_lblDistBtwObjects";
			//
			// _lblObjPerLine
			//
			resources.ApplyResources(this._lblObjPerLine, "_lblObjPerLine");
			this._lblObjPerLine.Name = "_lblObjPerLine";
			//
			// _dgvUnitsList
			//
			this._dgvUnitsList.AllowUserToAddRows = false;
			this._dgvUnitsList.AllowUserToDeleteRows = false;
			this._dgvUnitsList.AllowUserToResizeRows = false;
			this._dgvUnitsList.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			this._dgvUnitsList.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			this._dgvUnitsList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this._dgvUnitsList.Columns.AddRange(new DataGridViewColumn[]
			{
				this._clmnType,
				this._clmnName,
				this._clmnExp,
				this._clmnCount
			});
			dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = SystemColors.Window;
			dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (204)));
			dataGridViewCellStyle1.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
			this._dgvUnitsList.DefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this._dgvUnitsList, "_dgvUnitsList");
			this._dgvUnitsList.MultiSelect = false;
			this._dgvUnitsList.Name = "_dgvUnitsList";
			this._dgvUnitsList.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			this._dgvUnitsList.RowHeadersVisible = false;
			this._dgvUnitsList.RowTemplate.DefaultCellStyle.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (204)));
			this._dgvUnitsList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this._dgvUnitsList.KeyDown += new KeyEventHandler(this.DgvUnitsList_KeyDown);
			this._dgvUnitsList.RowsAdded += new DataGridViewRowsAddedEventHandler(this.DgvUnitsList_RowsAdded);
			this._dgvUnitsList.CellValueChanged += new DataGridViewCellEventHandler(this.DgvUnitsList_CellValueChanged);
			this._dgvUnitsList.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.DgvUnitsList_EditingControlShowing);
			this._dgvUnitsList.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.DgvUnitsList_RowsRemoved);
			this._dgvUnitsList.SelectionChanged += new EventHandler(this.DgvUnitsList_SelectionChanged);
			//
			// _clmnType
			//
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this._clmnType.DefaultCellStyle = dataGridViewCellStyle2;
			this._clmnType.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
			resources.ApplyResources(this._clmnType, "_clmnType");
			this._clmnType.Name = "_clmnType";
			this._clmnType.Resizable = DataGridViewTriState.True;
			this._clmnType.SortMode = DataGridViewColumnSortMode.Automatic;
			//
			// _clmnName
			//
			dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this._clmnName.DefaultCellStyle = dataGridViewCellStyle3;
			this._clmnName.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
			resources.ApplyResources(this._clmnName, "_clmnName");
			this._clmnName.Name = "_clmnName";
			this._clmnName.Resizable = DataGridViewTriState.True;
			this._clmnName.SortMode = DataGridViewColumnSortMode.Automatic;
			//
			// _clmnExp
			//
			dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this._clmnExp.DefaultCellStyle = dataGridViewCellStyle4;
			this._clmnExp.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
			resources.ApplyResources(this._clmnExp, "_clmnExp");
			this._clmnExp.Name = "_clmnExp";
			this._clmnExp.Resizable = DataGridViewTriState.True;
			this._clmnExp.SortMode = DataGridViewColumnSortMode.Automatic;
			//
			// _clmnCount
			//
			dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle5.NullValue = null;
			this._clmnCount.DefaultCellStyle = dataGridViewCellStyle5;
			resources.ApplyResources(this._clmnCount, "_clmnCount");
			this._clmnCount.Name = "_clmnCount";
			//
			// _btnArrange
			//
			resources.ApplyResources(this._btnArrange, "_btnArrange");
			this._btnArrange.Name = "_btnArrange";
			this._btnArrange.UseVisualStyleBackColor = true;
			this._btnArrange.Click += new EventHandler(this.BtnArrange_Click);
			//
			// _btnRemove
			//
			resources.ApplyResources(this._btnRemove, "_btnRemove");
			this._btnRemove.Name = "_btnRemove";
			this._btnRemove.UseVisualStyleBackColor = true;
			this._btnRemove.Click += new EventHandler(this.BtnRemove_Click);
			//
			// _btnAdd
			//
			resources.ApplyResources(this._btnAdd, "_btnAdd");
			this._btnAdd.Name = "_btnAdd";
			this._btnAdd.UseVisualStyleBackColor = true;
			this._btnAdd.Click += new EventHandler(this.BtnAdd_Click);
			//
			// _rbReserves
			//
			resources.ApplyResources(this._rbReserves, "_rbReserves");
			this._rbReserves.Name = "_rbReserves";
			this._rbReserves.TabStop = true;
			this._rbReserves.UseVisualStyleBackColor = true;
			//
			// _rbDeployment
			//
			resources.ApplyResources(this._rbDeployment, "_rbDeployment");
			this._rbDeployment.Name = "_rbDeployment";
			this._rbDeployment.TabStop = true;
			this._rbDeployment.UseVisualStyleBackColor = true;
			this._rbDeployment.CheckedChanged += new EventHandler(this.RbDeployment_CheckedChanged);
			//
			// WW2WizardLPanelStepUnits
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._gbElements);
			this.Controls.Add(this._gbCurrentArmySettings);
			this.Name = "WW2WizardLPanelStepUnits";
			this._gbCurrentArmySettings.ResumeLayout(false);
			((ISupportInitialize) (this._nudTotalCost)).EndInit();
			this._gbElements.ResumeLayout(false);
			this._gbElements.PerformLayout();
			((ISupportInitialize) (this._nudDistLines)).EndInit();
			((ISupportInitialize) (this._nudDistObjects)).EndInit();
			((ISupportInitialize) (this._nudObjPerLine)).EndInit();
			((ISupportInitialize) (this._dgvUnitsList)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion // Component Designer generated code
	}
}
