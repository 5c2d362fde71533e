/*
 * Builds a new mission from wizard input and saves it into the game's campaign lists. The
 * constructor creates an empty mission in generator mode, finds the single-mission and multiplayer
 * campaign lists, and picks a free directory name. It then creates the army, unit, support and
 * MP-area generators, each given this object as owner. ApplyMissionInfo switches the shared
 * mission between single and multiplayer and keeps at least three armies. Save then writes date
 * and weather, builds single-player extras or multiplayer spawn points, triggers, the mission file
 * and its campaign record. The visibility, move and clamp methods let editing steps show or shift
 * parts of the one mission all generators share.
 */
using System;
using System.IO;
using CE = CampaignEditor;
using ME = MissionEditor;
using ED = Editor;

namespace MissionGen.Objects.Generators
{
    public class MissionGenerator : IDisposable
    {
        /// <summary>
        /// If the four values are X, Y, Width, Height, as the rest of this class reads rects, this
        /// zone starts 2048 before the near zone and ends at -2048 + 6144 = 4096, reaching 2048
        /// past the near zone's far edge on each axis.
        /// </summary>
        public readonly static ED.Utils.Rect _supportZoneRect = new ED.Utils.Rect(-2048, -2048, 6144, 6144);
        /// <summary>
        /// Width and Height of this zone serve in GenerateCameraPosAndRetreatRect as the far bound
        /// a retreat rect may reach, with 0 as the near bound; a territory ending at X 1900 leaves
        /// 2048 - 1900 = 148 units to the right.
        /// </summary>
        public readonly static ED.Utils.Rect _nearZoneRect = new ED.Utils.Rect(0, 0, 2048, 2048);

        /// <summary>
        /// Refers to constants declared further down; they are const, so their values are fixed at
        /// compile time and declaration order does not matter.
        /// </summary>
        public readonly static string[] _mpareaAttackDefendNames = new string[] { _mpareaAttack, _mpareaDefend };

        public const int _maxWalkableUnitsCount = 255;

        #region territory, armies, retreat
        /// <summary>
        /// Inset applied on every side by GetTerritoryWithARectBorder; a 350-wide territory shrinks
        /// to 350 - 2 * 50 = 250.
        /// </summary>
        private const int _territoryBorderForARects = 50;

        public const int _minARectSize = 50;
        public const int _minTerritorySize = 350;
        #endregion

        #region MPAreaGenerator const
        public const int _mpplacePosTargetDefaultLength = 100;
        public const int _mpplacePosTargetMinLength = 10;
        #endregion

        #region CameraGeneration const
        /// <summary>
        /// Heights used when aiming the camera: the target height over army 1's rect and the height
        /// of the camera point itself.
        /// </summary>
        private const int _cameraTagetHeight = 2;
        private const int _cameraPosHeight = 70;
        #endregion

        #region Retreat rect generation
        /// <summary>
        /// имя ректа отрезающего путь к отступлению
        /// </summary>
        public const string _retreatRectName = "_Retreate_Rect";
        /// <summary>
        /// Upper bound on the retreat rect's depth; the depth used is the smaller of this and the
        /// gap between the territory and the near-zone edge.
        /// </summary>
        private const int _retreateRectMaxSize = 100;
        #endregion

        #region briefing const
        /// <summary>
        /// SID, material name and texture name of the one submission written for single-player
        /// missions; the material written by GenerateSubmissionMat names the texture by this
        /// constant, and 512 is the size passed to SaveTexMap.
        /// </summary>
        private const string _submissionSID = "Submission_01";
        private const string _submissionMAT = "briefing.mat";
        private const string _submissionTGA = "briefing.tga";
        private const int _submissionTGASize = 512;
        #endregion

        #region ArmyGenerator consts
        public const string _zoneDeplPosNamePrefix = "DeplPointPos";
        public const string _zoneDeplTargetNamePrefix = "DeplPointTarget";
        public const string _zoneArmyPosNamePrefix = "ArmyPos";
        public const string _zoneArmyTargetNamePrefix = "ArmyTarget";

        #endregion

        #region MPArea generator consts
        public const string _mpareaAttack = "Attack";
        public const string _mpareaDefend = "Defend";
        #endregion

