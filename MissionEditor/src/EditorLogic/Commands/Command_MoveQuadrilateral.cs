/*
 * Moves a quadrilateral by a fixed offset as an undoable command and refreshes the property grid
 * if the quadrilateral is shown there.
 */
using Editor;
using Editor.Windows.Forms;
using Editor.Utils;

namespace MissionEditor.EditorLogic.Commands
{
	public class Command_MoveQuadrilateral : Editor.Commands.ICommand
	{																					
		private Quadrilateral quad;
		private float moveX;
		private float moveY;

		public Command_MoveQuadrilateral(Quadrilateral quad, float moveX, float moveY)
		{
			this.quad = quad;
			this.moveX = moveX;
			this.moveY = moveY;
		}

		#region ICommand Members

		public object Do(bool notifyUI)
		{
			quad.MoveDraggablePointOrWholeQuad(moveX, moveY);
			PropertyGridEx.RefreshIfSelected(quad);
			return true;
		}

		public void Undo(bool notifyUI)
		{
			// Undo passes the negated offset, so (5, -2) becomes (-5, 2).
			quad.MoveDraggablePointOrWholeQuad(-moveX, -moveY);
			PropertyGridEx.RefreshIfSelected(quad);
		}

		#endregion
	}
}
