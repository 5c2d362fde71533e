/*
 * Manages the multiplayer spawn areas of the owner's mission and the deployment places inside
 * them. It creates and removes areas and places, builds a default layout for each multiplayer
 * mission type, and checks whether every playable army is covered. Each place is a pair of mission
 * points, Pos and Target, and the direction from Pos to Target is the spawn heading; helpers
 * convert between that pair and x, y and degrees, and keep the two points apart. Most members read
 * the mission through the owner and throw InvalidOperationException when its MPType is none.
 * Scratch lists, rects and the random source are static, so every instance and every thread shares
 * them.
 */
using System;
using System.Runtime.CompilerServices;
using Editor.Utils;
using MissionEditor.Objects;
using System.Collections.Generic;
using Editor.JavaClasses;

namespace MissionGen.Objects.Generators
{
    public class MPAreaGenerator
    {

        /// <summary>
        /// Supplies the mission, the mission info, the army generator and the territory bounds that
        /// every member reads.
        /// </summary>
        private readonly MissionGenerator _owner;
        public MPAreaGenerator(MissionGenerator owner)
        {
            _owner = owner;
        }

        public MPArea AddMPArea()
        {
            // Unlike most members, this does not check MPType.
            return _owner.Mission.NetSpawn.AddArea();
        }

        /// <summary>
        /// Shared scratch list that only RemoveMPArea uses; it is cleared before and after each
        /// use.
        /// </summary>
        private static readonly IList<MPPlace> _tmpRemovedMPPlaces = new List<MPPlace>();
        public void RemoveMPArea(MPArea mpArea)
        {
            _tmpRemovedMPPlaces.Clear();
            try
            {
                // Copies the places first, because RemoveMPPlace removes them from DeplPlaces and
                // would otherwise change the collection being enumerated.
                foreach (var place in mpArea.MPPlaces.DeplPlaces)
                {
                    _tmpRemovedMPPlaces.Add(place);
                }
                foreach (var mpPlace in _tmpRemovedMPPlaces)
                {
                    RemoveMPPlace(mpPlace);
                }
            }
            finally
            {
                // Clearing in finally leaves no references behind, even when a removal throws.
                _tmpRemovedMPPlaces.Clear();
            }
            // The area is removed only after all its places and their points are gone; if
            // RemoveMPPlace throws, the area stays in NetSpawn.
            _owner.Mission.NetSpawn.RemoveArea(mpArea);
        }

        private static readonly Rect _tmpDeplPlacePosBorders = new Rect();
        /// <summary>
        /// Shared random source, seeded from the millisecond part of the current time, and used
        /// only by AddMPPlace.
        /// </summary>
        private static readonly Random _tmpDeplPlacePosRandomSeed = new Random(DateTime.Now.Millisecond);
        /// <summary>
        /// Creates a place with two new points and puts it at a random spot inside the territory
        /// rectangle, facing a random heading.
        /// </summary>
        public MPPlace AddMPPlace(MPArea mpArea)
        {
            var place = mpArea.MPPlaces.AddDeplPlace();
            var mission = _owner.Mission;
            var pPos = mission.Points.AddPoint("DeplPointPos");
            var pTarget = mission.Points.AddPoint("DeplPointTarget");
            place.Pos = pPos;
            place.Target = pTarget;
            // Fills the shared rect with the territory bounds, so the rect's contents are only
            // valid until the next call.
            _owner.GetTerritoryWithARectBorder(_tmpDeplPlacePosBorders);
            // X is truncated before the random offset is added. For example, X=1000.7, Width=500
            // and NextDouble 0.4 give 1000 + 200 = 1200.
            var x = (int)_tmpDeplPlacePosBorders.X + (int)Math.Round(_tmpDeplPlacePosRandomSeed.NextDouble() * _tmpDeplPlacePosBorders.Width);
            var y = (int)_tmpDeplPlacePosBorders.Y + (int)Math.Round(_tmpDeplPlacePosRandomSeed.NextDouble() * _tmpDeplPlacePosBorders.Height);
            // The upper bound of Next is exclusive, so the heading is 0 to 358 degrees.
            var direction = _tmpDeplPlacePosRandomSeed.Next(0, 359);
            SetMPPlacePosDir(place, x, y, direction);
            return place;
        }

