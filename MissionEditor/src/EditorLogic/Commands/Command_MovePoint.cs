/*
 * Undoable command that shifts one point by a stored offset and refreshes the property grid if
 * that point is selected.
 */
using Editor.Utils;

namespace MissionEditor.EditorLogic.Commands
{
	public class Command_MovePoint : Editor.Commands.ICommand
	{
		private PointF point;
		private float moveX;
		private float moveY;

		public Command_MovePoint( PointF point, float moveX, float moveY )
		{
			this.point = point;
			this.moveX = moveX;
			this.moveY = moveY;
		}

		#region ICommand Members

		/// <summary>
		/// Applies (+moveX, +moveY); Undo applies the negated offset, so alternating Do and Undo
		/// moves the point back and forth. notifyUI is not read, and the result is always true.
		/// </summary>
		public object Do( bool notifyUI )
		{
			point.Offset( moveX, moveY );
			Editor.Windows.Forms.PropertyGridEx.RefreshIfSelected( point );
			return true;
		}

		public void Undo( bool notifyUI )
		{
			point.Offset( -moveX, -moveY );
			Editor.Windows.Forms.PropertyGridEx.RefreshIfSelected( point );
		}

		#endregion
	}
}
