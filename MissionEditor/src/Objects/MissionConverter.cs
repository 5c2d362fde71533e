/*
 * Property-grid converter for missions that hides the properties that do not apply to the
 * mission's kind. A multiplayer mission loses its player-army, diplomacy, camera,
 * manual-composition and reserve-detachment entries, while a single-player mission loses its
 * player-count and time-limit entries. The properties of any value, mission or not, are then
 * ordered through SortByAttributes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Editor.ComponentModel;


namespace MissionEditor.Objects
{
	class MissionConverter : Editor.ComponentModel.ExpandableObjectConverterOrdered
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
																	object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);

			if (value is Objects.Mission)
			{
				Mission mission = (value as Objects.Mission);

				PropertyHelper helper = new PropertyHelper(properties);

				if (mission.MPType != Mission.eMPType.none)
				{
					helper.RemoveProperty("PlayerArmyIndex");
					helper.RemoveProperty("Diplomacy");
					helper.RemoveProperty("CameraCurrentPosition");
					helper.RemoveProperty("CameraCurrentTarget");
					helper.RemoveProperty("ManualComposition");
					helper.RemoveProperty("OutdateReserveDetachment");
				}
				else
				{
					helper.RemoveProperty("MaxPlayers");
					helper.RemoveProperty("AllowTimeLimitChange");
					helper.RemoveProperty("TimeLimit");
				}


				properties = helper.GetPropertyDescriptorCollection();
			}

			return SortByAttributes(properties);
		}

	}
}
