using System.Drawing;

namespace MissionEditor.EditorLogic
{
	/// <summary>
	/// An object that the map view can pick and drag: it has a position and a hit rectangle in
	/// world coordinates.
	/// </summary>
	public interface IViewDraggable
	{
		PointF GetWorldPoint();
		void SetWorldPoint(PointF pos);
		RectangleF GetWorldRect();
	}
}
