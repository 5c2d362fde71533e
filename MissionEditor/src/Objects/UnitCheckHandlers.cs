/*
 * Decides which properties of a mission unit the property grid shows. UnitCheckHandlers wraps four
 * unit predicates in shared UnitCheck delegates. MissionUnitConverter starts from the base
 * expandable converter's list. For a MissionUnit it either rebuilds that list from fixed names
 * (containers and undefined units) or removes entries by unit kind (defined units). It then drops
 * the Blocked pair for units in an ordinary group and sorts the result with SortByAttributes.
 * Values that are not MissionUnit are only sorted.
 */
using System;
using System.ComponentModel;

namespace MissionEditor.Objects
{
    public class UnitCheckHandlers
    {
        /// <summary>
        /// Static delegates built once, so callers share the same instances.
        /// </summary>
        public static readonly UnitCheck IsHuman = new UnitCheck(UnitIsHuman);
        public static readonly UnitCheck IsVehicle = new UnitCheck(UnitIsVehicle);
        public static readonly UnitCheck IsDetachment = new UnitCheck(UnitIsDetachment);
        public static readonly UnitCheck IsAttached = new UnitCheck(UnitIsAttached);

        public static bool UnitIsHuman(MissionUnit unit)
        {
            return unit.IsHuman();
        }

        public static bool UnitIsVehicle(MissionUnit unit)
        {
            return unit.IsVehicle();
        }

        public static bool UnitIsDetachment(MissionUnit unit)
        {
            return unit.IsDetachment();
        }

        public static bool UnitIsAttached(MissionUnit unit)
        {
            // Attached here means the unit has a non-null Tractor.
            return (unit.Tractor != null);
        }


    }

    /// <summary>
    /// converter to do unit properties viewable when any,
    /// depends on unit type and context
    /// </summary>
    public class MissionUnitConverter : Editor.ComponentModel.ExpandableObjectConverterOrdered
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = base.GetProperties(context, value, attributes);

            if (value is MissionUnit)
            {
                MissionUnit unit = value as MissionUnit;
                Editor.ComponentModel.PropertyHelper pl = new Editor.ComponentModel.PropertyHelper(pdc);

                // container step 1
                if (unit.IsContainer())
                {
                    pl.RemoveAll();
                    pl.AddProperty("UnitID");
                    pl.AddProperty("Name");
                    pl.AddProperty("Country");
                    pl.AddProperty("Classification");
                    pl.AddProperty("Unit");
                    pl.AddProperty("Point");
                    pl.AddProperty("Azimuth");
                    pl.AddProperty("BackpackSet");
                    pl.AddProperty("Formation");
                }
                // ordinary unit step 1
                else if (unit.IsDefined())
                {
                    // The vehicle, human and detachment checks are separate ifs, so a unit
                    // matching more than one gets every matching set of removals.
                    if (unit.IsVehicle())
                    {
                        pl.RemoveProperty("Job");
                        pl.RemoveProperty("HumanSkin");
                        pl.RemoveProperty("Person");
                        pl.RemoveProperty("Skills");
                        if (unit.CrewSetName.IsEmpty)
                            pl.RemoveProperty("CrewSetLevel");
                        // Passengers go when the unit cannot carry any or sits in a reserve group;
                        // a deployment group removes them below as well.
                        if (!unit.CanHavePassengers() || (unit.OwnerGroup != null && unit.OwnerGroup.isReserveGroup()))
                            pl.RemoveProperty("Passengers");
                        if (!unit.IsTractor())
                            pl.RemoveProperty("UnitToAttach");

                        // Example: a non-tractor vehicle with an empty crew set in a deployment
                        // group loses Job, HumanSkin, Person, Skills, CrewSetLevel, Passengers and
                        // UnitToAttach, but keeps Blocked and BlockedCrew.
                        if (unit.OwnerGroup != null && unit.OwnerGroup.isDeploymentGroup())
                        {
                            pl.RemoveProperty("Passengers");
                            pl.RemoveProperty("UnitToAttach");
                        }
                    }

                    if (unit.IsHuman())
                    {
                        pl.RemoveProperty("Crew");
                        pl.RemoveProperty("VehicleSkin");
                        pl.RemoveProperty("DivisionNumber");
                        pl.RemoveProperty("Passengers");
                        pl.RemoveProperty("UnitToAttach");
                        pl.RemoveProperty("Blocked");
                        pl.RemoveProperty("BlockedCrew");
                        pl.RemoveProperty("Cost");
                        pl.RemoveProperty("CrewSetName");
                        pl.RemoveProperty("CrewSetLevel");
                    }

                    if (unit.IsDetachment())
                    {
                        pl.RemoveProperty("Passengers");
                        pl.RemoveProperty("UnitToAttach");
                        pl.RemoveProperty("DivisionNumber");
                        pl.RemoveProperty("VehicleSkin");
                        pl.RemoveProperty("Skills");
                        pl.RemoveProperty("HumanSkin");
                        pl.RemoveProperty("Job");
                        pl.RemoveProperty("Person");
                    }
                }
                // undefined unit
                else
                {
                    // A unit that is neither container nor defined shows only these four fields.
                    pl.RemoveAll();
                    pl.AddProperty("UnitID");
                    pl.AddProperty("Country");
                    pl.AddProperty("Classification");
                    pl.AddProperty("Unit");
                }

                // Blocked and BlockedCrew stay only for units with no group or in a deployment or
                // reserve group. This runs after every branch, including the rebuilt lists.
                if (unit.OwnerGroup != null &&
                    !unit.OwnerGroup.isDeploymentGroup() &&
                    !unit.OwnerGroup.isReserveGroup())
                {
                    pl.RemoveProperty("Blocked");
                    pl.RemoveProperty("BlockedCrew");
                }

                // end step, done
                pdc = pl.GetPropertyDescriptorCollection();
            }

            return SortByAttributes(pdc);
        }
    }
}