        #region Support generator consts
        public const int _defaultSupportDelay = 10;
        public const int _defaultSupportTimeout = 60;
        #endregion

        #region _data
        /// <summary>
        /// Not readonly because Dispose clears it; after Dispose, Mission returns null and members
        /// that read _mission fail with a null reference.
        /// </summary>
        private ME.Objects.Mission _mission;
        /// <summary>
        /// Wizard settings read by ApplyMissionInfo and Save; built over the same mission object.
        /// </summary>
        private readonly MissionInfo _missionInfo;

        /// <summary>
        /// Campaign lists found by the constructor; GenerateMissionRec adds the record to one of
        /// them according to SinglePlayerMode.
        /// </summary>
        private readonly CE.Campaign _singleMissions;
        private readonly CE.Campaign _mpList;
        /// <summary>
        /// Both list directories, so the new mission's directory name is checked against both kinds
        /// of mission.
        /// </summary>
        private readonly string[] _targetCampaignDirs;
        #endregion

        #region generators
        private readonly ArmyGenerator _armyGenerator;
        private readonly UnitGenerator _unitGenerator;
        private readonly SupportGenerator _supportGenerator;
        private readonly MPAreaGenerator _mpAreaGenerator;
        #endregion
        #region ctor, dtor
        public MissionGenerator()
        {
            // The trigger document is attached right after the mission is created, before
            // MissionInfo and the generators are given the mission.
            _mission = new ME.Objects.Mission();
            _mission.GeneratorMode = true;
            _mission.TriggerDoc = new MissionEditor.TriggerEditor.TriggerDoc(_mission);

            _missionInfo = new MissionInfo(_mission);

            // The manager is local: only the two campaigns picked from it are kept.
            CE.CampaignManager campaign_manager = new CE.CampaignManager();
            campaign_manager.Reload(
                Editor.GameObjects.ACDataRequests.MissionsFullPath, null, false);

            CE.Campaign singleMissions = null;
            CE.Campaign mpList = null;
            // If several campaigns share a type, the last one listed is kept, as each match
            // overwrites the earlier one.
            foreach (CE.Campaign c in campaign_manager.Campaigns)
            {
                if (CE.eCampaignType.MISSION_LIST == c.Type)
                {
                    singleMissions = c;
                }
                else if (CE.eCampaignType.MP_LIST == c.Type)
                {
                    mpList = c;
                }
            }

            // Both lists are required; a missing one aborts construction with a localized
            // ApplicationException before any generator exists.
            if (singleMissions == null)
            {
                throw new ApplicationException(WW2WizardAdditionalLocalization.MissionGenerator_ErrorNoSingleMissionDir);
            }
            if (mpList == null)
            {
                throw new ApplicationException(WW2WizardAdditionalLocalization.MissionGenerator_ErrorNoMpMissionDir);
            }

            _singleMissions = singleMissions;
            _mpList = mpList;
            _targetCampaignDirs = new string[] { _singleMissions.DirName, _mpList.DirName };
            _missionInfo.MissionDirName = Editor.GameObjects.ACDataRequests.GetUniqueMissionDirName(
                    _targetCampaignDirs, "NewMission");

            // Generators are built last, after every other field is assigned, and each receives
            // this object as its owner.
            _armyGenerator = new ArmyGenerator(this);
            _unitGenerator = new UnitGenerator(this);
            _supportGenerator = new SupportGenerator(this);
            _mpAreaGenerator = new MPAreaGenerator(this);
        }

        /// <summary>
        /// The finalizer routes to Dispose, so a generator never disposed still disposes its
        /// mission.
        /// </summary>
        ~MissionGenerator() { Dispose(); }

