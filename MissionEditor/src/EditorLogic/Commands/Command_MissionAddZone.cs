using MissionEditor.Objects;


namespace MissionEditor.EditorLogic.Commands
{
	/// <summary>
	/// Command object that represents a new zone being placed.
	/// </summary>
	public class Command_MissionAddZone : Command_MissionElementAddBase
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Command_MissionAddZone( Mission mission, MissionQuadrilateral quad )
			: base( mission, quad )
		{

		}


		/// <summary>
		/// Add the element to the mission.
		/// </summary>
		protected override void AddElement( IMissionArrayElement element )
		{
			// The cast throws if given anything other than a MissionQuadrilateral, the only
			// element type the constructor accepts.
			_mission.Zones.Add( (MissionQuadrilateral)element );
		}


		/// <summary>
		/// Reverses AddElement by taking the same zone back out of Zones.
		/// </summary>
		protected override void RemoveElement( IMissionArrayElement element )
		{
			_mission.Zones.Remove( (MissionQuadrilateral)element );
		}
	}

}
