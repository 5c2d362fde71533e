/*
 * Maps mission armies to their named rectangles "A" plus the army index, adds and removes armies
 * together with those rectangles, and creates spawn points for armies. In single-player mode the
 * player's army, index 0, is redirected to army 1: it uses rect "A1" and army 1's country, and
 * GetArmy turns a non-deployment request for army 1 into army 0. A newly added army gets a rect
 * placed on a five-by-five grid over the territory bounds supplied by the owner. Spawn point
 * generation walks the armies from index 1 and hands each place to the owner's MP area generator
 * for positioning.
 */
using System;
using System.Collections.Generic;


using Editor.Utils;

using MissionEditor.Objects;

using Editor.JavaClasses;

namespace MissionGen.Objects.Generators
{
    public class ArmyGenerator
    {
        private readonly MissionGenerator _owner;

        public ArmyGenerator(MissionGenerator owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Follows the unit's owner group to its army and resolves that army's rect.
        /// </summary>
        public MissionRect GetArmyRect(MissionUnit unit)
        {
            MissionArmy army = unit.OwnerGroup.Army;
            return GetArmyRect(army);
        }

        public MissionRect GetArmyRect(MissionArmy army)
        {
            // Only army 0 in single-player mode is redirected; for example, in multiplayer army 0
            // looks up "A0", but in single-player it looks up "A1".
            bool sing = _owner.SinglePlayerMode;
            bool player = (_owner.Mission.Armies.GetArmy(0) == army);
            bool single = sing && player;

            int index = (single) ? (1) : (army.Index);

            MissionRect rect = GetArmyRect(index);
            // A missing rect is reported as an exception here, so callers of this overload never
            // receive null.
            if (null == rect) throw new InvalidOperationException("null == rect for army.Index = " + army.Index);

            return rect;
        }

        /// <summary>
        /// Plain name lookup; the null check above shows that the result can be null when no rect
        /// with that name exists.
        /// </summary>
        public MissionRect GetArmyRect(int armyId)
        {
            return  _owner.Mission.Rects.GetRect("A" + armyId);
        }

        /// <summary>
        /// With deployment true, the army at armyId is returned as is. With deployment false, only
        /// single-player mode with armyId 1 is accepted, and army 0 is returned.
        /// </summary>
        public MissionArmy GetArmy(int armyId, bool deployment)
        {
            if (!deployment)
            {
                if (!_owner.SinglePlayerMode) throw new ArgumentException("deployment is false for multiplayer mission");
                if (1 != armyId) throw new ArgumentException("deployment is false for non-player army");
            }

            return _owner.Mission.Armies.GetArmy(deployment ? armyId : 0);
        }

        public Country GetArmyCountry(MissionArmy army)
        {
            bool single = _owner.SinglePlayerMode;
            bool player = (army.Index == 0);

            // The single-player army 0 takes its country from army 1, the army named as the
            // reserve, rather than from its own Country value.
            if (single && player)
            {
                MissionArmy armyReserve = _owner.Mission.Armies.GetArmy(1);
                string country = armyReserve.Country.Value;
                Country rv = CountryParser.Parse(country);

                return rv;
            }
            else
            {
                string country = army.Country.Value;
                Country rv = CountryParser.Parse(country);

                return rv;
            }
        }

        public MissionArmy AddArmy()
        {
            Mission mission = _owner.Mission;
            ArmyList armyList = mission.Armies;
            MissionArmy rv = armyList.AddArmy();
            int armyId = rv.Index;
            //show in rects all available places/territories
            string rectName = "A" + armyId;
            // A rect is created only when none with this name exists, so an existing "A" rect
            // keeps its size and position.
            if (null == mission.Rects.GetRect(rectName))
            {
                MissionRect rectArmy = new MissionRect(mission.Rects, rectName);

                // SetARectPosSize accepts indices 1 to 8 and throws for any other index, after the
                // army has already been added to the list.
                SetARectPosSize(rectArmy, armyId);
                
                mission.Rects.Add(rectArmy);
            }

            return rv;
        }

        public void RemoveArmy(MissionArmy missionArmy, int armyId)
        {
            Mission mission = _owner.Mission;
                    
            // The index passed in must match the army's own index, because it is used to find the
            // matching "A" rect after the army is removed.
            if (armyId != missionArmy.Index)
                throw new ArgumentException("missionArmy.Index != armyId ( missionArmy.Index = " + missionArmy.Index + "; armyId = " + armyId);

            MissionEditor.Objects.ArmyList armies = mission.Armies;
            armies.RemoveArmy(missionArmy);

            MissionRect missionRect = mission.Rects.GetRect("A" + armyId);
            // An army without a rect is removed without error.
            if (null == missionRect) return;

            mission.Rects.Remove(missionRect);
        }

        public void GenerateArmySpawnPoints()
        {
            Mission mission = _owner.Mission;

            int armyCount = mission.Armies.Count;
            // Starts at 1, so army 0 gets no spawn points.
            for (int i = 1; i < armyCount; i++)
            {
                MissionArmy army = GetArmy(i, true);

                // Two new points are assigned to the place first, and the filled place is then
                // passed to the MP area generator together with its army.
                army.ArmyPlace.Pos = mission.Points.AddPoint(@"ArmyPos");
                army.ArmyPlace.Target = mission.Points.AddPoint(@"ArmyTarget");

                MPPlace place = army.ArmyPlace;
                _owner.MPAreaGenerator.SetMPPlacePosDirByArmy(place, army);
            }
        }

        /// <summary>
        /// Static buffer that the owner refills on every call, shared by all instances.
        /// </summary>
        private static readonly Rect _tmpTerritoryWithARectBorder = new Rect();
        private void SetARectPosSize(MissionRect mrect, int armyId)
        {
            _owner.GetTerritoryWithARectBorder(_tmpTerritoryWithARectBorder);

            // Each rect is one fifth of the territory in each dimension, truncated to int. For
            // example, territory X=0, Y=0, W=1000, H=500 gives a 200 by 100 rect.
            mrect.Width = (int)(_tmpTerritoryWithARectBorder.Width / 5);
            mrect.Height = (int)(_tmpTerritoryWithARectBorder.Height / 5);

            // Offsets of 0, 2 or 4 rect sizes place armies on corners and edge midpoints: 1 at the
            // minimum corner, 2 at the opposite corner, 3 and 4 at the other corners, 5 and 6 at
            // the midpoints of the max-X and min-X edges, and 7 and 8 at the midpoints of the
            // max-Y and min-Y edges. In the example, army 2 lands at (800, 400) and army 5 at
            // (800, 200).
            switch (armyId)
            {
                case 1:
                    mrect.X = _tmpTerritoryWithARectBorder.X;
                    mrect.Y = _tmpTerritoryWithARectBorder.Y;
                    break;
                case 2:
                    mrect.X = _tmpTerritoryWithARectBorder.X + 4 * mrect.Width;
                    mrect.Y = _tmpTerritoryWithARectBorder.Y + 4 * mrect.Height;
                    break;
                case 3:
                    mrect.X = _tmpTerritoryWithARectBorder.X + 4 * mrect.Width;
                    mrect.Y = _tmpTerritoryWithARectBorder.Y;
                    break;
                case 4:
                    mrect.X = _tmpTerritoryWithARectBorder.X;
                    mrect.Y = _tmpTerritoryWithARectBorder.Y + 4 * mrect.Height;
                    break;
                case 5:
                    mrect.X = _tmpTerritoryWithARectBorder.X + 4 * mrect.Width;
                    mrect.Y = _tmpTerritoryWithARectBorder.Y + 2 * mrect.Height;
                    break;
                case 6:
                    mrect.X = _tmpTerritoryWithARectBorder.X;
                    mrect.Y = _tmpTerritoryWithARectBorder.Y + 2 * mrect.Height;
                    break;
                case 7:
                    mrect.X = _tmpTerritoryWithARectBorder.X + 2 * mrect.Width;
                    mrect.Y = _tmpTerritoryWithARectBorder.Y + 4 * mrect.Height;
                    break;
                case 8:
                    mrect.X = _tmpTerritoryWithARectBorder.X + 2 * mrect.Width;
                    mrect.Y = _tmpTerritoryWithARectBorder.Y;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("armyId is expected to be >=1 and <=8, but got " + armyId);
            }
        }
    }
}
