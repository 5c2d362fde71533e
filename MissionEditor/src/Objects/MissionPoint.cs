/*
 * A named map point of a mission that the editor can draw, drag, select, list in a checkable tree
 * and link into mission arrays. Position comes from MissionPointBase through X and Y. Renaming and
 * removal go through the mission's Points collection, while adding to an array goes through the
 * editor's command environment. Visibility is a public field that the tree check box reads and
 * writes; selection is a private flag set through Select.
 */
using System;
using System.ComponentModel;
using Editor.Xml;
using System.Windows.Forms;
using Editor.Commands;
using Editor.ComponentModel;

using MissionEditor.EditorLogic.Commands;
using System.Drawing;
using System.Xml;

namespace MissionEditor.Objects
{
	public class MissionPoint : MissionPointBase, Editor.IXmlObject, Editor.IContextMenu, Editor.ITreeNodeTitle,
		Editor.ITreeNodeCheck, IMissionArrayElement, Editor.IGetTreeNode, MissionEditor.EditorLogic.IViewDraggable,
		MissionEditor.EditorLogic.ISelectable
	{
		private string _name;

		public bool Visible = true;

		// flags
		private bool _selected;

		private MissionPoints _owner;

		internal MissionPoint(Mission mission, MissionPoints owner)
			: base(mission)
		{
			_owner = owner;
		}

		[Category ("Point")]
		public string Name
		{
			get { return _name;  }
			set
			{
				// Spaces are stripped first. A name that is empty after stripping, or equal to the
				// current one ignoring case, leaves the point unchanged and the mission
				// unmodified.
				if (value != null)
				{
					string newName = value.Replace(" ", "");

					if ((newName.Length > 0) && (!newName.Equals(_name, StringComparison.InvariantCultureIgnoreCase)))
					{
						// The stored name is whatever the mission's Points collection returns for
						// the stripped name, not the stripped name itself.
						_name = _mission.Points.GetOriginalName(newName);
						_mission.SetModified();
					}
				}
			}
		}

		[Category("Formation")]
		public MissionEditor.EditorLogic.Formation Formation
		{
			get
			{
				// Reports the formation of the current editor selection only while it contains
				// this point; otherwise null.
				if (EditorLogic.Selection.Instance.Formation.Contains(this))
					return EditorLogic.Selection.Instance.Formation;

				return null;
			}
		}

		[Browsable(false)]
		public MissionPoints Owner
		{
			get { return _owner; }
		}

		public void LoadFromXml(XmlElement nodeRect)
		{
			// Writes fields directly, so loading does not rename through Points or mark the
			// mission modified.
			_name = Xml.GetAttribute(nodeRect, "name", null);
			_x = (float)Xml.GetAttrValue(nodeRect, "x", 0f);
			_y = (float)Xml.GetAttrValue(nodeRect, "y", 0f);
		}

		public void SaveToXml(XmlElement parentNode)
		{
			XmlElement element = Xml.CreateNode(parentNode, "point");
			Xml.AppendAttribute(element, "name", this.Name);
			Xml.AppendAttribute(element, "x", this.X.ToString());
			Xml.AppendAttribute(element, "y", this.Y.ToString());
		}

		#region ISelectable members
		public void Select(bool select)
		{
			this._selected = select;
		}

		public bool IsSelected()
		{
			return this._selected;
		}
		#endregion

		#region IViewDraggable members
		public RectangleF GetWorldRect()
		{
			float size = 4;
			
			// An 8 by 8 box centred on the point: at (10, 20) it is X 6, Y 16, width 8, height 8.
			return new RectangleF(X - size, Y - size, 2 * size, 2 * size);
		}

		public PointF GetWorldPoint()
		{
			return new PointF(X, Y);
		}

		public void SetWorldPoint(PointF pos)
		{
			// Goes through the X and Y properties rather than the fields.
			X = pos.X;
			Y = pos.Y;
		}
		#endregion 

		#region IContextMenu members
		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();
			MenuItem item = new MenuItem("Remove Point");
			item.Click += OnRemovePoint;
			item.Shortcut = Shortcut.Del;
			menu.MenuItems.Add(item);

			// Code to add point to array
			if (!_mission.MissionArrayCollection.IsEmpty())
			{
				item = new MenuItem("Add to array");
				foreach (MissionArray a in _mission.MissionArrayCollection)
				{
					// The menu item carries the array as its tag so OnAddToArray can find it.
					MenuItem arrayItem = new MenuItemWithTag(a.Name, a);
					arrayItem.Click += OnAddToArray;
					item.MenuItems.Add(arrayItem);
				}
			}
			menu.MenuItems.Add(item);

			return menu;
		}

		private void OnAddToArray ( object sender, EventArgs e )
		{
			MenuItemWithTag mi = sender as MenuItemWithTag;
			if ( mi != null )
			{
				MissionArray array = mi.Tag as MissionArray;
				if ( array != null )
				{
					MissionObjectLink link = new MissionObjectLink ( array, this );
					// Runs as a command on the editor's command environment rather than changing
					// the array here.
					Editor.Root.Instance.CmdEnv.Do ( new Command_MissionAddLink ( this.Mission, array, link ), true );
				}
			}
		}

		private void OnRemovePoint(object sender, EventArgs e)
		{
			// Calls removal directly on the mission's Points collection, not as a command.
			_mission.Points.RemovePoint(this);
		}
		#endregion

		#region ITreeNodeTitle Members

		public string GetTreeNodeTitle()
		{
			return Name;
		}

		#endregion

		#region ITreeNodeCheck Members

		public void SetTreeNodeCheck(bool bCheck)
		{
			Visible = bCheck;
		}

		public bool GetTreeNodeCheck()
		{
			return Visible;
		}

		#endregion

		#region IGetTreeNode Members

		public TreeNode GetTreeNode()
		{
			TreeNode node = new TreeNode(GetTreeNodeTitle());
			node.Tag = this;
			node.Checked = this.Visible;
			return node;
		}

		#endregion




		#region ILinkable members
		public string GetLinkStringType()
		{
			return "point";
		}
		#endregion

		#region IMissionArrayElement Members
		[Browsable(false)]
		public string ElementName
		{
			get { return Name; }
		}
		#endregion

	} // end class MissionPoint
} // end namespace MissionEditor.Objects
