/*
 * Lets the user build multiplayer spawn groups (MPArea) and the zones inside them (MPPlace) on the
 * map, and assign armies to each group. The left panel calls the IStepMPZonesWW2Wizard methods,
 * which change the mission through MPAreaGenerator and then re-run validation to enable or disable
 * the Next button. Map selection and point dragging flow back into the panel through
 * OnSelectionChanged and OnChangePlacePos. On activation the generator prepares the areas and the
 * panel is filled from the mission's NetSpawn. On save the panel state is checked against the
 * generator data, alliance indexes are assigned and undefined areas are dropped. The
 * _lockLeftPanelSelectionUpdate flag stops selection events from feeding back into the panel while
 * this step itself changes places or selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Editor;
using MissionEditor;
using MissionEditor.Objects;
using MissionEditor.EditorLogic;
using MissionGen.Forms;
using MissionGen.Objects;
using MissionGen.Objects.Generators;

// ReSharper disable once CheckNamespace
namespace MissionGen.WizardLogic
{
    /// <summary>
    /// логика шага 3 мастера генерации миссии WW2
    /// настройка расположения групп и спауна на них
    /// </summary>
    internal class StepMPZonesWW2Wizard: WW2WizardStepBase, IStepMPZonesWW2Wizard
    {
        /// <summary>
        /// Scratch set of the distinct places found in the current selection, used by
        /// OnSelectionChanged; key and value are the same place, so the dictionary acts as a set.
        /// It is static, so it is shared by every instance of this step.
        /// </summary>
        private static IDictionary<MPPlace, MPPlace> _tmpSelectedPlacesToSelect = new Dictionary<MPPlace, MPPlace>();
        /// <summary>
        /// Scratch set of places for OnMapDeleteBtnPressed; it is cleared before and after each
        /// use, so it never carries entries between calls.
        /// </summary>
        private static IDictionary<MPPlace, MPPlace> _tmpSelectedPlacesToRemove = new Dictionary<MPPlace, MPPlace>();
        /// <summary>
        /// One slot per message OnDataValidPossiblyChanged can write; the whole array goes to the
        /// owner, so unused slots stay null.
        /// </summary>
        private static readonly string[] _tmpErrorDescription = new string[/*maxErrorsCount*/ 3];
        /// <summary>
        /// Maps each place of a group to its panel zone while CopyToMPArea checks them; it is
        /// cleared in a finally block after every call.
        /// </summary>
        private static readonly IDictionary<MPPlace, WW2WizardLPanelStepMPZones.InfoZone> _tmpInfoGroupZonesMPPlaces =
            new Dictionary<MPPlace, WW2WizardLPanelStepMPZones.InfoZone>();

        /// <summary>
        /// Handed to the left panel as its zone limit.
        /// </summary>
        private const int _maxZonesCount = 8;

        private readonly WW2WizardLPanelStepMPZones _leftPanel;

        // true, если просто обновляем инфу о выборе
        // (значит не надо обновлять инфу о группах и зонах)
        private bool _lockLeftPanelSelectionUpdate;

        /// <summary>
        /// Creates the panel and limits map drawing to territory and places. Right-click rotation
        /// is turned off, and dragging and point sizing are routed to OnChangePlacePos and
        /// GetViewPointSize.
        /// </summary>
        public StepMPZonesWW2Wizard(IWW2WizardInterfaceForStep owner)
            : base(owner, WW2WizardAdditionalLocalization.StepMPZonesTitle, WW2WizardAdditionalLocalization.StepMPZonesDescription)
        {
            _leftPanel = new WW2WizardLPanelStepMPZones(this, _maxZonesCount);

            // рендерить нечего (кроме выбранных меток)
            _renderFlags.Rects = false;
            _renderFlags.Units = false;
            _renderFlags.RectNames = false;
            _renderFlags.Territory = true;
            _renderFlags.RectNamesEditorStyle = false;
            _renderFlags.MPPlaces = true;

            // убрать поворот при правом клике мышки
            _selOptions._rightClickRotate = false;

            // настроить функцию перетаскивания точки
            _selOptions.onChangeDraggablePos = OnChangePlacePos;
            // настроить функцию получения размер вьюпоинта
            _selOptions.GetEditorDraggableSize = GetViewPointSize;
        }

        #region Implement IStepMPZonesWW2Wizard

        /// <summary>
        /// The area is created in the generator first, so the panel's group record points at a real
        /// MPArea before it is shown; validation then re-runs because the group count changed.
        /// </summary>
        public void OnGroupWillBeAdded(WW2WizardLPanelStepMPZones.InfoGroup infoGroup)
        {
            MissionGenerator missionGenerator = _owner.MissionGenerator;
            MPAreaGenerator mpDeploymentGenerator = missionGenerator.MPAreaGenerator;
            MPArea mpArea = mpDeploymentGenerator.AddMPArea();
            CopyToInfoGroup(mpArea, infoGroup);
            OnDataValidPossiblyChanged();
        }

        /// <summary>
        /// Only the generator side is removed here; validation re-runs because the group and zone
        /// counts may have dropped.
        /// </summary>
        public void OnGroupWillBeRemoved(WW2WizardLPanelStepMPZones.InfoGroup infoGroup)
        {
            MissionGenerator missionGenerator = _owner.MissionGenerator;
            MPAreaGenerator mpDeploymentGenerator = missionGenerator.MPAreaGenerator;
            mpDeploymentGenerator.RemoveMPArea(infoGroup._mpArea);
            // si: info group, info zones и selection (там могут быть маркеры добавленных/удаленных зон) очищаются снаружи
            OnDataValidPossiblyChanged();
        }

        /// <summary>
        /// Limits the visible places on the map to the current group's area; with no current group,
        /// null is passed to the generator.
        /// </summary>
        public void OnCurGroupChanged()
        {
            WW2WizardLPanelStepMPZones.InfoGroup curGroup = _leftPanel.CurGroup;
            MissionGenerator missionGenerator = _owner.MissionGenerator;
            missionGenerator.SetMPAreaPlacesVisibleOnly(curGroup == null ? null : curGroup._mpArea);
        }

        /// <summary>
        /// A current group is required because the new place is created inside that group's area.
        /// </summary>
        public void OnZoneWillBeAdded(WW2WizardLPanelStepMPZones.InfoZone infoZone)
        {
            WW2WizardLPanelStepMPZones.InfoGroup curGroup = _leftPanel.CurGroup;
            if (curGroup == null) throw new InvalidOperationException("null == _leftPanel.CurGroup");

            MissionGenerator missionGenerator = _owner.MissionGenerator;
            MPAreaGenerator mpAreaGenerator = missionGenerator.MPAreaGenerator;
            MPPlace mpPlace;
            // не надо здесь перевыделять
            // (и так уже добавляемую зону не должно быть в _tmpSelectedPlacesToSelect, т.к. она не выбиралась)
            _lockLeftPanelSelectionUpdate = true;
            try
            {
                mpPlace = mpAreaGenerator.AddMPPlace(curGroup._mpArea);
            }
            finally
            {
                _lockLeftPanelSelectionUpdate = false;
            }
            // Fills the panel record with the new place's x, y and direction so the record matches
            // the generator from the start.
            CopyToInfoZone(mpPlace, infoZone);
            OnDataValidPossiblyChanged();
        }

        /// <summary>
        /// A current group is required, although the removal itself uses the zone's own place.
        /// </summary>
        public void OnZoneWillBeRemoved(WW2WizardLPanelStepMPZones.InfoZone infoZone)
        {
            WW2WizardLPanelStepMPZones.InfoGroup curGroup = _leftPanel.CurGroup;
            if (curGroup == null) throw new InvalidOperationException("null == _leftPanel.CurGroup");

            MissionGenerator missionGenerator = _owner.MissionGenerator;
            MPAreaGenerator mpAreaGenerator = missionGenerator.MPAreaGenerator;
            mpAreaGenerator.RemoveMPPlace(infoZone._mpPlace);
            // si: selection (там могут быть маркеры добавленных/удаленных зон) очищается снаружи
            OnDataValidPossiblyChanged();
        }

        /// <summary>
        /// Writes the panel-edited position and direction to the place; validation is not re-run
        /// because no counts change.
        /// </summary>
        public void OnZonePosDirChanged(WW2WizardLPanelStepMPZones.InfoZone infoZone)
        {
            MPAreaGenerator.SetMPPlacePosDir(infoZone._mpPlace, infoZone._x, infoZone._y, infoZone._direction);
        }

        /// <summary>
        /// Mirrors the zone picked in the panel onto the map selection.
        /// </summary>
        public void OnUserSelectedZone()
        {
            SelectZone(_leftPanel.CurZone);
        }

        /// <summary>
        /// Looks up the army by id and links it to the current group's area; with no current group
        /// it throws ApplicationException, unlike the zone handlers.
        /// </summary>
        public void OnArmyWillBeAdded(int armyId)
        {
            WW2WizardLPanelStepMPZones.InfoGroup infoGroup = _leftPanel.CurGroup;
            if (infoGroup == null) throw new ApplicationException("OnArmyWillBeAdded() was called for infoGroup == null");

            Mission mission = _owner.MissionGenerator.Mission;
            MissionArmy army = mission.Armies.GetArmy(armyId);
            infoGroup._mpArea.MPArmyLinks.AddLink(army);
            OnDataValidPossiblyChanged();
        }

        public void OnArmyWillBeRemoved(int armyId)
        {
            WW2WizardLPanelStepMPZones.InfoGroup infoGroup = _leftPanel.CurGroup;
            if (infoGroup == null) throw new ApplicationException("OnArmyWillBeRemoved() was called for infoGroup == null");

            Mission mission = _owner.MissionGenerator.Mission;
            MissionArmy army = mission.Armies.GetArmy(armyId);
            infoGroup._mpArea.MPArmyLinks.RemoveLink(army);
            OnDataValidPossiblyChanged();
        }

        /// <summary>
        /// Both army queries are delegated to the generator, which owns the army-to-area
        /// assignments.
        /// </summary>
        public int GetNextNotBusyArmyId()
        {
            return _owner.MissionGenerator.MPAreaGenerator.GetNextNotBusyArmyIdForMPArea();
        }

        public bool CanSetArmy(int armyId)
        {
            return _owner.MissionGenerator.MPAreaGenerator.CanAssignArmyToMPArea(armyId);
        }

        #endregion

        #region Implement BaseWizardStep
        /// <summary>
        /// After this step the wizard moves to the final step.
        /// </summary>
        public override Type NextStepType { get { return typeof(StepFinalWW2Wizard); } }

        /// <summary>
        /// Switches the editor to zone mode, prepares the areas under the lock, and only then fills
        /// the panel, so the panel sees the prepared areas; validation runs last so the Next button
        /// matches the loaded data.
        /// </summary>
        protected override void OnActivateStep()
        {
            Selection.Instance.EditMode = EditMode.Zone;

            // prepare site info for mp map
            _lockLeftPanelSelectionUpdate = true;
            try
            {
                MissionGenerator missionGenerator = _owner.MissionGenerator;
                MPAreaGenerator mpAreaGenerator = missionGenerator.MPAreaGenerator;
                mpAreaGenerator.PrepareMPAreas();
            }
            finally
            {
                _lockLeftPanelSelectionUpdate = false;
            }

            CopyInfoToLeftPanelControls();
            OnDataValidPossiblyChanged();
        }

        /// <summary>
        /// Clears the selection and restores the default selection options before copying the panel
        /// back into the mission. The panel is emptied afterwards, so the next activation rebuilds
        /// it from the mission.
        /// </summary>
        protected override void OnSaveStep()
        {
            Selection.Instance.ClearAll();
            Selection.Instance.Options = Selection.DefaultOptions;
            CopyLeftPanelControlsToInfo();
            _leftPanel.ClearInfo();
        }
        protected override UserControl LeftPanel { get { return _leftPanel; } }
        protected override WW2WizardBottomButtonsBase BottomPanel { get { return _owner.BottomButtons; } }

        /// <summary>
        /// Skipped while locked. Selected points are reduced to distinct places, so a zone whose
        /// position and target are both selected, as SelectZone does, counts once and becomes the
        /// current zone. Zero places, or two or more, clear the current zone.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            if (_lockLeftPanelSelectionUpdate) return;

            try
            {
                GetSelectedMPPlaces(_tmpSelectedPlacesToSelect);
                // тупо берем 1то симвовл из множества :- (
                if (1 == _tmpSelectedPlacesToSelect.Count)
                {
                    // A dictionary cannot be indexed by position, so the loop takes the single
                    // entry and breaks.
                    foreach (KeyValuePair<MPPlace, MPPlace> kv in _tmpSelectedPlacesToSelect)
                    {
                        _leftPanel.CurZone = _leftPanel.FindInfoZone(kv.Key);
                        break;
                    }
                }
                else
                {
                    _leftPanel.CurZone = null;
                }
            }
            finally
            {
                // Clearing in finally keeps the static scratch set empty between calls, even after
                // an exception.
                _tmpSelectedPlacesToSelect.Clear();
            }
        }

        /// <summary>
        /// The places are collected before ClearAll, because clearing the selection empties the
        /// source they are read from.
        /// </summary>
        public override void OnMapDeleteBtnPressed()
        {            
            _tmpSelectedPlacesToRemove.Clear();
            try
            {
                // клонируем, чтобы потом четко указать из каких зон надо удалять:
                GetSelectedMPPlaces(_tmpSelectedPlacesToRemove);

                // удалить зоны из выбранных
                Selection.Instance.ClearAll();
                // сбросить выбор из списка
                _leftPanel.CurZone = null;

                // удалить выбранные зоны
                MissionGenerator missionGenerator = _owner.MissionGenerator;
                MPAreaGenerator mpAreaGenerator = missionGenerator.MPAreaGenerator;
                // The panel list is pruned first, then each place is removed from the generator;
                // the current zone was already set to null, so the panel does not keep a removed
                // zone.
                _leftPanel.ExcludeZonesFromGUIList(_tmpSelectedPlacesToRemove);
                foreach (KeyValuePair<MPPlace, MPPlace> removingPlace in _tmpSelectedPlacesToRemove)
                {
                    mpAreaGenerator.RemoveMPPlace(removingPlace.Key);
                }
            }
            finally
            {
                // Leaves the static scratch set empty even if a removal throws.
                _tmpSelectedPlacesToRemove.Clear();
            }
            // Validation re-runs because zones may now be too few.
            OnDataValidPossiblyChanged();
        }
        #endregion

        #region Internal
        /// <summary>
        /// Draggables that are not MissionPoints are just moved. For a mission point, the generator
        /// finds its place and moves either the position or the target. x, y and direction are then
        /// re-read from the place, so the panel shows the values the generator derived.
        /// </summary>
        private void OnChangePlacePos(IViewDraggable draggable, float x, float y)
        {
            if (!(draggable is MissionPoint))
            {
                PointF pos = new PointF(x, y);
                pos.X = x;
                pos.Y = y;
                draggable.SetWorldPoint(pos);
                return;
            }

            MissionGenerator missionGenerator = _owner.MissionGenerator;
            MPAreaGenerator mpAreaGenerator = missionGenerator.MPAreaGenerator;

            MissionPoint point = (MissionPoint)draggable;
            MPPlace mpPlace = mpAreaGenerator.FindMPPlace(point);
            mpAreaGenerator.SetMPPlacePosOrTarget(point, mpPlace, x, y);

            WW2WizardLPanelStepMPZones.InfoZone infoZone = _leftPanel.FindInfoZone(mpPlace);
            // A dragged point whose place has no panel zone is treated as an error.
            if (null == infoZone) throw new ArgumentException("Place was not found");
            CopyToInfoZone(mpPlace, infoZone);
            _leftPanel.UpdateInfoZoneControls(infoZone);
        }

        /// <summary>
        /// Only MissionPoints are accepted. Position points use SizeMPPlacePos and target points
        /// use SizeMPPlaceTarget; when toRender is false the size is larger by 2 or 4. For example,
        /// with SizeMPPlacePos at 10, a position point is drawn at 10 and reported as 12 otherwise.
        /// </summary>
        private float GetViewPointSize(IViewDraggable draggable, float zoom, bool toRender)
        {
            if (!(draggable is MissionPoint)) throw new ArgumentException("draggable is expected to be MissionPoint, but got " + draggable);
            MissionPoint viewPoint = (MissionPoint)draggable;
            bool isPlacePos = MPAreaGenerator.IsMPPlacePos(viewPoint);
            if (isPlacePos) return toRender ?
                MissionEditorPlugin.Options.Drawing.SizeMPPlacePos :
                MissionEditorPlugin.Options.Drawing.SizeMPPlacePos + 2;
            bool isPlaceTarget = MPAreaGenerator.IsMPPlaceTarget(viewPoint);
            if (isPlaceTarget) return toRender ?
                MissionEditorPlugin.Options.Drawing.SizeMPPlaceTarget :
                MissionEditorPlugin.Options.Drawing.SizeMPPlaceTarget + 4;
            // A mission point that is neither a place position nor a place target throws.
            throw new ArgumentException("unknown point " + viewPoint);
        }

        /// <summary>
        /// Runs four checks: at least one group, enough zones, all groups defined, all armies
        /// assigned. Messages fill the slots in order. For example, too few zones plus unassigned
        /// armies puts the zones message in slot 0 and the armies message in slot 1. The no-groups
        /// branch writes only slot 0.
        /// </summary>
        private void OnDataValidPossiblyChanged()
        {
            MissionGenerator missionGenerator = _owner.MissionGenerator;
            MPAreaGenerator mpAreaGenerator = missionGenerator.MPAreaGenerator;
            Mission mission = missionGenerator.Mission;

            // The array is reused, so old messages are wiped before the new ones are written.
            Array.Clear(_tmpErrorDescription, 0, _tmpErrorDescription.Length);
            int errors = 0;

            bool dataIsValid;

            bool hasGroups = 0 < mpAreaGenerator.MPAreasCount;
            bool hasEnoughZones;
            bool allGroupsAreValid;
            bool allGroupsHaveSpawnArmy;
            if (!hasGroups)
            {
                hasEnoughZones = false;
                allGroupsAreValid = false;
                allGroupsHaveSpawnArmy = false;
                _tmpErrorDescription[errors] = WW2WizardAdditionalLocalization.StepMPZonesWW2WizardErrorNoGroups;
            }
            else // count was >0
            {
                int zonesCount = mpAreaGenerator.MPPlacesCount;
                // Counts places across all areas against MaxPlayers; with MaxPlayers 4 and 3
                // places, the zones error is raised.
                hasEnoughZones = zonesCount >= mission.MaxPlayers;
                if (!hasEnoughZones)
                {
                    _tmpErrorDescription[errors++] = WW2WizardAdditionalLocalization.StepMPZonesWW2WizardErrorTooLittleZonesCount;                }
                allGroupsAreValid = mpAreaGenerator.AreAllMPAreasDefined();
                if (!allGroupsAreValid)
                {
                    _tmpErrorDescription[errors++] = WW2WizardAdditionalLocalization.StepMPZonesWW2WizardErrorSomeGroupsAreNotDefined;
                }
                allGroupsHaveSpawnArmy = mpAreaGenerator.AreAllMPArmiesAssigned();
                if (!allGroupsHaveSpawnArmy)
                {
                    _tmpErrorDescription[errors] = WW2WizardAdditionalLocalization.StepMPZonesWW2WizardErrorSomeArmiesNotAssigned;
                }
            }

            // The same array instance is handed to the owner on every call.
            _owner.ErrorDescription = _tmpErrorDescription;
            // Next is enabled only when all four checks pass.
            dataIsValid = hasGroups && hasEnoughZones && allGroupsAreValid && allGroupsHaveSpawnArmy;
            _owner.BottomButtons.NextBtnEnabled = dataIsValid;
        }

        /// <summary>
        /// Builds a fresh Info with the territory border rectangle and a group limit of MaxPlayers,
        /// then adds one group record per NetSpawn area and hands it to the panel.
        /// </summary>
        private void CopyInfoToLeftPanelControls()
        {
            MissionGenerator missionGenerator = _owner.MissionGenerator;
            Mission mission = missionGenerator.Mission;
            NetSpawn netSpawn = mission.NetSpawn;

            WW2WizardLPanelStepMPZones.Info info = new WW2WizardLPanelStepMPZones.Info();
            missionGenerator.GetTerritoryWithARectBorder(info._rectPosBorders);
            info._maxGroupsCount = mission.MaxPlayers;

            // убрать способность добавлять/убирать группы для MULTIPLAYER_ATTACK_DEFEND
            MissionType.Types missionType = missionGenerator.MissionInfo._missionType.Type;
            switch (missionType)
            {
                // Attack-defend missions keep a fixed group list; deathmatch lets the user add and
                // remove groups.
                case MissionType.Types.MULTIPLAYER_ATTACK_DEFEND:
                    info._lockChangeGroupList = true;
                    break;
                case MissionType.Types.MULTIPLAYER_DEATHMATCH:
                    info._lockChangeGroupList = false;
                    break;
                // Any other mission type throws, so this step only works for the two multiplayer
                // types.
                default:
                    throw new InvalidOperationException("Unknown missionType = " + missionType);
            }

            // копировать зоны и группы
            foreach (MPArea area in netSpawn.Areas)
            {
                WW2WizardLPanelStepMPZones.InfoGroup group = new WW2WizardLPanelStepMPZones.InfoGroup();
                CopyToInfoGroup(area, group);
                info._groups.Add(group);
            }

            _leftPanel.CopyToControls(info);
        }

        /// <summary>
        /// Reads the panel back and requires its group count to equal NetSpawn's area count. Only
        /// defined groups are written back, then undefined areas are removed from the generator.
        /// The defined count must not exceed MaxPlayers.
        /// </summary>
        private void CopyLeftPanelControlsToInfo()
        {
            MissionGenerator missionGenerator = _owner.MissionGenerator;
            MPAreaGenerator mpAreaGenerator = missionGenerator.MPAreaGenerator;
            Mission mission = missionGenerator.Mission;
            NetSpawn netSpawn = mission.NetSpawn;

            WW2WizardLPanelStepMPZones.Info info = new WW2WizardLPanelStepMPZones.Info();
            _leftPanel.CopyFromControls(info);

            // (количество spawn-area уже скорректировано вручную
            // при добавлении/удалении групп, здесь только проверка на всякий случай)
            if (netSpawn.Areas.Count != info._groups.Count)
            {
                throw new ApplicationException("netSpawn.Areas.Count != info._groups.Count: netSpawn.Areas.Count = " +
                    netSpawn.Areas.Count + "; info._groups.Count = " + info._groups.Count);
            }

            int groupsCount = 0;
            // Passed by ref so alliance indexes run across groups in panel order; for example,
            // groups A (alliance), B (none) and C (alliance) get 0, -1 and 1.
            int allianceIndex = 0;
            foreach (WW2WizardLPanelStepMPZones.InfoGroup group in info._groups)
            {
                MPArea area = group._mpArea;
                // Undefined groups are skipped and use no alliance index.
                if (!mpAreaGenerator.IsMPAreaDefined(area)) continue;

                CopyToMPArea(group, ref allianceIndex);
                groupsCount++;
            }

            // убираем лишние пустые элементы MissionInfoRules.SpawnArea
            // (должны оставаться только заданные пользователем spawn area)
            mpAreaGenerator.RemoveNotDefinedMPAreas();

            // меньший или равный набор, допустим пользователь ничего не настраивает на этом шаге
            if (groupsCount > mission.MaxPlayers) throw new ApplicationException("groupsCount > mission.MaxPlayers: groupsCount = " +
                groupsCount + "; mission.MaxPlayers = " + mission.MaxPlayers);
        }

        /// <summary>
        /// Binds the record to the area, sets the alliance flag when Alliance is zero or more,
        /// copies every deployment place as a zone and every playable army as an index. Both
        /// OnGroupWillBeAdded and activation fill group records through this method.
        /// </summary>
        private void CopyToInfoGroup(MPArea src, WW2WizardLPanelStepMPZones.InfoGroup dst)
        {
            dst._mpArea = src;
            dst._name = src.Name;
            dst._alliance = src.Alliance >= 0;

            // copy all mp places to info zones
            foreach (MPPlace item in src.MPPlaces.DeplPlaces)
            {
                WW2WizardLPanelStepMPZones.InfoZone zone = new WW2WizardLPanelStepMPZones.InfoZone();
                CopyToInfoZone(item, zone); // may throw exceptions
                dst._zones.Add(zone);
            }

            // copy all mp army links to info armies
            foreach (MPArmyLink item in src.MPArmyLinks.PlayableArmies)
            {
                int armyId = item.Army.Index;
                dst.AddArmyIndex(armyId);
            }
        }

        /// <summary>
        /// Writes only Name and Alliance to the area. Zones and armies are not copied; they are
        /// checked to match the generator exactly, and any mismatch throws ApplicationException.
        /// </summary>
        private static void CopyToMPArea(WW2WizardLPanelStepMPZones.InfoGroup infoGroup, ref int allianceIndex)
        {
            if (infoGroup._mpArea == null) throw new ApplicationException("null == infoGroup._mpArea");

            MPArea mpArea = infoGroup._mpArea;
            if (!mpArea.Name.Equals(infoGroup._name)) throw new ApplicationException(
                "!area.Name.Equals(infoGroup._name): area.Name = " + mpArea.Name + "; infoGroup._name = " + infoGroup._name);

            // проверить, что список зон выбранной группы совпадает со списком зон из регистрации
            if (infoGroup._zones.Count != mpArea.MPPlaces.DeplPlaces.Count) throw new ApplicationException(
                "infoGroup._zones.Count != area.MPPlaces.DeplPlaces.Count: infoGroup._zones.Count = " +
                infoGroup._zones.Count + "; area.MPPlaces.DeplPlaces.Count = " + mpArea.MPPlaces.DeplPlaces.Count);

            // Zones are keyed by place, so duplicate places in the panel list collapse. For
            // example, two zones pointing at the same place give a map count of 1 against 2
            // places, and the count check below throws.
            _tmpInfoGroupZonesMPPlaces.Clear();
            try
            {
                // copy zones:
                foreach (WW2WizardLPanelStepMPZones.InfoZone infoZone in infoGroup._zones)
                {
                    _tmpInfoGroupZonesMPPlaces[infoZone._mpPlace] = infoZone;
                }
                if (_tmpInfoGroupZonesMPPlaces.Count != mpArea.MPPlaces.DeplPlaces.Count) throw new ApplicationException(
                    "_tmpInfoGroupZonesMPPlaces.Count != area.MPPlaces.DeplPlaces.Count: _tmpInfoGroupZonesMPPlaces.Count = " +
                    _tmpInfoGroupZonesMPPlaces.Count + "; area.MPPlaces.DeplPlaces.Count = " + mpArea.MPPlaces.DeplPlaces.Count);

                // Every generator place must have a panel zone, and its x, y and direction must
                // equal the panel values.
                foreach (MPPlace place in mpArea.MPPlaces.DeplPlaces)
                {
                    if (!_tmpInfoGroupZonesMPPlaces.ContainsKey(place))
                    {
                        throw new ApplicationException("place = " + place + " is not contained in infoGroup._zones");
                    }

                    // проверка на соответствие входных параметров и генерируемых по info.Zone
                    WW2WizardLPanelStepMPZones.InfoZone infoZone = _tmpInfoGroupZonesMPPlaces[place];
                    int x = MPAreaGenerator.GetMPPlaceX(place);
                    if (infoZone._x != x) throw new ApplicationException("zone._x != MissionGenerator.GetMPPlaceX(place): zone._x = " +
                            infoZone._x + "; MissionGenerator.GetMPPlaceX(place) = " + x);
                    int y = MPAreaGenerator.GetMPPlaceY(place);
                    if (infoZone._y != y) throw new ApplicationException("zone._y != MissionGenerator.GetMPPlaceY(place): zone._y = " +
                            infoZone._y + "; MissionGenerator.GetMPPlaceY(place) = " + y);
                    int direction = MPAreaGenerator.GetMPPlaceDirection360(place);
                    if (infoZone._direction != direction) throw new ApplicationException(
                        "zone._direction != MissionGenerator.GetMPPlaceDirection360(place): zone._direction = " +
                            infoZone._direction + "; MissionGenerator.GetMPPlaceDirection360(place) = " + direction);
                }
            }
            finally
            {
                _tmpInfoGroupZonesMPPlaces.Clear();
            }

            // copy armies
            {
                // Every playable army of the area must be in the group, and the counts must be
                // equal.
                IList<MPArmyLink> playableArmies = infoGroup._mpArea.MPArmyLinks.PlayableArmies;
                foreach (MPArmyLink item in playableArmies)
                {
                    if (!infoGroup.ContainsArmyIndex(item.Army.Index))
                    {
                        throw new ApplicationException("!infoGroup.ContainsArmyIndex(link.Army.Index): zone._direction = " +
                            item.Army.Index);
                    }
                }

                if (infoGroup.ArmiesCount != playableArmies.Count) throw new ApplicationException(
                    "infoGroup.ArmiesCount != infoGroup._mpArea.MPArmyLinks.PlayableArmies.Count ; infoGroup.ArmiesCount = " +
                    infoGroup.ArmiesCount + ": playableArmies.Count" + playableArmies.Count);

                // copy remaining params
                mpArea.Name = infoGroup._name;
                // Groups without the alliance flag get -1; others take the next index and advance
                // the shared counter.
                mpArea.Alliance = !infoGroup._alliance ? -1 : allianceIndex++;
            }
        }

        /// <summary>
        /// Reads x, y and direction in 0–360 form through the generator's static getters, the same
        /// getters CopyToMPArea compares against, so values copied here pass that check unchanged.
        /// </summary>
        private static void CopyToInfoZone(MPPlace src, WW2WizardLPanelStepMPZones.InfoZone dst)
        {
            // прочие параметры из MPPlace:
            dst._mpPlace = src;
            // получаем позицию точки спауна напрямую из MPArea
            int x = MPAreaGenerator.GetMPPlaceX(src);
            dst._x = x;
            int y = MPAreaGenerator.GetMPPlaceY(src);
            dst._y = y;
            //direction - to degrees
            int direction = MPAreaGenerator.GetMPPlaceDirection360(src);
            dst._direction = direction;
        }

        /// <summary>
        /// Selects both the position and the target point of the zone's place, or leaves the
        /// selection empty for null. The notification runs under the lock so OnSelectionChanged
        /// does not write back to the panel the zone it just chose.
        /// </summary>
        private void SelectZone(WW2WizardLPanelStepMPZones.InfoZone selected)
        {
            Selection selection = Selection.Instance;
            selection.ClearAll();
            if (selected != null)
            {
                selection.Add(selected._mpPlace.Pos);
                selection.Add(selected._mpPlace.Target);
            }
            _lockLeftPanelSelectionUpdate = true;
            try
            {
                selection.NotifySelectionChanged(Editor.eUpdateViewAction.UpdateMapAndUpdateSelectionChanged);
            }
            finally
            {
                _lockLeftPanelSelectionUpdate = false;
            }
        }

        /// <summary>
        /// Non-MissionPoint items are skipped, and a place whose position and target are both
        /// selected is added once; the result is cleared first, so earlier contents are dropped.
        /// </summary>
        private void GetSelectedMPPlaces(IDictionary<MPPlace, MPPlace> result)
        {
            result.Clear();
            MissionGenerator missionGenerator = _owner.MissionGenerator;
            MPAreaGenerator mpAreaGenerator = missionGenerator.MPAreaGenerator;
            foreach (object item in Selection.Instance)
            {
                if (!(item is MissionPoint)) continue;
                MissionPoint point = (MissionPoint) item;
                MPPlace mpPlace = mpAreaGenerator.FindMPPlace(point);
                if (!result.ContainsKey(mpPlace)) result.Add(mpPlace, mpPlace);
            }
        }
        #endregion
    }
}