        /// <summary>
        /// Calls after the first do nothing because _mission is nulled; SuppressFinalize keeps the
        /// finalizer from running Dispose again.
        /// </summary>
        public void Dispose()
        {
            if (_mission != null)
            {
                _mission.Dispose();
                _mission = null;
            }
            GC.SuppressFinalize(this);
        }
        #endregion
        #region property Mission
        public ME.Objects.Mission Mission
        {
            get { return _mission; }
        }
        #endregion
        #region property MissionInfo
        public MissionInfo MissionInfo
        {
            get { return _missionInfo; }
        }
        #endregion
        #region property SinglePlayerMode
        public bool SinglePlayerMode
        {
            // True only while MPType is none; ApplyMissionInfo sets MPType from the wizard's type,
            // and Save, GenerateMissionRec and the move and clamp methods branch on this.
            get { return _mission.MPType == ME.Objects.Mission.eMPType.none; }
        }
        #endregion
        #region property TargetCampaignDirs
        public string[] TargetCampaignDirs
        {
            get { return _targetCampaignDirs; }
        }
        #endregion
        #region property generators
        public ArmyGenerator ArmyGenerator
        {
            get { return _armyGenerator; }
        }

        public UnitGenerator UnitGenerator
        {
            get { return _unitGenerator; }
        }

        public SupportGenerator SupportGenerator
        {
            get { return _supportGenerator; }
        }

        public MPAreaGenerator MPAreaGenerator
        {
            get { return _mpAreaGenerator; }
        }
        #endregion
        #region visibility
        /// <summary>
        /// Hides every rect, then shows only the rect found for armyId; an id with no rect leaves
        /// all rects hidden.
        /// </summary>
        public void SetArmyRectVisibleOnly(int armyId)
        {
            ME.Objects.MissionRects rects = _mission.Rects;
            foreach (ME.Objects.MissionRect r in rects)
            {
                r.Visible = false;
            }

            ME.Objects.MissionRect armyRect = _armyGenerator.GetArmyRect(armyId);
            if (armyRect != null)
            {
                armyRect.Visible = true;
            }
        }

        public void SetAllRectsVisibleExceptForTerritory()
        {
            ME.Objects.MissionRects rects = _mission.Rects;
            foreach (ME.Objects.MissionRect r in rects)
            {
                // The territory is compared by reference, so only that exact rect object is
                // hidden.
                r.Visible = (r != _mission.Territory);
            }
        }

        public void SetTerritoryRectVisibleOnly()
        {
            ME.Objects.MissionRects rects = _mission.Rects;
            foreach (ME.Objects.MissionRect r in rects)
            {
                r.Visible = (r == _mission.Territory);
            }
        }


        /// <summary>
        /// Hides all units first, then shows the chosen army's units through SetArmyUnitsVisible;
        /// deployment is passed on to GetArmy.
        /// </summary>
        public void SetArmyUnitsVisibleOnly(int armyId, bool deployment)
        {
            ME.Objects.MissionArmy army = _armyGenerator.GetArmy(armyId, deployment);
            foreach (ME.Objects.MissionUnit u in _mission.AllUnitsEnumerator)
            {
                u.Visible = false;
            }
            SetArmyUnitsVisible(army);
        }

        /// <summary>
        /// Only deployment places are toggled: those of mpArea are shown and those of every other
        /// area hidden, so an area not in the list hides them all. Other place kinds keep their
        /// visibility.
        /// </summary>
        public void SetMPAreaPlacesVisibleOnly(ME.Objects.MPArea mpArea)
        {
            ME.Objects.MPPlaces places;
            bool isCurrentArea;
            foreach (ME.Objects.MPArea area in _mission.NetSpawn.Areas)
            {
                isCurrentArea = (mpArea == area);
                places = area.MPPlaces;
                foreach (ME.Objects.MPPlace p in places.DeplPlaces)
                {
                    p.Visible = isCurrentArea;
                }
            }
        }

        public void SetArmySupportsVisibleOnly(int armyId)
        {
            // Army values are compared as strings, so armyId 2 matches a support whose Army value
            // is "2"; every other support is hidden.
            string _armyString = armyId + "";
            foreach (ME.Objects.Support s in _mission.Supports)
            {
                s.Visible = _armyString.Equals(s.Army.Value);
            }
        }

        /// <summary>
        /// Hides every unit, then shows those reachable through army groups, so a unit outside
        /// every group stays hidden.
        /// </summary>
        public void SetAllUnitsVisible()
        {
            foreach (ME.Objects.MissionUnit u in _mission.AllUnitsEnumerator)
            {
                u.Visible = false;
            }

            foreach (ME.Objects.MissionArmy a in _mission.Armies)
            {
                SetArmyUnitsVisible(a);
            }
        }

