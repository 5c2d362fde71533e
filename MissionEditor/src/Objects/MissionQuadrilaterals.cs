/*
 * Zone collection of a mission. It keeps a list of quadrilaterals with no duplicate entries and
 * finds them by case-insensitive name or by index. It also supplies the "Zones" tree node and a
 * context menu. The menu's Add Zone item builds a zone around the current mouse position in world
 * coordinates. It adds the zone through the command environment, so the addition can be undone,
 * and marks the mission as modified.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Editor.Utils;
using MissionEditor.EditorLogic;

namespace MissionEditor.Objects
{
	public class MissionQuadrilaterals : IEnumerable<MissionQuadrilateral>, Editor.IContextMenu, Editor.IGetTreeNode
    {
		private readonly Mission _mission;

		public MissionQuadrilaterals( Mission mission )
		{
			_mission = mission;
        }


		private readonly List<MissionQuadrilateral> _quads = new List<MissionQuadrilateral>();

		public int Count
		{
			get { return _quads.Count; }
		}

		/// <summary>
		/// Adding a zone that is already in the list is silently ignored; List.Contains uses
		/// Equals.
		/// </summary>
		public void Add( MissionQuadrilateral quad )
        {
			if(! _quads.Contains( quad ) )
            {
                _quads.Add(quad);
            }
		}

		public void Remove( MissionQuadrilateral quad )
		{
			_quads.Remove( quad );
		}

		/// <summary>
		/// Returns the first zone whose name matches, ignoring case, or null if none matches.
		/// </summary>
		public MissionQuadrilateral GetQuadrilateral( string name )
		{
			foreach( MissionQuadrilateral quad in _quads )
			{
				if( String.Compare( quad.Name, name, true ) == 0 )
					return quad;
			}
			return null;
		}

		/// <summary>
		/// An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
		/// </summary>
		public MissionQuadrilateral GetQuadrilateral( int index )
		{
			return _quads[ index ];
		}

		#region IProperty Members

		[Browsable( false )]
		public Mission Mission
        {
			get { return _mission; }
        }

		public void SetModified()
		{
			_mission.SetModified();
		}

		#endregion

		#region IContextMenu Members

		public ContextMenu GetContextMenu()
		{
			ContextMenu cm = new ContextMenu();
	        MenuItem menuItemAddZone = new MenuItem("Add Zone");
            menuItemAddZone.Click += new EventHandler(this.OnAddZone);
            menuItemAddZone.Shortcut = Shortcut.Ins;
			cm.MenuItems.Add( menuItemAddZone );
	        return cm;
		}

		private void OnAddZone(object sender, EventArgs e)
        {
			System.Drawing.PointF pt = Selection.Instance.CurWorldMousePos;
			MissionQuadrilateral quad = new MissionQuadrilateral(this);
			// Corners relative to the mouse are (-150,+100), (-100,-100), (+150,-100),
			// (+100,+100). This gives a 250-wide, 200-tall parallelogram whose top and bottom
			// edges are offset by 50.
			quad.Set(pt.X - 150.0f, pt.Y + 100.0f, 
					pt.X - 100.0f, pt.Y - 100.0f, 
					pt.X + 150.0f, pt.Y - 100.0f, 
					pt.X + 100.0f, pt.Y + 100.0f);
			quad.Name = "Zone_1";

            Editor.Root.Instance.CmdEnv.Do(new MissionEditor.EditorLogic.Commands.Command_MissionAddZone(
                this._mission, quad), true);

			_mission.SetModified();
        }

		#endregion

		/// <summary>
		/// Delegates to the generic name helper, giving it this collection's lookup by name and the
		/// numbered-name generator.
		/// </summary>
		internal string GetOriginalName( string name )
		{
			return Editor.Utils.UtilsGeneric<MissionQuadrilateral>.GetOriginalName( name,
				new Editor.Utils.UtilsGeneric<MissionQuadrilateral>.GetObjectByName( this.GetQuadrilateral ),
				new Editor.Utils.MakeNewName( Editor.UtilsUnsorted.MakeNewNumberedName_ ) );
		}

		#region IGetTreeNode Members

		public TreeNode GetTreeNode()
		{
			TreeNode node = new TreeNode( "Zones" );
			// Tag holds the collection itself, so the tree can reach this object's context menu
			// and children.
			node.Tag = this;
			foreach( MissionQuadrilateral quad in _quads )
			{
				node.Nodes.Add( quad.GetTreeNode() );
			}

			return node;
		}

		#endregion

		#region IEnumerable<MissionQuadrilateral> Members

		public IEnumerator<MissionQuadrilateral> GetEnumerator()
		{
			return _quads.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _quads.GetEnumerator();
		}

		#endregion

        /// <summary>
        /// Sorts in place by Name with string.CompareTo, which compares by the current culture.
        /// </summary>
        internal void Sort()
        {
            _quads.Sort(delegate(MissionQuadrilateral quad1, MissionQuadrilateral quad2)
                        {
                            return quad1.Name.CompareTo(quad2.Name);
                        });
        }
    }
}
