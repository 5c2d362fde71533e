namespace MissionEditor.EditorLogic.Commands
{
	using MissionEditor.Objects;

	/// <summary>
	/// Binds the base add-element command to the mission's Rects collection by supplying only the
	/// add and remove steps.
	/// </summary>
	public class Command_MissionAddRect : Command_MissionElementAddBase
	{
		public Command_MissionAddRect(Mission mission, MissionRect rect )
			: base(mission, rect)
		{
		}


		protected override void AddElement(IMissionArrayElement element)
		{
			// The cast throws InvalidCastException for any element that is not a MissionRect.
			_mission.Rects.Add((MissionRect)element);
		}

		protected override void RemoveElement(IMissionArrayElement element)
		{
			_mission.Rects.Remove((MissionRect)element);
		}
	}
}
