/*
 * Edits spawn data for two groups, picked by the two radio buttons; each group has a list of zones
 * (X, Y, direction) and a set of army numbers. The panel works on a private Info copy:
 * CopyToControls loads it and refills the lists, and CopyFromControls writes it back out. Every
 * add, remove or value change updates that copy and tells the IStepMPZonesWW2Wizard owner, which
 * also supplies free army numbers and checks renames. Lock flags mute the control handlers while
 * the code itself rewrites controls. Once the locks are released, the selection handlers are
 * called directly so dependent controls refresh once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MissionEditor.Objects;
using Editor.Utils;
using MissionGen.Forms.FormTools;
using MissionGen.WizardLogic;

namespace MissionGen.Forms
{
    /// <summary>
    /// Панель с данными о спавнах.
    /// </summary>
    public partial class WW2WizardLPanelStepMPZones : UserControl
    {
        #region Public types

        //
        // Info
        //
        public class Info
        {
            //
            // Public data
            //
            public readonly IList<InfoGroup> _groups = new List<InfoGroup>();
            /// <summary>
            /// Bounds for zone coordinates; CopyCurZoneInfoToControls turns them into the Minimum
            /// and Maximum of the X and Y spinners.
            /// </summary>
            public readonly Rect _rectPosBorders = new Rect();
            public bool _lockChangeGroupList;
            public int _maxGroupsCount;

            //
            // Public interface
            //
            public void CopyFrom(Info other)
            {
                // Deep copy: each group is rebuilt through InfoGroup.CopyFrom, so editing the
                // panel's copy leaves the caller's group and zone objects untouched.
                _groups.Clear();
                foreach(InfoGroup otherGroup in other._groups)
                {
                    InfoGroup newGroup = new InfoGroup();
                    newGroup.CopyFrom(otherGroup);
                    _groups.Add(newGroup);
                }
                // The field is readonly, so its values are taken over through Set instead of by
                // assigning a new Rect.
                _rectPosBorders.Set(other._rectPosBorders);
                _maxGroupsCount = other._maxGroupsCount;
                _lockChangeGroupList = other._lockChangeGroupList;
            }

            /// <summary>
            /// Only the group list is emptied; the borders, group limit and lock flag keep their
            /// values.
            /// </summary>
            public void Clear()
            {
                _groups.Clear();
            }
        }

        //
        // InfoGroup
        //
        public class InfoGroup
        {
            //
            // Const data
            //
            public const int _minArmyIndexValue = 1;
            /// <summary>
            /// Valid army numbers are 1..31, so every one maps to a bit of the int mask; bit 0 is
            /// never used.
            /// </summary>
            public const int _maxArmyIndexValue = 31;

            //
            // Public data
            //
            public string _name;
            /// <summary>
            /// Taken over by plain assignment in CopyFrom.
            /// </summary>
            public MPArea _mpArea;
            public bool _alliance;
            /// <summary>
            /// Zones in display order; list label i+1 always belongs to _zones[i].
            /// </summary>
            public readonly IList<InfoZone> _zones = new List<InfoZone>();

            //
            // Private data
            //
            private int _armyIndices;

            //
            // Public interface
            //
            public void CopyFrom(InfoGroup other)
            {
                // Zones are copied one by one into new InfoZone objects, but the army mask is a
                // value and is simply assigned.
                _mpArea = other._mpArea;
                _name = other._name;
                _alliance = other._alliance;
                _zones.Clear();
                foreach(InfoZone otherZone in other._zones)
                {
                    InfoZone newZone = new InfoZone();
                    newZone.CopyFrom(otherZone);
                    _zones.Add(newZone);
                }
                _armyIndices = other._armyIndices;
            }

            public void ClearArmyIndices()
            {
                _armyIndices = 0;
            }

            public void AddArmyIndex(int armyIndex)
            {
                AssertArmyIndex(armyIndex);
                // Example: adding 3 to an empty mask gives 1 << 3 = 8. For 31, 1 << 31 sets the
                // sign bit and the mask goes negative, which the bit tests still handle.
                _armyIndices |= 1 << armyIndex;
            }

            public void RemoveArmyIndex(int armyIndex)
            {
                AssertArmyIndex(armyIndex);
                // Clears only bit armyIndex; removing an absent army leaves the mask unchanged.
                _armyIndices &= ~(1 << armyIndex);
            }

            public bool ContainsArmyIndex(int armyIndex)
            {
                AssertArmyIndex(armyIndex);
                // Out-of-range numbers throw rather than return false.
                return 0 != (_armyIndices & (1 << armyIndex));
            }

            /// <summary>
            /// Counts set bits from 1 to 31, so a stray bit 0 would not be counted. Example: mask
            /// 36 gives 2.
            /// </summary>
            public int ArmiesCount
            {
                get
                {
                    int armiesCount = 0;
                    for(int i = _minArmyIndexValue; i <= _maxArmyIndexValue; i++)
                        if(0 != (_armyIndices & (1 << i)))
                            armiesCount++;
                    return armiesCount;
                }
            }

            /// <summary>
            /// Shared range check, so numbers below 1 or above 31 are never turned into shifts.
            /// </summary>
            private static void AssertArmyIndex(int armyIndex)
            {
                if(armyIndex < _minArmyIndexValue || armyIndex > _maxArmyIndexValue)
                    throw new ArgumentOutOfRangeException("armyIndex", armyIndex,
                        "was expected to be >= " + _minArmyIndexValue + " and <= " + _maxArmyIndexValue);
            }
        }

        //
        // InfoZone
        //
        public class InfoZone
        {
            //
            // Public data
            //
            public int _x, _y;
            public int _direction;
            public MPPlace _mpPlace;

            //
            // Public interface
            //
            public void CopyFrom(InfoZone other)
            {
                // All four fields are assigned; the place value is copied as is.
                _mpPlace = other._mpPlace;
                _x = other._x;
                _y = other._y;
                _direction = other._direction;
            }
        }

        #endregion

        #region Public data

        //
        // Public data
        //
        private readonly Info _info = new Info();

        #endregion

        #region Private data

        //
        // Private data
        //
        private readonly IStepMPZonesWW2Wizard _owner;
        /// <summary>
        /// Set while the code itself reloads controls; every value and selection handler returns at
        /// once while it is true.
        /// </summary>
        private bool _lockAllControlsChangedHandlers;
        /// <summary>
        /// Mutes the zone list and X/Y/direction handlers while zone controls are filled or the
        /// zone selection is moved by code.
        /// </summary>
        private bool _lockZoneChangedHandlers;
        /// <summary>
        /// Mutes the army list's selection handler while items are added, removed or reselected by
        /// code.
        /// </summary>
        private bool _lockArmyChangedHandlers;
        /// <summary>
        /// Lets a code-driven zone selection refresh the zone controls without calling
        /// _owner.OnUserSelectedZone.
        /// </summary>
        private bool _lockUserZonesSelectionChangedNotifier;
        /// <summary>
        /// Per-group zone limit checked by IsAddZoneEnabled.
        /// </summary>
        private readonly int _maxZonesCount;

        #endregion

        #region Constructor

        /// <summary>
        /// Конструктор панели с данными о спавнах.
        /// </summary>
        public WW2WizardLPanelStepMPZones
            (
            IStepMPZonesWW2Wizard owner,
            int maxZonesCount
            )
        {
            // Stored before InitializeComponent, because the handlers wired there use _owner and
            // _maxZonesCount.
            _owner = owner;
            _maxZonesCount = maxZonesCount;

            //
            // InitializeComponent
            //
            InitializeComponent();
        }

        #endregion

        #region Public interface

        //
        // Public interface
        //

        public void CopyToControls(Info info)
        {
            // The caller's Info must hold at least one group, and two if the second radio button
            // can be chosen, because CurGroup indexes the list directly.
            _info.CopyFrom(info);

            // If button 1 was not checked, this raises CheckedChanged and the handler runs once.
            // If it was already checked, no event fires, so the direct call below is what refills
            // the lists; in the first case the lists are filled twice.
            _rbAlliance1.Checked = true;
            RbGroups_SelectedIndexChanged(_rbAlliance1, null);
        }

        public void CopyFromControls(Info info)
        {
            // Deep copies the working data into the caller's object, so later edits in the panel
            // do not reach it.
            info.CopyFrom(_info);
        }

        public void ClearInfo()
        {
            // Clears only the data and the two lists; the X/Y/direction controls keep their values
            // until the next CopyCurZoneInfoToControls.
            _info.Clear();

            _lockAllControlsChangedHandlers = true;
            try
            {
                _lstbZones.Items.Clear();
                _lstvArmies.Items.Clear();
            }
            finally
            {
                _lockAllControlsChangedHandlers = false;
            }
        }

        /// <summary>
        /// Radio button 1 picks group 0, otherwise group 1. Reading this with too few groups throws
        /// from the list indexer instead of returning null.
        /// </summary>
        public InfoGroup CurGroup
        {
            get
            {
                return _rbAlliance1.Checked ? _info._groups[0] : _info._groups[1];
            }
        }

        public InfoZone CurZone
        {
            get
            {
                // The zone object is stored as the Tag of the ListItem; no selection gives null.
                return (null != _lstbZones.SelectedItem ? (InfoZone)((ListItem)_lstbZones.SelectedItem).Tag : null);
            }
            set
            {
                // Any SelectedIndexChanged raised while selecting still copies the zone to the
                // controls but skips the owner's user-selection call.
                _lockUserZonesSelectionChangedNotifier = true;
                try
                {
                    FormListAndComboTools.SelectItem(_lstbZones, value);
                }
                finally
                {
                    _lockUserZonesSelectionChangedNotifier = false;
                }
            }
        }

        /// <summary>
        /// Linear search of the current group only, comparing places with ==; returns the first
        /// match or null.
        /// </summary>
        public InfoZone FindInfoZone(MPPlace place)
        {
            InfoGroup group = CurGroup;
            foreach(InfoZone zone in group._zones)
                if(zone._mpPlace == place)
                    return zone;
            return null;
        }

        public void UpdateInfoZoneControls(InfoZone zone)
        {
            // Refreshes only when the zone is the selected object; edits to other zones appear
            // when they are selected.
            if(CurZone == zone)
            {
                CopyCurZoneInfoToControls();
            }
        }

        /// <summary>
        /// Only the dictionary values are looked up as places; the keys are not read.
        /// </summary>
        public void ExcludeZonesFromGUIList(IDictionary<MPPlace, MPPlace> places)
        {
            // An empty dictionary changes nothing and sends no notifications.
            if(0 >= places.Count)
                return;

            _lstbZones.BeginUpdate();
            // Removing items may move the list selection; the lock stops each move from refreshing
            // controls or notifying the owner.
            _lockZoneChangedHandlers = true;
            try
            {
                var group = CurGroup;
                if(null == group)
                    throw new ApplicationException("CurGroup is null");

                foreach (var pair in places)
                {
                    var zone = FindInfoZone(pair.Value);
                    group._zones.Remove(zone);

                    // Finds the zone's index in the list box; a zone missing from the list stops
                    // the loop with an exception, after it was already removed from the group.
                    var itemIndex = FormListAndComboTools.FindSelectedItem(_lstbZones, zone);
                    if (itemIndex < 0)
                        throw new ApplicationException("itemIndex not found for the zone" + zone._mpPlace);
                    _lstbZones.Items.RemoveAt(itemIndex);
                }
            }
            finally
            {
                _lockZoneChangedHandlers = false;
                _lstbZones.EndUpdate();
            }

            // Freed slots may allow adding again, so the Add button state is rechecked.
            UpdateBtnAddZoneEnableState();

            // Called once after the locks are released so the zone controls match whatever
            // selection remains.
            LstbZones_SelectedIndexChanged(this, null);
        }

        #endregion

        #region Event Handlers

        //
        // Event Handlers
        //
        private void RbGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Wired only to radio button 1, whose CheckedChanged fires when it is checked and also
            // when it is unchecked, so this one handler covers switching in both directions.
            if(_lockAllControlsChangedHandlers)
                return;

            CopyCurGroupInfoToControls();
            // The owner is told after the lists show the new group, so it can read CurGroup and
            // CurZone.
            _owner.OnCurGroupChanged();
        }

        private void LstbZones_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_lockAllControlsChangedHandlers ||
                _lockZoneChangedHandlers)
                return;

            // Also called directly with sender this after code changes, which is how refreshes
            // happen while the lock flag was set.
            CopyCurZoneInfoToControls();

            if(!_lockUserZonesSelectionChangedNotifier)
                _owner.OnUserSelectedZone();
        }

        private void LstbZones_KeyDown(object sender, KeyEventArgs e)
        {
            // Insert and Delete match the Add and Remove buttons, including their limits.
            if (Keys.Insert == e.KeyCode)
            {
                AddZone();
                return;
            }
            if(Keys.Delete == e.KeyCode)
                RemoveSelectedZone();
        }

        private void LstvArmies_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_lockAllControlsChangedHandlers ||
                _lockArmyChangedHandlers)
                return;

            // Remove is possible only when exactly one army is selected; MultiSelect is off, so
            // this is 0 or 1.
            _btnArmyRemove.Enabled = 1 == _lstvArmies.SelectedItems.Count;
        }

        private void LstvArmies_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var listView = (ListView)sender;
            if(listView.LabelEdit)
            {
                // X = 5 lies inside the only column, so a double-click anywhere in a row's width
                // hits that row's label.
                var info = listView.HitTest(5, e.Y);
                if(ListViewHitTestLocations.Label == info.Location && null != info.Item)
                    info.Item.BeginEdit();
            }
        }

        private void LstvArmies_KeyDown(object sender, KeyEventArgs e)
        {
            ListView listView = ((ListView)sender);
            if (Keys.F2 == e.KeyCode)
            {
                // F2 starts editing only for a single selected item while LabelEdit is on.
                if (1 == listView.SelectedItems.Count && listView.LabelEdit)
                {
                    ListViewItem item = listView.SelectedItems[0];
                    item.BeginEdit();
                }
                return;
            }

            if (Keys.Insert == e.KeyCode)
            {
                AddArmy();
                return;
            }
            if (Keys.Delete == e.KeyCode)
                RemoveSelectedArmy();
        }

        private void LstvArmies_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            string newLabel = e.Label;
            int newArmyIndex;
            // e.Label is null when the user ends the edit without changing the text, so TryParse
            // fails and the edit is cancelled. Non-numbers and numbers the owner rejects are
            // cancelled too, and the list text reverts.
            if(!int.TryParse(newLabel, out newArmyIndex) ||
                !_owner.CanSetArmy(newArmyIndex))
            {
                e.CancelEdit = true;
                return;
            }

            InfoGroup group = CurGroup;
            if(null == group) throw new InvalidOperationException("null == CurGroup");

            // The Tag holds the army number from before the edit, so it gives the bit to clear.
            ListViewItem item = _lstvArmies.Items[e.Item];
            int oldArmyIndex = (int)item.Tag;

            // Remove comes before add, so renaming to the same number leaves the bit set. Example:
            // renaming 3 to 5 reports removal of 3, clears bit 3, reports addition of 5, sets bit
            // 5.
            _owner.OnArmyWillBeRemoved(oldArmyIndex);
            group.RemoveArmyIndex(oldArmyIndex);

            _owner.OnArmyWillBeAdded(newArmyIndex);
            group.AddArmyIndex(newArmyIndex);

            // Updates the Tag so later removes or renames use the new number; the shown text comes
            // from the accepted edit.
            item.Tag = newArmyIndex;
        }

        private void BtnZoneAdd_Click(object sender, EventArgs e)
        {
            AddZone();
        }

        private void BtnZoneRemove_Click(object sender, EventArgs e)
        {
            RemoveSelectedZone();
        }

        private void BtnArmyAdd_Click(object sender, EventArgs e)
        {
            AddArmy();
        }

        private void BtnArmyRemove_Click(object sender, EventArgs e)
        {
            RemoveSelectedArmy();
        }

        private void ChbAlliance_CheckedChanged(object sender, EventArgs e)
        {
            if(_lockAllControlsChangedHandlers)
                return;

            InfoGroup group = CurGroup;
            if(null == group) throw new InvalidOperationException("null == group");

            group._alliance = ((CheckBox)sender).Checked;
        }

        private void NudX_ValueChanged(object sender, EventArgs e)
        {
            if(_lockAllControlsChangedHandlers ||
                _lockZoneChangedHandlers)
                return;

            InfoZone zone = CurZone;
            if(null == zone)
                throw new InvalidOperationException("null == zone");

            // The designer range for the spinner is 0..2048, but CopyCurZoneInfoToControls resets
            // it to the position borders whenever a zone is shown.
            zone._x = (int)_nudX.Value;
            // The owner hears about every change, one axis at a time.
            _owner.OnZonePosDirChanged(zone);
        }

        private void NudY_ValueChanged(object sender, EventArgs e)
        {
            if(_lockAllControlsChangedHandlers ||
                _lockZoneChangedHandlers)
                return;

            InfoZone zone = CurZone;
            if(null == zone)
                throw new InvalidOperationException("null == zone");

            zone._y = (int)_nudY.Value;
            _owner.OnZonePosDirChanged(zone);
        }

        private void NudDirection_ValueChanged(object sender, EventArgs e)
        {
            if(_lockAllControlsChangedHandlers ||
                _lockZoneChangedHandlers)
                return;

            // Writing the wrapped value raises ValueChanged again; the lock stops that nested
            // call, so the zone is updated only once below.
            _lockZoneChangedHandlers = true;
            try
            {
                // Only values outside 0..359 are rewritten. The designer allows -9999..9999, so a
                // typed 370 or -10 is replaced by MathLib.AngleClamp360's result before storing.
                if(360 <= (int)_nudDirection.Value || 0 > (int)_nudDirection.Value)
                    _nudDirection.Value = (decimal)(MathLib.AngleClamp360((int)_nudDirection.Value));
            }
            finally
            {
                _lockZoneChangedHandlers = false;
            }

            InfoZone zone = CurZone;
            if(null == zone)
                throw new InvalidOperationException("null == zone");

            // Reads the spinner again after the wrap so the stored direction matches what is
            // shown.
            zone._direction = (int)_nudDirection.Value;
            _owner.OnZonePosDirChanged(zone);
        }

        #endregion

        #region Service methods

        //
        // Service methods
        //

        private void AddGroup()
        {
            if(!IsAddGroupEnabled)
                return;

            InfoGroup group = new InfoGroup();
            _owner.OnGroupWillBeAdded(group);
            _info._groups.Add(group);
        }

        /// <summary>
        /// Shared by the Add button and the Insert key; the limit check makes the key obey the same
        /// rule as the button.
        /// </summary>
        private void AddZone()
        {
            if(!IsAddZoneEnabled)
                return;

            InfoGroup group = CurGroup;
            if(null == group)
                throw new InvalidOperationException("null == CurGroup");

            InfoZone newZone = new InfoZone();
            // The owner is told before the zone joins the group, with the new zone object.
            _owner.OnZoneWillBeAdded(newZone);
            group._zones.Add(newZone);

            _lstbZones.BeginUpdate();
            _lockZoneChangedHandlers = true;
            try
            {
                // Labels are 1-based positions. Example: with 2 zones listed, the new one is
                // labelled "3".
                ListItem newItem = new ListItem(newZone, "" + (_lstbZones.Items.Count + 1));
                _lstbZones.Items.Add(newItem);
                _lstbZones.SelectedItem = newItem;
            }
            finally
            {
                _lockZoneChangedHandlers = false;
                _lstbZones.EndUpdate();
            }

            // Selecting the new item ran under the lock, so this call shows the zone's fields and
            // reports it to the owner as a user selection.
            LstbZones_SelectedIndexChanged(this, EventArgs.Empty);
            UpdateBtnAddZoneEnableState();
        }

        private void RemoveSelectedZone()
        {
            InfoGroup group = CurGroup;
            if(null == group)
                throw new InvalidOperationException("null == CurGroup");

            // With nothing selected there is nothing to remove.
            int index = _lstbZones.SelectedIndex;
            if(0 > index)
                return;

            _lstbZones.BeginUpdate();
            _lockZoneChangedHandlers = true;
            try
            {
                // Selection moves to a neighbour before removal, while index still names the old
                // item: the next one if there is one, else the previous one. Example: with 3
                // items, removing index 1 selects index 2; removing index 2 selects index 1;
                // removing the only item leaves none.
                if(index < _lstbZones.Items.Count - 1)
                    _lstbZones.SelectedIndex = index + 1;
                else if(1 < _lstbZones.Items.Count)
                    _lstbZones.SelectedIndex = index - 1;

                InfoZone oldZone = (InfoZone)((ListItem)_lstbZones.Items[index]).Tag;
                _owner.OnZoneWillBeRemoved(oldZone);
                group._zones.Remove(oldZone);
                _lstbZones.Items.RemoveAt(index);

                // Items after the removed one move up one place, so their labels are rebuilt from
                // the new positions. Example: the item labelled "3" now at index 1 becomes "2".
                int count = _lstbZones.Items.Count;
                for(int i = index; i < count; i++)
                {
                    ListItem item = (ListItem)_lstbZones.Items[i];
                    item.LocName = "" + (i + 1);
                    // Assigning the item back makes the list box redraw it with the new label.
                    _lstbZones.Items[i] = item;
                }
            }
            finally
            {
                _lockZoneChangedHandlers = false;
                _lstbZones.EndUpdate();
            }

            // Refreshes controls for the neighbour chosen above, or disables them when the list
            // became empty.
            LstbZones_SelectedIndexChanged(this, EventArgs.Empty);
            UpdateBtnAddZoneEnableState();
        }

        private void AddArmy()
        {
            if(!IsAddArmyEnabled)
                return;

            InfoGroup group = CurGroup;
            if(null == group)
                throw new InvalidOperationException("null == CurGroup");

            // The owner picks the army number; IsAddArmyEnabled has already made sure one is free
            // (not -1).
            int newArmy = _owner.GetNextNotBusyArmyId();
            _owner.OnArmyWillBeAdded(newArmy);
            group.AddArmyIndex(newArmy);

            _lstvArmies.BeginUpdate();
            _lockArmyChangedHandlers = true;
            try
            {
                // The text shows the number and the Tag keeps it as an int for removal and
                // renaming.
                ListViewItem newItem = new ListViewItem("" + newArmy);
                newItem.Tag = newArmy;
                _lstvArmies.Items.Add(newItem);

                newItem.Selected = true;
            }
            finally
            {
                _lockArmyChangedHandlers = false;
                _lstvArmies.EndUpdate();
            }

            // Selection was set under the lock, so the Remove button is updated here directly.
            LstvArmies_SelectedIndexChanged(this, EventArgs.Empty);
            UpdateBtnAddArmyEnableState();
        }

        private void RemoveSelectedArmy()
        {
            InfoGroup group = CurGroup;
            if(null == group)
                throw new InvalidOperationException("null == CurGroup");

            // Needs exactly one selected army; otherwise nothing happens.
            if(1 != _lstvArmies.SelectedIndices.Count)
                return;
            int index = _lstvArmies.SelectedIndices[0];

            _lstvArmies.BeginUpdate();
            _lockArmyChangedHandlers = true;
            try
            {
                // Same neighbour rule as zone removal. With MultiSelect off, selecting the
                // neighbour deselects the item that is about to be removed.
                if(index < _lstvArmies.Items.Count - 1)
                    _lstvArmies.Items[index + 1].Selected = true;
                else if(1 < _lstvArmies.Items.Count)
                    _lstvArmies.Items[index - 1].Selected = true;

                int oldArmy = (int)_lstvArmies.Items[index].Tag;
                _owner.OnArmyWillBeRemoved(oldArmy);
                group.RemoveArmyIndex(oldArmy);
                _lstvArmies.Items.RemoveAt(index);
            }
            finally
            {
                _lockArmyChangedHandlers = false;
                _lstvArmies.EndUpdate();
            }

            // After the locks are released, rechecks Remove for the new selection and Add, since a
            // number was freed.
            LstvArmies_SelectedIndexChanged(this, EventArgs.Empty);
            UpdateBtnAddArmyEnableState();
        }

        private bool IsAddGroupEnabled
        {
            get
            {
                return
                    _info._maxGroupsCount > _info._groups.Count &&
                    !_info._lockChangeGroupList;
            }
        }

        private void CopyCurGroupInfoToControls()
        {
            // The whole lock keeps handlers quiet while the group box is enabled; the fill methods
            // below set their own locks.
            _lockAllControlsChangedHandlers = true;
            try
            {
                InfoGroup group = CurGroup;
                if(null == group)
                    _gbSpawnZones.Enabled = false;
                else
                    _gbSpawnZones.Enabled = true;
            }
            finally
            {
                _lockAllControlsChangedHandlers = false;
            }

            // Zones are filled before armies; each fill ends by calling its selection handler, so
            // zone controls and owner notification come first.
            FillZones();
            FillArmies();
        }

        private void FillZones()
        {
            _lstbZones.BeginUpdate();
            _lockZoneChangedHandlers = true;
            try
            {
                // Clearing under the lock keeps the handler from reading a stale or missing
                // selection mid-rebuild.
                _lstbZones.Items.Clear();
                InfoGroup group = CurGroup;
                if(null == group)
                {
                    _lblZones.Enabled = false;
                    _lstbZones.Enabled = false;
                    _lstbZones.BackColor = SystemColors.Control;
                }
                else
                {
                    _lblZones.Enabled = true;
                    _lstbZones.Enabled = true;
                    _lstbZones.BackColor = SystemColors.Window;

                    int count = group._zones.Count;
                    for(int i = 0; i < count; i++)
                    {
                        InfoZone zone = group._zones[i];
                        // Labels come from list positions, matching the numbering that AddZone and
                        // RemoveSelectedZone keep.
                        ListItem item = new ListItem(zone, "" + (i + 1));
                        _lstbZones.Items.Add(item);
                    }

                    // The first zone is selected by default, so zone controls show data whenever
                    // the group has zones.
                    if(0 < _lstbZones.Items.Count)
                        _lstbZones.SelectedIndex = 0;
                }

                UpdateBtnAddZoneEnableState();
            }
            finally
            {
                _lstbZones.EndUpdate();
                _lockZoneChangedHandlers = false;
            }
            // Runs with the notifier unlocked, so every refill also calls
            // _owner.OnUserSelectedZone.
            LstbZones_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void FillArmies()
        {
            _lstvArmies.BeginUpdate();
            _lockArmyChangedHandlers = true;
            try
            {
                _lstvArmies.Items.Clear();
                InfoGroup group = CurGroup;
                if(null == group)
                {
                    _lblArmies.Enabled = false;
                    _lstvArmies.Enabled = false;
                    _btnArmyAdd.Enabled = false;
                }
                else
                {
                    _lblArmies.Enabled = true;
                    _lstvArmies.Enabled = true;
                    _btnArmyAdd.Enabled = true;

                    // Armies are listed in ascending number order, from the bitmask, rather than
                    // in the order they were added.
                    for(int i = InfoGroup._minArmyIndexValue; i <= InfoGroup._maxArmyIndexValue; i++)
                    {
                        if(group.ContainsArmyIndex(i))
                        {
                            ListViewItem item = new ListViewItem("" + i);
                            item.Tag = i;
                            _lstvArmies.Items.Add(item);
                        }
                    }

                    if(0 < _lstvArmies.Items.Count)
                        _lstvArmies.Items[0].Selected = true;
                }

                // Checked after _btnArmyAdd was forced on above, so it ends disabled when the
                // owner has no free number.
                UpdateBtnAddArmyEnableState();
            }
            finally
            {
                _lstvArmies.EndUpdate();
                _lockArmyChangedHandlers = false;
            }
            // Sets the Remove button for the first-item selection made above.
            LstvArmies_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void UpdateBtnAddZoneEnableState()
        {
            _btnZoneAdd.Enabled = IsAddZoneEnabled;
        }

        private bool IsAddZoneEnabled
        {
            get
            {
                var group = CurGroup;
                if(null == group)
                    return false;

                // Example: with _maxZonesCount 4, a group with 4 zones cannot get another.
                return group._zones.Count < _maxZonesCount;
            }
        }

        private void CopyCurZoneInfoToControls()
        {
            // Changing Minimum, Maximum and Value raises ValueChanged; the lock keeps those
            // handlers from writing into the zone or throwing for a missing zone.
            _lockZoneChangedHandlers = true;
            try
            {
                if(null == CurZone)
                {
                    _lblX.Enabled = false;
                    // With no zone, the range collapses to 0..0 so the disabled spinners show 0.
                    _nudX.Minimum = 0;
                    _nudX.Maximum = 0;
                    _nudX.Value = 0;
                    _nudX.Enabled = false;

                    _lblY.Enabled = false;
                    _nudY.Minimum = 0;
                    _nudY.Maximum = 0;
                    _nudY.Value = 0;
                    _nudY.Enabled = false;

                    _lblDirection.Enabled = false;
                    _nudDirection.Value = 0;
                    _nudDirection.Enabled = false;

                    _btnZoneRemove.Enabled = false;
                }
                else
                {
                    _lblX.Enabled = true;
                    // The cast drops the fraction and Ceiling rounds the far edge up. Example: X
                    // 10.5 with Width 100 gives the range 10..111.
                    _nudX.Minimum = (int)_info._rectPosBorders.X;
                    _nudX.Maximum = (int)Math.Ceiling(_info._rectPosBorders.X + _info._rectPosBorders.Width);
                    // The zone's stored X is not changed here even if it lies outside the new
                    // range, because the handlers are locked.
                    NumericUpDownTools.CopyClampedIntToNud(CurZone._x, _nudX);
                    _nudX.Enabled = true;

                    _lblY.Enabled = true;
                    _nudY.Minimum = (int)_info._rectPosBorders.Y;
                    _nudY.Maximum = (int)Math.Ceiling(_info._rectPosBorders.Y + _info._rectPosBorders.Height);
                    NumericUpDownTools.CopyClampedIntToNud(CurZone._y, _nudY);
                    _nudY.Enabled = true;

                    _lblDirection.Enabled = true;
                    // Assigned without clamping, so a stored direction outside the spinner's
                    // -9999..9999 range would throw.
                    _nudDirection.Value = CurZone._direction;
                    _nudDirection.Enabled = true;

                    _btnZoneRemove.Enabled = true;
                }
            }
            finally
            {
                _lockZoneChangedHandlers = false;
            }
        }

        private void UpdateBtnAddArmyEnableState()
        {
            _btnArmyAdd.Enabled = IsAddArmyEnabled;
        }

        private bool IsAddArmyEnabled
        {
            get
            {
                var group = CurGroup;
                if(null == group)
                    return false;

                // The owner returns -1 when no army number is free, which disables adding.
                return -1 != _owner.GetNextNotBusyArmyId();
            }
        }

        #endregion
    }
}