        /// <summary>
        /// Removes both points from the mission before detaching the place from its own area, found
        /// through place.MPArea.
        /// </summary>
        public void RemoveMPPlace(MPPlace place)
        {
            var mpArea = place.MPArea;
            var mission = _owner.Mission;
            mission.Points.RemovePoint(place.Pos);
            mission.Points.RemovePoint(place.Target);
            mpArea.MPPlaces.RemoveDeplPlace(place);
        }

        public int MPAreasCount
        {
            get
            {
                var mission = _owner.Mission;
                // Throws instead of returning 0 when the mission is not multiplayer.
                if (Mission.eMPType.none == mission.MPType)
                {
                    throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
                }
                var netSpawn = mission.NetSpawn;
                return netSpawn.Areas.Count;
            }
        }

        public int MPPlacesCount
        {
            get
            {
                var mission = _owner.Mission;
                if (Mission.eMPType.none == mission.MPType)
                {
                    throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
                }
                var netSpawn = mission.NetSpawn;
                int count = 0;
                // Sums the places over all areas; an empty Areas gives 0.
                foreach (var mpArea in netSpawn.Areas)
                {
                    count += mpArea.MPPlaces.DeplPlaces.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Prunes areas that are not defined, then builds a layout only when the current areas
        /// don't already fit the mission type. Last, it renumbers alliances.
        /// </summary>
        public void PrepareMPAreas()
        {
            var mission = _owner.Mission;
            var missionInfo = _owner.MissionInfo;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            // Runs first, so an earlier layout whose areas all have places and army links survives
            // and is left alone below.
            RemoveNotDefinedMPAreas();
            var netSpawn = mission.NetSpawn;
            MissionType.Types missionType = missionInfo._missionType.Type;
            switch (missionType)
            {
                case MissionType.Types.MULTIPLAYER_ATTACK_DEFEND:
                    // The rebuild happens only when the areas are not exactly the attack/defend
                    // names, in that order.
                    if (!DoesMatchAttackDefendMP())
                    {
                        RemoveAllMPAreas();
                        foreach (var name in MissionGenerator._mpareaAttackDefendNames)
                        {
                            var area = AddMPArea();
                            area.Name = name;
                        }
                        int m = netSpawn.Areas.Count;
                        foreach (MissionArmy army in mission.Armies)
                        {
                            if (army.IsMPPlayableArmy())
                            {
                                // Playable armies go round-robin by Index. With two areas, army 1
                                // goes to area 0, army 2 to area 1 and army 3 to area 0.
                                int k = (army.Index - 1)%m;
                                var mpArea = netSpawn.Areas[k];
                                var mpPlace = AddMPPlace(mpArea);
                                // The random spot that AddMPPlace picked is overwritten right away
                                // with the army's centre and mean heading.
                                SetMPPlacePosDirByArmy(mpPlace, army);
                                mpArea.MPArmyLinks.AddLink(army);
                            }
                        }
                    }
                    break;
                case MissionType.Types.MULTIPLAYER_DEATHMATCH:
                    // Builds a layout only when pruning left no areas, so existing deathmatch
                    // areas are never reshaped; the new areas get no names.
                    if (netSpawn.Areas.Count == 0)
                    {
                        var mpArea1 = AddMPArea();
                        var mpArea2 = AddMPArea();
                        foreach (MissionArmy army in mission.Armies)
                        {
                            if (army.IsMPPlayableArmy())
                            {
                                // Even Index goes to the first area and odd Index to the second.
                                // For example, armies 1, 2 and 3 go to mpArea2, mpArea1 and
                                // mpArea2.
                                var mpArea = (army.Index % 2 == 0) ? mpArea1 : mpArea2;
                                var mpPlace = AddMPPlace(mpArea);
                                SetMPPlacePosDirByArmy(mpPlace, army);
                                mpArea.MPArmyLinks.AddLink(army);
                            }
                        }
                    }
                    break;
                default:
                    throw new InvalidOperationException("Unknown missionType = " + missionType);
            }
            { // Set alliance inside area
                // Alliances are rewritten on every call as 0, 1, 2 and so on, in the order of
                // Areas, whichever branch ran.
                int alliance = 0;
                foreach (var mpArea in netSpawn.Areas)
                {
                    mpArea.Alliance = alliance++;
                }
            }
        }

        /// <summary>
        /// True only when the number of areas equals the number of attack/defend names and every
        /// area's name is equal, by string Equals, to the name at the same index. Order matters.
        /// </summary>
        private bool DoesMatchAttackDefendMP()
        {
            var mission = _owner.Mission;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            var netSpawn = mission.NetSpawn;
            bool bMatches = true;
            int areasCount = netSpawn.Areas.Count;
            if (MissionGenerator._mpareaAttackDefendNames.Length == areasCount)
            {
                for (int i = 0; i < areasCount; i++)
                {
                    if (!MissionGenerator._mpareaAttackDefendNames[i].Equals(netSpawn.Areas[i].Name))
                    {
                        bMatches = false;
                        break;
                    }
                }
            }
            else
            {
                bMatches = false;
            }
            return bMatches;
        }

        /// <summary>
        /// A list separate from _tmpRemovedMPPlaces, because RemoveMPArea fills that one while this
        /// loop is still running.
        /// </summary>
        private static readonly IList<MPArea> _tmpNotDefinedAreasToRemove = new List<MPArea>();
        public void RemoveNotDefinedMPAreas()
        {
            var mission = _owner.Mission;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            var netSpawn = mission.NetSpawn;
            _tmpNotDefinedAreasToRemove.Clear();
            try
            {
                // Collects the areas first and removes them afterwards, so Areas is not modified
                // while it is being enumerated.
                foreach (var mpArea in netSpawn.Areas)
                {
                    if (!IsMPAreaDefined(mpArea))
                    {
                        _tmpNotDefinedAreasToRemove.Add(mpArea);
                    }
                }
                foreach (var mpArea in _tmpNotDefinedAreasToRemove)
                {
                    RemoveMPArea(mpArea);
                }
            }
            finally
            {
                _tmpNotDefinedAreasToRemove.Clear();
            }
        }

        /// <summary>
        /// A separate shared scratch list for the same reason as _tmpNotDefinedAreasToRemove.
        /// </summary>
        private static readonly IList<MPArea> _tmpAllMPAreasToRemove = new List<MPArea>();
        public void RemoveAllMPAreas()
        {
            var mission = _owner.Mission;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            var netSpawn = mission.NetSpawn;
            _tmpAllMPAreasToRemove.Clear();
            try
            {
                // Snapshots every area before any removal, because RemoveMPArea changes
                // netSpawn.Areas.
                foreach (var mpArea in netSpawn.Areas)
                {
                    _tmpAllMPAreasToRemove.Add(mpArea);
                }
                foreach (var mpArea in _tmpAllMPAreasToRemove)
                {
                    RemoveMPArea(mpArea);
                }
            }
            finally
            {
                _tmpAllMPAreasToRemove.Clear();
            }
        }

        public bool AreAllMPAreasDefined()
        {
            var mission = _owner.Mission;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            var netSpawn = mission.NetSpawn;
            // Returns true when there are no areas at all.
            foreach (var mpArea in netSpawn.Areas)
            {
                if (!IsMPAreaDefined(mpArea))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An area counts as defined only with at least one deployment place and at least one
        /// playable army link. This does not check MPType.
        /// </summary>
        public bool IsMPAreaDefined(MPArea area)
        {
            if (area.MPPlaces.DeplPlaces.Count == 0 || area.MPArmyLinks.PlayableArmies.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one bit per army Index for the linked armies and another for the playable ones,
        /// then compares the two sets. Duplicate links don't matter, and a linked army that is not
        /// playable makes the result false. For example, playable armies 1 and 3 give requiredForMP
        /// = 2 + 8 = 10.
        /// </summary>
        public bool AreAllMPArmiesAssigned()
        {
            var mission = _owner.Mission;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            var netSpawn = mission.NetSpawn;
            int assignedToMPArea = 0;
            foreach (var mpArea in netSpawn.Areas)
            {
                foreach (var link in mpArea.MPArmyLinks.PlayableArmies)
                {
                    assignedToMPArea |= 1 << link.Army.Index;
                }
            }
            int requiredForMP = 0;
            foreach (MissionArmy army in mission.Armies)
            {
                if (army.IsMPPlayableArmy())
                {
                    requiredForMP |= 1 << army.Index;
                }
            }
            return requiredForMP == assignedToMPArea;
        }

        /// <summary>
        /// Puts the place at the centre of the army's rectangle and faces it along the circular
        /// mean of the unit azimuths. Averaging unit vectors handles wraparound: azimuths 350 and
        /// 10 give a cosine sum of about 1.97 and a sine sum of about 0, so the heading is 0 rather
        /// than the 180 a plain average would give.
        /// </summary>
        public void SetMPPlacePosDirByArmy(MPPlace place, MissionArmy army)
        {
            var rect = _owner.ArmyGenerator.GetArmyRect(army);
            float angleDir360XY_x = 0.0f;
            float angleDir360XY_y = 0.0f;
            foreach (MissionGroup group in army.Groups)
            {
                foreach (MissionUnit unit in group)
                {
                    // For planes, each crew member's azimuth is counted instead of the plane's
                    // own.
                    if (ClassificationTypes.planes == unit.Data.unitClassification)
                    {
                        foreach (MissionUnit pilot in unit.CrewGroup)
                        {
                            angleDir360XY_x += (float)Math.Cos(pilot.Azimuth * Math.PI / 180.0);
                            angleDir360XY_y += (float)Math.Sin(pilot.Azimuth * Math.PI / 180.0);
                        }
                    }
                    else
                    {
                        angleDir360XY_x += (float)Math.Cos(unit.Azimuth * Math.PI / 180.0);
                        angleDir360XY_y += (float)Math.Sin(unit.Azimuth * Math.PI / 180.0);
                    }
                }
            }
            int armyDirectionInDegrees;
            // When there are no units, or the headings cancel out (for example 90 and 270), the
            // vector is near zero and the heading falls back to 0.
            if (Math.Abs(angleDir360XY_x) > 0.001f || Math.Abs(angleDir360XY_y) > 0.001f)
            {
                // Atan2 gives -180 to 180 degrees, so the result can be negative; it is not
                // clamped here.
                armyDirectionInDegrees = (int)Math.Round((180.0 * Math.Atan2(angleDir360XY_y, angleDir360XY_x) / Math.PI));
            }
            else
            {
                armyDirectionInDegrees = 0; 
            }
            SetMPPlacePosDir(place, (int)Math.Round(rect.X + (rect.Width/2.0f)), (int)Math.Round(rect.Y + (rect.Height / 2.0f)), armyDirectionInDegrees);
        }
        /// <summary>
        /// Sets Pos to (x, y) and puts Target the default arrow length away at the given angle,
        /// measured from +X toward +Y. For example, 90 degrees with length L gives Target (x, y +
        /// L).
        /// </summary>
        public static void SetMPPlacePosDir(MPPlace place, int x, int y, int angleInDegrees)
        {
            var points = place.Pos;
            var pTarget = place.Target;
            points.X = x;
            points.Y = y;
            double angleInRadians = angleInDegrees*Math.PI/180.0;
            float arrowLength = MissionGenerator._mpplacePosTargetDefaultLength;
            pTarget.X = points.X + arrowLength * (float) Math.Cos(angleInRadians);
            pTarget.Y = points.Y + arrowLength * (float) Math.Sin(angleInRadians);
        }

        /// <summary>
        /// Valid only for attack/defend missions. It finds the area by the literal name and throws
        /// ArgumentException when it is missing; MPType is not checked.
        /// </summary>
        public MPArea MPAreaAttack
        {
            get
            {
                MissionType.Types missionType = _owner.MissionInfo._missionType.Type;
                if (MissionType.Types.MULTIPLAYER_ATTACK_DEFEND != missionType)
                {
                    throw new InvalidOperationException("type != MissionType.Types.MULTIPLAYER_ATTACK_DEFEND, type = " +
                                                        missionType);
                }
                return FindMPArea("Attack");
            }
        }

        public MPArea MPAreaDefend
        {
            get
            {
                MissionType.Types missionType = _owner.MissionInfo._missionType.Type;
                if (MissionType.Types.MULTIPLAYER_ATTACK_DEFEND != missionType)
                {
                    throw new InvalidOperationException("type != MissionType.Types.MULTIPLAYER_ATTACK_DEFEND, type = " +
                                                        missionType);
                }
                return FindMPArea("Defend");
            }
        }
        /// <summary>
        /// Returns the first area whose name equals the argument exactly; duplicate names after it
        /// are never reached.
        /// </summary>
        private MPArea FindMPArea(string name)
        {
            var mission = _owner.Mission;
            var netSpawn = mission.NetSpawn;
            foreach (var mpArea in netSpawn.Areas)
            {
                if (mpArea.Name.Equals(name))
                {
                    return mpArea;
                }
            }
            throw new ArgumentException("Area " + name + " was not found");
        }

        /// <summary>
        /// Rounds the float coordinate to the nearest int.
        /// </summary>
        public static int GetMPPlaceX(MPPlace src)
        {
            return (int)Math.Round(src.Pos.X);
        }

        public static int GetMPPlaceY(MPPlace src)
        {
            return (int)Math.Round(src.Pos.Y);
        }

        /// <summary>
        /// The inverse of SetMPPlacePosDir, up to rounding. Atan2 can give a negative value, for
        /// example -90 for a Target straight along -Y, before MathLib.AngleClamp360 is applied.
        /// </summary>
        public static int GetMPPlaceDirection360(MPPlace src)
        {
            double angleInRadians = Math.Atan2(src.Target.Y - src.Pos.Y, src.Target.X - src.Pos.X);
            int angleInDegrees = (int)Math.Round(180.0 * angleInRadians / Math.PI);
            return MathLib.AngleClamp360(angleInDegrees);
        }

        // Find MPPlace where posOrTarget is Pos or Target
        public MPPlace FindMPPlace(MissionPoint posOrTarget)
        {
            // Matches by reference against both points of every place in every area, and throws
            // ApplicationException when none matches.
            var mission = _owner.Mission;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            var netSpawn = mission.NetSpawn;
            foreach (var mpArea in netSpawn.Areas)
            {
                foreach (var mpPlace in mpArea.MPPlaces.DeplPlaces)
                {
                    if (posOrTarget == mpPlace.Pos || posOrTarget == mpPlace.Target)
                    {
                        return mpPlace;
                    }
                }
            }
            throw new ApplicationException("MPPlace for point " + posOrTarget.Name + " was not found");
        }

        /// <summary>
        /// Returns the lowest army index, from 1 up, that has no link in any area, or -1 when every
        /// such army is already linked.
        /// </summary>
        public int GetNextNotBusyArmyIdForMPArea()
        {
            var mission = _owner.Mission;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            // First army is player, it cannot be MP playable army
            for (int r = 1; r < mission.Armies.Count; r++)
            {
                if (CanAssignArmyToMPArea(r))
                {
                    return r;
                }
            }
            return -1;
        }
        /// <summary>
        /// Index 0 and any index outside Armies are rejected. For the rest, the army is assignable
        /// only when NetSpawn reports no link to it for a null second argument.
        /// </summary>
        public bool CanAssignArmyToMPArea(int armyId)
        {
            var mission = _owner.Mission;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            if (armyId < 1 || armyId >= mission.Armies.Count)
            {
                return false;
            }
            var netSpawn = mission.NetSpawn;
            MissionArmy army = mission.Armies.GetArmy(armyId);
            return false == netSpawn.ContainsLinkToArmy(army, null);
        }

        public static bool IsMPPlacePos(MissionPoint point)
        {
            // Depends on the prefixes that AddMPPlace passes to AddPoint; any point whose name
            // starts with this text matches.
            return point.Name.StartsWith("DeplPointPos");
        }

        public static bool IsMPPlaceTarget(MissionPoint point)
        {
            return point.Name.StartsWith("DeplPointTarget");
        }

        private static readonly Rect _tmpMPPlacePosRectBorders = new Rect();
        /// <summary>
        /// Shared and mutable: it holds the candidate point while SetMPPlacePosOrTarget runs.
        /// </summary>
        private static PointF _tmpMPPlaceNewPointPos = new PointF();
        /// <summary>
        /// Moves Pos or Target of the place toward (x, y) but keeps the two points apart, so that
        /// the heading stays well defined. If no position can be found, the point is left where it
        /// was.
        /// </summary>
        public void SetMPPlacePosOrTarget(MissionPoint posOrTarget, MPPlace place, float x, float y)
        {
            _tmpMPPlaceNewPointPos.Set(x, y);
            bool bIsPos = (posOrTarget == place.Pos);
            if (bIsPos)
            {
                // Pos is clamped to the territory and then pushed away from Target; the clamp can
                // pull it back, so this tries three times. If all three fail, Pos does not move.
                int pass = 3;
                _owner.GetTerritoryWithARectBorder(_tmpMPPlacePosRectBorders);
                while (pass-- > 0)
                {
                    _tmpMPPlacePosRectBorders.Clamp(_tmpMPPlaceNewPointPos);
                    var target = place.Target;
                    float distance = target.Distance(_tmpMPPlaceNewPointPos);
                    if (distance >= MissionGenerator._mpplacePosTargetMinLength)
                    {
                        posOrTarget.Set(_tmpMPPlaceNewPointPos.X, _tmpMPPlaceNewPointPos.Y);
                        return;
                    }
                    // When the candidate sits on Target, there is no direction to push along, so
                    // Pos stays put.
                    if (distance < 0.01f)
                    {
                        return;
                    }
                    float dx = target.X - _tmpMPPlaceNewPointPos.X;
                    float dy = target.Y - _tmpMPPlaceNewPointPos.Y;
                    // Scales the offset from Target to a length of 10.01. For example, Target
                    // (0,0) and candidate (3,4) give distance 5 and scale 2.002, so the new
                    // candidate is (6.006, 8.008).
                    float scale = 10.01f / (float)Math.Sqrt(dx * dx + dy * dy);
                    _tmpMPPlaceNewPointPos.X = target.X - dx * scale;
                    _tmpMPPlaceNewPointPos.Y = target.Y - dy * scale;
                }
            }
            else
            {
                // Target is not clamped to the territory, unlike Pos.
                var pos = place.Pos;
                float distance = pos.Distance(_tmpMPPlaceNewPointPos);
                if (distance >= MissionGenerator._mpplacePosTargetMinLength)
                {
                    posOrTarget.Set(_tmpMPPlaceNewPointPos.X, _tmpMPPlaceNewPointPos.Y);
                    return;
                }
                // A candidate within 0.01 of Pos gives no direction, so Target is left unchanged.
                if (distance > 0.01f)
                {
                    float dx = _tmpMPPlaceNewPointPos.X - pos.X;
                    float dy = _tmpMPPlaceNewPointPos.Y - pos.Y;
                    // Projects Target onto the ray from Pos through the candidate, at exactly the
                    // minimum length.
                    float scale = MissionGenerator._mpplacePosTargetMinLength / (float)Math.Sqrt(dx * dx + dy * dy);
                    posOrTarget.X = pos.X + dx * scale;
                    posOrTarget.Y = pos.Y + dy * scale;
                    return;
                }
            }
        }

        /// <summary>
        /// Shifts both points of every place by the same offset, so headings and lengths are kept;
        /// the result is not clamped to the territory.
        /// </summary>
        public void MoveMPPlaces(float dx, float dy)
        {
            var mission = _owner.Mission;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            var netSpawn = mission.NetSpawn;
            foreach (var mpArea in netSpawn.Areas)
            {
                foreach (var mpPlace in mpArea.MPPlaces.DeplPlaces)
                {
                    mpPlace.Pos.X += dx;
                    mpPlace.Pos.Y += dy;
                    mpPlace.Target.X += dx;
                    mpPlace.Target.Y += dy;
                }
            }
        }

        public void ClampMPPlaces(Editor.Utils.Rect clampRect)
        {
            var mission = _owner.Mission;
            if (Mission.eMPType.none == mission.MPType)
            {
                throw new InvalidOperationException("Mission.eMPType.none == _mission.MPType");
            }
            var netSpawn = mission.NetSpawn;
            foreach (var mpArea in netSpawn.Areas)
            {
                foreach (var mpPlace in mpArea.MPPlaces.DeplPlaces)
                {
                    // Only Pos is clamped; Target stays where it was, so the place's direction and
                    // length can change.
                    clampRect.Clamp(mpPlace.Pos);
                }
            }
        }
    }
}
