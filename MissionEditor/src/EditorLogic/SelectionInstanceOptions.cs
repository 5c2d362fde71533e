using Editor.Utils;
using MissionEditor.Objects;

namespace MissionEditor.EditorLogic
{
	/// <summary>
	/// How the selection and the map view behave for one user of the map (the editor or a
	/// wizard step); the hooks, when set, replace the default handling.
	/// </summary>
	public class SelectionInstanceOptions
	{
		/// <summary>
		/// Size of an object's hit square on the map, in window pixels.
		/// </summary>
		public delegate float GetEditorDraggableSizeHandler(IViewDraggable draggable, float zoom, bool toRender);
		public delegate void ChangeMissionRectHandler(MissionRect rect, Rect newRect);
		public delegate void ChangeDraggablePosHandler(IViewDraggable draggable, float x, float y);

		public bool _enableContextMenu = true;
		/// <summary>
		/// A click on an empty place clears the selection.
		/// </summary>
		public bool _enableClearSelection = true;
		/// <summary>
		/// A right click turns the selected objects toward the clicked point.
		/// </summary>
		public bool _rightClickRotate = false;

		public GetEditorDraggableSizeHandler GetEditorDraggableSize;
		public ChangeMissionRectHandler OnChangeMissionRect;
		public ChangeDraggablePosHandler onChangeDraggablePos;
	}
}