        /// <summary>
        /// A detachment with a crew group stays as it is and its crew units are shown instead;
        /// plain units and detachments without crew are shown themselves.
        /// </summary>
        private static void SetArmyUnitsVisible(ME.Objects.MissionArmy army)
        {
            foreach (ME.Objects.MissionGroup g in army.Groups)
            {
                foreach (ME.Objects.MissionUnit u in g)
                {
                    if (!u.IsDetachment() || u.CrewGroup == null)
                    {
                        u.Visible = true;
                    }
                    else
                    {
                        foreach (ME.Objects.MissionUnit cu in u.CrewGroup)
                        {
                            cu.Visible = true;
                        }
                    }
                }
            }
        }
        #endregion
        #region data transfer
        /// <summary>
        /// Brings the mission in line with the wizard's mission type. Moving from single player to
        /// multiplayer clears army 0's units and all supports; moving back clears all MP areas.
        /// </summary>
        public void ApplyMissionInfo()
        {
            bool isMP = _missionInfo._missionType.IsMP;
            // The armies exist before MPType changes: switching to multiplayer reads the player
            // army, army 1.
            while (_mission.Armies.Count < 3)
            { _armyGenerator.AddArmy(); }
            if (isMP)
            {
                if (_mission.MPType == ME.Objects.Mission.eMPType.none)
                {
                    _unitGenerator.RemoveArmyUnits(_mission.Armies.GetArmy(0));
                    _supportGenerator.RemoveAllSupports();
                }


                // A multiplayer type other than these two leaves MPType as it was.
                if (_missionInfo._missionType.Type == MissionType.Types.MULTIPLAYER_ATTACK_DEFEND)
                {
                    _mission.MPType = ME.Objects.Mission.eMPType.ATTACK_DEFEND;
                }
                else if (_missionInfo._missionType.Type == MissionType.Types.MULTIPLAYER_DEATHMATCH)
                {
                    _mission.MPType = ME.Objects.Mission.eMPType.TEAM_PLAY;
                }
                // The campaign value names the list directory the mission belongs to;
                // GenerateMissionRec separately chooses the campaign object by SinglePlayerMode.
                _mission.Campaign.SetValue(_mpList.DirName, false);
            }
            else
            {
                if (_mission.MPType != ME.Objects.Mission.eMPType.none)
                {
                    _mpAreaGenerator.RemoveAllMPAreas();
                }

                _mission.MPType = ME.Objects.Mission.eMPType.none;
                _mission.Campaign.SetValue(_singleMissions.DirName, false);
            }

            #region армейский состав и СДП
            ME.Objects.ArmyList armies = _mission.Armies;
            while (armies.Count < 3)
            { _armyGenerator.AddArmy(); }
            // Single player keeps exactly three armies, removing from the end so the remaining
            // indexes stay put; multiplayer keeps any extra armies.
            if (!isMP)
            {
                while (armies.Count > 3)
                {
                    int index = armies.Count - 1;
                    _armyGenerator.RemoveArmy(armies.GetArmy(index), index);
                }

                // Army 1 is the player army in single player; Save pairs it with army 2 as
                // enemies.
                _mission.PlayerArmyIndex = 1;
            }
            #endregion

        }

