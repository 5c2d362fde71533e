using MissionEditor.Objects;

namespace MissionEditor.EditorLogic
{
	/// <summary>
	/// A draggable and selectable object with a direction (a unit or a placeholder), which an
	/// UnitAzimuthDragger can turn.
	/// </summary>
	public interface IRotatebleAndSelectable : IViewDraggable, ISelectable
	{
		/// <summary>
		/// Direction in degrees.
		/// </summary>
		float Azimuth { get; set; }

		MissionPointBase Point { get; }
	}
}
