/*
 * Creates, configures, moves, validates and removes units in the mission held by the owning
 * MissionGenerator. AddUnit puts a new unit in its own new group, places it with GenerateUnitPos
 * and then fills it through SetUnitData, which may add a crew clamped to the army's rectangle.
 * Removal methods first gather their targets into one of two static lists and remove them
 * afterwards, clearing the list in a finally block. In single-player mode, removing or moving army
 * 1 also applies the same step to army 0. The two methods returning bool check the finished
 * mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Editor;
using Editor.Utils;
using Editor.JavaClasses;
using MissionEditor.Objects;

namespace MissionGen.Objects.Generators
{
    public class UnitGenerator
    {
        /// <summary>
        /// Every method that reads the mission, armies or settings reaches them through this owner.
        /// </summary>
        public UnitGenerator(MissionGenerator owner)
        {
            _owner = owner;
        }

        public MissionUnit AddUnit(MissionArmy army, ClassificationTypes type, ACUnitData data, LevelTypes level)
        {

            // The country is taken from the army, not from data, and is written to the new unit
            // even when data is null.
            Country tmpCountry = _owner.ArmyGenerator.GetArmyCountry(army);

            if (data != null && data.country != tmpCountry)
            {
                throw new ArgumentException("data.country != CountryParser.Parse(army.Country.Value); data.country = " + data.country + "; army.Country.Value = " + army.Country.Value);
            }

            // Each added unit gets a group of its own, which is the group RemoveUnit later removes
            // along with it.
            MissionUnit unit = army.AddNewUnitInNewGroup();
            unit.Country.Value = CountryParser.GetName(tmpCountry);

            // The position is generated before SetUnitData, so crew clamping and averaging see the
            // placed unit.
            GenerateUnitPos.Do(_owner, unit);

            SetUnitData(unit, type, data, level);

            return unit;
        }

        /// <summary>
        /// Human units throw instead of being removed, so callers skip them before calling.
        /// </summary>
        public static void RemoveUnit(MissionUnit unit)
        {
            if (unit.IsHuman())
            {
                throw new NotImplementedException("unit.IsHuman() branch is not implemented");
            }

            MissionGroup tmpGroup = unit.OwnerGroup;
            unit.Remove();
            // The group reference is kept before unit.Remove() so that the owning group can still
            // be removed afterwards.
            tmpGroup.Remove();
        }

        public void SetUnitData(MissionUnit unit, ClassificationTypes type, ACUnitData data, LevelTypes level)
        {
            // A detachment is moved to the mean of its crew positions; for example, crew at (0,0)
            // and (10,4) put it at (5,2). An empty crew group leaves the point unchanged and
            // avoids dividing by zero.
            if (unit.IsDetachment() && unit.CrewGroup != null)
            {
                int unitsCount = unit.CrewGroup.Units.Count;
                if (unitsCount > 0)
                {
                    float avgX = 0;
                    float avgY = 0;
                    foreach (MissionUnit crewUnit in unit.CrewGroup.Units)
                    {
                        avgX += crewUnit.Point.X;
                        avgY += crewUnit.Point.Y;
                    }
                    avgX /= unitsCount;
                    avgY /= unitsCount;
                    unit.Point.X = avgX;
                    unit.Point.Y = avgY;
                }
            }

            // With no data the unit keeps only a classification and has its Data and unit name
            // cleared, leaving a placeholder of the given type.
            if (data == null)
            {
                unit.Data = null;
                unit.Classification.Value = ClassificationTypesParser.GetName(type);

                unit.Unit.Value = null;
                return;
            }

            // The type argument must match the classification in data, or the call throws before
            // anything on the unit is written for this branch.
            if (type != data.unitClassification)
            {
                throw new ArgumentException("type != data.unitClassification; type = " + type + "; data.unitClassification = " + data.unitClassification);
            }

            unit.Classification.Value = ClassificationTypesParser.GetName(type);

            unit.Unit.Value = data.DirName;

            // This step runs after Unit.Value is set and passes unit.Data, not the data argument.
            unit.BpSet.init(unit.Data);
            
            ArrayList bpSets = unit.BpSet.BPSets;
            // The first BP set becomes the selected one; with none, the current name is left as it
            // is.
            if (bpSets.Count > 0)
            {
                unit.BpSet.BpSetName.Value = ((BPSet)bpSets[0]).name;
            }

            ACUnitPart[] crewSets = unit.Data.getPartList().getACCrewSets();
            if (crewSets != null && crewSets.Length > 0)
            {                
                // The crew is built from the first crew set at the requested level, then each crew
                // member is clamped into its army's rectangle and turned to face the same way as
                // its owner.
                unit.AddCrewFromCrewSet(unit.Data.getPartList().getACCrewSets()[0]._name, LevelTypesParser.GetName(level));
                MissionArmy army = unit.OwnerGroup.Army;
                MissionRect rect = _owner.ArmyGenerator.GetArmyRect(army);

                foreach (MissionUnit crewUnit in unit.CrewGroup)
                {
                    rect.Clamp(crewUnit.Point);

                    crewUnit.Azimuth = unit.Azimuth;
                }
            }
        }

        public void ClampUnitsPos()
        {
            // Detachments themselves are skipped, and humans are checked only when they belong to
            // a detachment's crew. Any other unit found outside its army's rectangle gets a
            // freshly generated position rather than being clamped.
            foreach (MissionUnit unit in _owner.Mission.AllUnits)
            {
                if (unit.IsDetachment())
                {
                    continue;
                }

                if (unit.IsHuman() && !unit.OwnerGroup.CrewOwner.IsDetachment())
                {
                    continue;
                }

                MissionRect rect = _owner.ArmyGenerator.GetArmyRect(unit);

                if (!rect.IsInside(unit.Point))
                {
                    GenerateUnitPos.Do(_owner, unit);
                }
            }
        }

        public int WalkableUnitsCount
        {
            get
            {
                // Army 0 is counted only in single-player mode. A vehicle with three crew adds 1 +
                // 3 = 4, a plane with two crew adds only 2, and a unit without data adds nothing,
                // crew included.
                int count = 0;
                bool singlePlayerMode = _owner.SinglePlayerMode;
                foreach (MissionArmy army in _owner.Mission.Armies)
                {
                    if (!singlePlayerMode && (0 == army.Index))
                    {
                        continue;
                    }

                    foreach (MissionGroup group in army.Groups)
                    {
                        foreach (MissionUnit unit in group)
                        {
                            ACUnitData unitData = unit.Data;
                            if (unitData == null)
                            {
                                continue;
                            }

                            ClassificationTypes classification = unitData.unitClassification;
                            if ((ClassificationTypes.planes != classification) &&
                                (ClassificationTypes.fortification != classification))
                            {
                                count++;
                            }

                            if (unit.CrewGroup != null)
                            {
                                count += unit.CrewGroup.Units.Count;
                            }
                        }
                    }
                }

                return count;
            }
        }

        public void RemoveNotDefinedUnits()
        {
            // The targets are collected first and removed afterwards, so the unit collection is
            // not changed while it is being walked.
            _tmpNotDefinedUnits.Clear();
            try
            {
                foreach (MissionUnit unit in _owner.Mission.AllUnits)
                {
                    // Humans are never removed here, which also keeps RemoveUnit from throwing.
                    if (unit.IsHuman())
                    {
                        continue;
                    }

                    if (!IsUnitDefined(unit))
                    {
                        _tmpNotDefinedUnits.Add(unit);
                    }
                }

                foreach (MissionUnit unit in _tmpNotDefinedUnits)
                {
                    RemoveUnit(unit);
                }
            }
            finally
            {
                // Clearing in finally leaves the shared list empty even if a removal throws.
                _tmpNotDefinedUnits.Clear();
            }
        }

        public void RemoveArmyUnits(MissionArmy army)
        {
            RemoveArmyUnitsInternal(army);

            // In single-player mode, clearing army 1 also clears army 0.
            if ((1 == army.Index) && _owner.SinglePlayerMode)
            {
                RemoveArmyUnitsInternal(_owner.Mission.Armies.GetArmy(0));
            }
        }

        private void RemoveArmyUnitsInternal(MissionArmy army)
        {
            // Clearing army 0 also resets the player reserve cost and the army composition cost to
            // zero.
            if (0 == army.Index)
            {
                _owner.MissionInfo._playerReservesCost = 0;
                _owner.Mission.ArmyComposition.Cost = 0;
            }

            _tmpRemovedArmyUnits.Clear();
            try
            {
                foreach (MissionUnit unit in army.AllUnitsEnumerator)
                {
                    if (unit.IsHuman())
                    {
                        continue;
                    }

                    _tmpRemovedArmyUnits.Add(unit);
                }

                foreach (MissionUnit unit in _tmpRemovedArmyUnits)
                {
                    RemoveUnit(unit);
                }
            }
            finally
            {
                _tmpRemovedArmyUnits.Clear();
            }
        }

        public void MoveArmyUnits(MissionArmy army, float dx, float dy)
        {
            // In single-player mode army 0 is shifted together with army 1, so both keep their
            // relative placement.
            MoveArmyUnitsInternal(army, dx, dy);

            if ((1 == army.Index) && _owner.SinglePlayerMode)
            {
                MoveArmyUnitsInternal(_owner.Mission.Armies.GetArmy(0), dx, dy);
            }
        }

        private static void MoveArmyUnitsInternal(MissionArmy army, float dx, float dy)
        {
            foreach (MissionGroup group in army.Groups)
            {
                foreach (MissionUnit unit in group)
                {
                    // Each unit and every member of its crew move by the same offset; with dx = 5
                    // and dy = 0, a unit at (10,0) ends up at (15,0). Nothing is clamped to the
                    // army rectangle here.
                    unit.Point.X += dx;
                    unit.Point.Y += dy;

                    if (unit.CrewGroup == null)
                    {
                        continue;
                    }

                    foreach (MissionUnit crewUnit in unit.CrewGroup)
                    {
                        crewUnit.Point.X += dx;
                        crewUnit.Point.Y += dy;
                    }
                }
            }
        }

        /// <summary>
        ///   This is mission validation method
        /// </summary>
        public bool DoAllArmiesHaveUnits()
        {
            // Army 0 is skipped in every mode. The method returns false at the first other army in
            // which no group holds a unit, and returns true when there are no such armies.
            foreach (MissionArmy army in _owner.Mission.Armies)
            {
                if (0 == army.Index)
                {
                    continue;
                }

                bool empty = true;

                foreach (MissionGroup group in army.Groups)
                {
                    if (group.Units.Count > 0)
                    {
                        empty = false;
                        break;
                    }
                }

                if (empty)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///   This is mission validation method
        /// </summary>
        public bool AreAllUnitsDefined()
        {
            // Unlike RemoveNotDefinedUnits, this check includes human units, and army 0 is checked
            // only in single-player mode.
            bool singlePlayerMode = _owner.SinglePlayerMode;
            foreach (MissionArmy army in _owner.Mission.Armies)
            {
                if (!singlePlayerMode && (0 == army.Index))
                {
                    continue;
                }

                foreach (MissionGroup group in army.Groups)
                {
                    foreach (MissionUnit unit in group)
                    {
                        if (!IsUnitDefined(unit))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public void Turn180Fortifications()
        {
            foreach (MissionUnit unit in _owner.Mission.AllUnits)
            {
                // A unit whose Data is null is skipped. The azimuth is not wrapped, so 270
                // becomes 450.
                if (unit.Data != null && ClassificationTypes.fortification == unit.Data.unitClassification)
                {
                    unit.Azimuth += 180f;
                }
            }
        }

        /// <summary>
        /// A unit counts as defined when IsDefined holds and its crew level is a non-empty string
        /// that parses to a level other than UNKNOWN.
        /// </summary>
        private static bool IsUnitDefined(MissionUnit unit)
        {
            if (!unit.IsDefined())
            {
                return false;
            }

            if (null == unit.CrewSetLevel.Value)
            {
                return false;
            }

            if (unit.CrewSetLevel.Value.Length <= 0)
            {
                return false;
            }

            if (LevelTypes.UNKNOWN == LevelTypesParser.Parse(unit.CrewSetLevel.Value))
            {
                return false;
            }

            return true;
        }

        // Note that there's not enough just declare something as static
        // It will be "static" within the class, but for not class instances
        // If lists that utilize static members will be used from different threads
        // Then you should use ThreadStatic attribute for each "static" data member declared in the class
        private static IList<MissionUnit> _tmpNotDefinedUnits = new System.Collections.Generic.List<MissionUnit>();
        /// <summary>
        /// Used only by RemoveArmyUnitsInternal, and kept separate from the list that
        /// RemoveNotDefinedUnits uses.
        /// </summary>
        private static IList<MissionUnit> _tmpRemovedArmyUnits = new System.Collections.Generic.List<MissionUnit>();

        /// <summary>
        /// Fixed at construction time; it supplies the mission, the army generator, the mission
        /// info and the single-player flag.
        /// </summary>
        private readonly MissionGenerator _owner;
    }
}