        /// <summary>
        /// Order matters here: the trigger template is built after the single or multiplayer
        /// objects exist, and the mission is named and saved before GenerateMissionRec, which reads
        /// _mission.FileName to place the record and briefing files.
        /// </summary>
        public void Save()
        {
            _mission.Weather.SetValue(_missionInfo._weather.Name, true);

            // The date check comes after the weather is written, so a throw here leaves the
            // weather already set.
            if (!_missionInfo._dateTimeDefined)
            {
                throw new InvalidOperationException("_missionInfo._dateTimeDefined is false");
            }

            _mission.Date.Day = _missionInfo._dateTime.Day;
            _mission.Date.Month = _missionInfo._dateTime.Month;
            _mission.Date.Year = _missionInfo._dateTime.Year;

            // Runs in both modes, before placeholders copy unit azimuths.
            _unitGenerator.Turn180Fortifications();

            if (SinglePlayerMode)
            {
                ME.Objects.ArmyList armies = _mission.Armies;
                // Makes armies 1 and 2 enemies of each other in both directions.
                armies.GetArmy(1).Enemies.Add(armies.GetArmy(2));
                armies.GetArmy(2).Enemies.Add(armies.GetArmy(1));

                // The budget is the wizard's reserve cost plus CostSumm; reserves 500 and CostSumm
                // 1200 give Cost 1700.
                _mission.ArmyComposition.Cost = _missionInfo._playerReservesCost + _mission.ArmyComposition.CostSumm;
                // Manual composition is on only when army 0 costs more than zero, and only then
                // are permissions generated.
                _mission.ManualComposition = _mission.Armies.GetArmy(0).GetSumCost() > 0;
                if (_mission.ManualComposition)
                {
                    GeneratePermissions();
                }

                GeneratePlaceholders();
                GenerateCameraPosAndRetreatRect();
            }
            else
            {
                // Multiplayer gets spawn points instead of placeholders, camera and retreat rect.
                _armyGenerator.GenerateArmySpawnPoints();
            }

            TriggerTemplate triggerTemplate = new TriggerTemplate(this);
            triggerTemplate.Generate();


            _mission.Name = _missionInfo.MissionDirName;
            _mission.Save();

            GenerateMissionRec();
        }

        /// <summary>
        /// Adds one permission per classification other than UNKNOWN that occurs in armies 0 and 1.
        /// Its limit is the unit count of that class in both armies together, and its single filter
        /// takes army 1's country; 3 tanks in army 0 and 2 in army 1 give one permission with limit
        /// 5. Classes with no units add nothing.
        /// </summary>
        private void GeneratePermissions()
        {
            ME.Objects.MissionArmy playerArmy = _mission.Armies.GetArmy(0);
            ME.Objects.MissionArmy enemyArmy = _mission.Armies.GetArmy(1);


            Array classificationTypes = Enum.GetValues(typeof(Editor.JavaClasses.ClassificationTypes));
            int permisionsCount;
            ME.Objects.AC.FilterCompaund newPermission;
            ME.Objects.AC.Filter filter;
            foreach (Editor.JavaClasses.ClassificationTypes type in classificationTypes)
            {
                if (Editor.JavaClasses.ClassificationTypes.UNKNOWN != type)
                {
                    permisionsCount = 0;
                    permisionsCount += GetPermisionUnitsCount(type, playerArmy);
                    permisionsCount += GetPermisionUnitsCount(type, enemyArmy);
                    if (permisionsCount > 0)
                    {
                        newPermission = new ME.Objects.AC.FilterCompaund(_mission.ArmyComposition);
                        newPermission.Limit = permisionsCount;
                        newPermission.AddNewFilter();
                        filter = newPermission.Filters[0];
                        filter.Country.Value = enemyArmy.Country.Value;
                        filter.Classification.Value = Editor.JavaClasses.ClassificationTypesParser.GetName(type);
                        _mission.ArmyComposition.Permission.Add(newPermission);
                    }
                }
            }
        }

