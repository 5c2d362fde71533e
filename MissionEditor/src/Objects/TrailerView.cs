/*
 * Tree-node wrapper for a trailer unit. It gives a title naming the trailer's group and unit, and
 * a context menu that selects the trailer and focuses the view on it.
 */
using System;

namespace MissionEditor.Objects
{
	public class TrailerView : Editor.ITreeNodeTitle, Editor.IContextMenu
	{
		private MissionUnit m_unitTrailer;

		public TrailerView( MissionUnit unitTrailer )
		{
			m_unitTrailer = unitTrailer;
		}

		#region ITreeNodeTitle Members

		/// <summary>
		/// Title reads "trailer: [group][unit]"; the trailer must have an owner group, since its
		/// name is read here.
		/// </summary>
		public string GetTreeNodeTitle()
		{
			string str = string.Format( "trailer: [{0}][{1}]",
				m_unitTrailer.OwnerGroup.Name,
				m_unitTrailer.Name );
			return str;
		}

		#endregion

		#region IContextMenu Members

		public System.Windows.Forms.ContextMenu GetContextMenu()
		{
			System.Windows.Forms.ContextMenu cm = new System.Windows.Forms.ContextMenu();
			System.Windows.Forms.MenuItem menuItemProperty = new System.Windows.Forms.MenuItem( "Go to trailer" );
			menuItemProperty.Click += new EventHandler( this.OnGoToTrailer );
			cm.MenuItems.Add( menuItemProperty );
			return cm;
		}

		/// <summary>
		/// Sets the selection to the trailer alone, then notifies with FocusOnObject so the views
		/// move to it.
		/// </summary>
		void OnGoToTrailer( object sender, EventArgs e )
		{
			MissionEditor.EditorLogic.Selection.Instance.Set( m_unitTrailer );
            MissionEditor.EditorLogic.Selection.Instance.NotifySelectionChanged(Editor.eUpdateViewAction.FocusOnObject);
        }

		#endregion
	}
}
