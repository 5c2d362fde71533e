/*
 * Supplies the base add command's add and remove steps for mission points, which live in the
 * mission's Points list.
 */
namespace MissionEditor.EditorLogic.Commands
{
	using MissionEditor.Objects;

	public class Command_MissionAddPoint : Command_MissionElementAddBase
	{
		public Command_MissionAddPoint(Mission mission, MissionPoint point)
			: base(mission, point)
		{
		}

		protected override void AddElement(IMissionArrayElement element)
		{
			// The element must be a MissionPoint, or the cast throws.
			_mission.Points.Add((MissionPoint)element);
		}

		protected override void RemoveElement(IMissionArrayElement element)
		{
			_mission.Points.Remove((MissionPoint)element);
		}
	}
}