        /// <summary>
        /// Counts units in every group whose classification equals type; a unit without Data aborts
        /// the count with InvalidOperationException.
        /// </summary>
        private static int GetPermisionUnitsCount(Editor.JavaClasses.ClassificationTypes type, ME.Objects.MissionArmy army)
        {
            int result = 0;
            foreach (ME.Objects.MissionGroup g in army.Groups)
            {
                foreach (ME.Objects.MissionUnit u in g)
                {
                    if(null==u.Data){
                        throw new InvalidOperationException("unit "+u+" of army is not set (unit.Data == null)");
                    }
                    if (type == u.Data.unitClassification)
                    {
                        result++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Placeholders for armies 0 and 1 all go into the one reserves placeholder list, army 0
        /// first.
        /// </summary>
        private void GeneratePlaceholders()
        {
            ME.Objects.MissionArmy playerArmy = _mission.Armies.GetArmy(0);
            ME.Objects.MissionArmy enemyArmy = _mission.Armies.GetArmy(1);

            GeneratePlaceholdersForArmy(playerArmy);
            GeneratePlaceholdersForArmy(enemyArmy);
        }

        /// <summary>
        /// Each unit becomes one placeholder at its position and azimuth with a one-entry
        /// classification list from its Data; detachments get a detachment placeholder whose child
        /// slots take the crew positions.
        /// </summary>
        private void GeneratePlaceholdersForArmy(ME.Objects.MissionArmy army)
        {
            ME.Objects.Placeholders targetPlacehplders = _mission.ArmyComposition.Reserves.Placeholders;

            foreach (ME.Objects.MissionGroup g in army.Groups)
            {
                foreach (ME.Objects.MissionUnit u in g)
                {
                    if(null==u.Data){
                        throw new InvalidOperationException("unit "+u+" of army is not set (unit.Data == null)");
                    }
                    if (u.IsDetachment())
                    {
                        ME.Objects.PlaceholderDetachment targetPh = targetPlacehplders.UserAddPlaceholderDetachment();
                        targetPh.Azimuth = u.Azimuth;
                        targetPh.Point.Value = u.Point.Value;
                        targetPh.ClassificationList = new ME.Objects.ClassificationCountryUnit[]{
                            new ME.Objects.ClassificationCountryUnit(u.Data, _mission)};

                        // Crew positions are copied pairwise up to the shorter list: 4 child slots
                        // and a crew of 6 copy the first 4; a crew of 2 fills 2 slots and leaves
                        // the other 2 as created. Without a crew group nothing is copied.
                        int maxCrewCount = u.CrewGroup == null ? 0 : Math.Min(targetPh.Children.Count, u.CrewGroup.Units.Count);
                        ME.Objects.PlaceholderHuman targetCrewPh;
                        ME.Objects.MissionUnit crewUnit;
                        for (int i = 0; i < maxCrewCount; i++)
                        {
                            targetCrewPh = targetPh.Children[i];
                            crewUnit = u.CrewGroup.Units[i];
                            targetCrewPh.Azimuth = crewUnit.Azimuth;
                            targetCrewPh.Point.Value = crewUnit.Point.Value;
                        }
                    }
                    else
                    {
                        ME.Objects.Placeholder targetPh = targetPlacehplders.UserAddPlaceholder();
                        targetPh.Azimuth = u.Azimuth;
                        targetPh.Point.Value = u.Point.Value;
                        targetPh.ClassificationList = new ME.Objects.ClassificationCountryUnit[]{
                            new ME.Objects.ClassificationCountryUnit(u.Data, _mission)};
                    }
                }
            }
        }

        /// <summary>
        /// Needs rects for armies 1 and 2 and throws if either is missing. Aims the camera at army
        /// 1's rect from that rect's edge on the side away from army 2, and adds a retreat rect
        /// just outside the territory on the side toward army 2.
        /// </summary>
        private void GenerateCameraPosAndRetreatRect()
        {
            ME.Objects.MissionRect playerArmyRect = _armyGenerator.GetArmyRect(1);
            if (playerArmyRect == null)
            {
                throw new InvalidOperationException("playerArmyRect is null");
            }

            ME.Objects.MissionRect enemyArmyRect = _armyGenerator.GetArmyRect(2);
            if (enemyArmyRect == null)
            {
                throw new InvalidOperationException("enemyArmyRect is null");
            }

            _mission.CameraCurrentTarget.Type = ME.Objects.CameraPoint.eType.NamedRect_H;
            _mission.CameraCurrentTarget.Rect = playerArmyRect;
            _mission.CameraCurrentTarget.Height = _cameraTagetHeight;

            _mission.CameraCurrentPosition.Type = ME.Objects.CameraPoint.eType.Point_H;
            _mission.CameraCurrentPosition.Height = _cameraPosHeight;

            // Centres of both army rects; their difference picks the axis and direction below.
            float enemyCenterX = enemyArmyRect.X + enemyArmyRect.Width / 2;
            float enemyCenterY = enemyArmyRect.Y + enemyArmyRect.Height / 2;
            float playerCenterX = playerArmyRect.X + playerArmyRect.Width / 2;
            float playerCenterY = playerArmyRect.Y + playerArmyRect.Height / 2;
            float dx = enemyCenterX - playerCenterX;
            float dy = enemyCenterY - playerCenterY;

            ME.Objects.MissionRect territory = _mission.Territory;

            ME.Objects.MissionRect retreatRect = new ME.Objects.MissionRect(_mission.Rects, _retreatRectName);
            _mission.Rects.Add(retreatRect);

            // The larger of |dx| and |dy| picks the axis, and a tie goes to the vertical branch.
            // Army 1 centred at (200,200) and army 2 at (1100,250) give dx 900 and dy 50, so the
            // branch with dx > 0 puts the camera at X 200 minus half the width, Y 200.
            if (Math.Abs(dx) > Math.Abs(dy))
            {
                if (dx > 0)
                {
                    _mission.CameraCurrentPosition.Point.X = playerCenterX - playerArmyRect.Width / 2;
                    // With territory X 50 and Width 1800 the gap is 2048 - 1850 = 198, capped to
                    // 100, giving a retreat rect from X 1850, 100 wide and as tall as the
                    // territory.
                    float maxHorizontalLength = (_nearZoneRect.Width - (territory.X + territory.Width));
                    float horizontalLength = Math.Min(maxHorizontalLength, _retreateRectMaxSize);
                    retreatRect.X = territory.X + territory.Width;
                    retreatRect.Width = horizontalLength;
                }
                else
                {
                    _mission.CameraCurrentPosition.Point.X = playerCenterX + playerArmyRect.Width / 2;
                    // On the low side the gap is territory.X itself, since the near zone starts at
                    // 0; territory X 60 gives a 60-wide rect starting at X 0.
                    float maxHorizontalLength = territory.X;
                    float horizontalLength = Math.Min(maxHorizontalLength, _retreateRectMaxSize);
                    retreatRect.X = territory.X - horizontalLength;
                    retreatRect.Width = horizontalLength;
                }
                _mission.CameraCurrentPosition.Point.Y = playerCenterY;

                retreatRect.Y = territory.Y;
                retreatRect.Height = territory.Height;
            }
            else
            {
                // Same scheme on the Y axis: the retreat rect spans the territory's width and lies
                // above or below it, its depth capped at 100.
                if (dy > 0)
                {
                    _mission.CameraCurrentPosition.Point.Y = playerCenterY - playerArmyRect.Height / 2;
                    float maxVerticalLength = (_nearZoneRect.Height - (territory.Y + territory.Height));
                    float verticalLength = Math.Min(maxVerticalLength, _retreateRectMaxSize);
                    retreatRect.Y = territory.Y + territory.Height;
                    retreatRect.Height = verticalLength;
                }
                else
                {
                    _mission.CameraCurrentPosition.Point.Y = playerCenterY + playerArmyRect.Height / 2;
                    float maxVerticalLength = territory.Y;
                    float verticalLength = Math.Min(maxVerticalLength, _retreateRectMaxSize);
                    retreatRect.Y = territory.Y - verticalLength;
                    retreatRect.Height = verticalLength;
                }
                _mission.CameraCurrentPosition.Point.X = playerCenterX;

                retreatRect.X = territory.X;
                retreatRect.Width = territory.Width;
            }
        }

        /// <summary>
        /// Chooses the campaign list by mode and builds a record for the saved mission file with
        /// SID equal to its directory name. For single player it adds a briefing with one active
        /// submission carrying the wizard's task texts.
        /// </summary>
        private void GenerateMissionRec()
        {
            bool singlePlayer = SinglePlayerMode;
            CE.Campaign destCampaign;
            if (singlePlayer)
            {
                destCampaign = _singleMissions;
            }
            else
            {
                destCampaign = _mpList;
            }

            CE.Mission missionRec = new CE.Mission(destCampaign, _mission.FileName, true);
            missionRec.SID = missionRec.DirName;
            missionRec.FullName = _missionInfo._missionName;
            missionRec.Description = _missionInfo._missionDescription;

            if (singlePlayer)
            {
                missionRec.Country.Value = _mission.PlayerArmy.Country.Value;
                // The briefing material and texture are written next to the mission file before
                // the submission is added.
                GenerateSubmissionMat();
                CE.SubMission submissionRec = new CE.SubMission(missionRec.Briefing);
                submissionRec.SID = _submissionSID;
                submissionRec.EXP = 0;
                submissionRec.State = CE.SubMission.eSubMissionState.ACTIVE;
                submissionRec.Objectives = _missionInfo._taskName;
                submissionRec.Description = _missionInfo._taskDescription;
                missionRec.Briefing.AddSubmission(submissionRec);
            }

            // The record is added to the campaign before saving, so it stays in Missions even when
            // Save reports an error; a non-empty error string becomes an ApplicationException.
            destCampaign.Missions.Add(missionRec);
            string err = destCampaign.Save(missionRec);
            if (err.Length > 0)
            {
                throw new ApplicationException(err);
            }
        }

        /// <summary>
        /// Writes a text material in the mission's directory that names the briefing texture,
        /// replacing any existing file of that name, then has the mission save its texture map at
        /// 512 into that texture path.
        /// </summary>
        private void GenerateSubmissionMat()
        {
            string missionDirNameAbsolute = Path.GetDirectoryName(_mission.FileName);

            string materialPath = Path.Combine(missionDirNameAbsolute, _submissionMAT);
            using (StreamWriter tw = File.CreateText(materialPath))
            {
                tw.WriteLine("[ClassInfo]");
                tw.WriteLine("ClassName TMaterial");
                tw.WriteLine("[Layer0]");
                tw.WriteLine("TextureName " + _submissionTGA);
                tw.WriteLine("tfModulate 1");
                tw.WriteLine("tfNoWriteZ 1");
                tw.WriteLine("tfMinLinear 1");
                tw.WriteLine("tfMagLinear 1");
                tw.WriteLine("tfBlend 1");
                tw.WriteLine("tfNoDegradation 1");
            }


            string tgaPath = Path.Combine(missionDirNameAbsolute, _submissionTGA);
            _mission.SaveTexMap(tgaPath, _submissionTGASize);
        }

        #endregion

        #region TerritoryARectPos
        /// <summary>
        /// Overwrites the caller's rect with the territory inset by 50 on each side; territory
        /// (0,0,400,400) gives (50,50,300,300).
        /// </summary>
        public void GetTerritoryWithARectBorder(ED.Utils.Rect result)
        {
            result.Set(_mission.Territory);
            result.X += _territoryBorderForARects;
            result.Y += _territoryBorderForARects;
            result.Width -= (_territoryBorderForARects * 2);
            result.Height -= (_territoryBorderForARects * 2);
        }
        #endregion

        #region territory objects move
        /// <summary>
        /// Shifts the rect and units of every army from index 1 up by the same offset, then the MP
        /// places in multiplayer; army 0 is not moved.
        /// </summary>
        public void MoveTerritoryObjects(float dx, float dy)
        {
            int count = _mission.Armies.Count;
            for (int i = 1; i < count; i++)
            {
                ME.Objects.MissionArmy army = _mission.Armies.GetArmy(i);
                ME.Objects.MissionRect rect = _armyGenerator.GetArmyRect(army);
                rect.X += dx;
                rect.Y += dy;
                _unitGenerator.MoveArmyUnits(army, dx, dy);
            }

            if (!SinglePlayerMode)
            {
                _mpAreaGenerator.MoveMPPlaces(dx, dy);
            }
        }

        /// <summary>
        /// Clamps the army rects from index 1 up into clampRect, then the unit positions, then in
        /// multiplayer the MP places; ClampUnitsPos is not given the rect.
        /// </summary>
        public void ClampTerritoryObjects(ED.Utils.Rect clampRect)
        {
            int count = _mission.Armies.Count;
            for (int i = 1; i < count; i++)
            {
                ME.Objects.MissionArmy army = _mission.Armies.GetArmy(i);
                ME.Objects.MissionRect rect = _armyGenerator.GetArmyRect(army);
                clampRect.Clamp(rect);
            }

            _unitGenerator.ClampUnitsPos();

            if (!SinglePlayerMode)
            {
                _mpAreaGenerator.ClampMPPlaces(clampRect);
            }
        }
        #endregion
    }
}
