/*
 * Holds a four-vertex zone of a mission. It keeps a reference to its owning collection, which
 * supplies the mission, the modified flag and the name check. The zone is edited through
 * property-grid setters, and each vertex setter goes through onChangeCoordinate, which undoes any
 * edit that makes the shape non-convex. It reads and writes a "zone" XML element. It also supplies
 * its own context menu, tree node and array-link type, so the editor's tree, menus and mission
 * arrays can work with it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml;

using Editor;
using Editor.Utils;
using Editor.Xml;

using Microsoft.DirectX;

using MissionEditor.Render;
using System.Windows.Forms;
using PointF = System.Drawing.PointF;
using Editor.ComponentModel.Property;

namespace MissionEditor.Objects
{
	///<summary>
	/// Represent a rectangular zone on the map.
	///</summary>
	[TypeConverter(typeof(Converter))]
	public class MissionQuadrilateral : Quadrilateral, IXmlObject, IContextMenu, ITreeNodeTitle, ITreeNodeCheck, IMissionArrayElement, IGetTreeNode
	{
		/// <summary>
		/// Owning collection; name changes, colour changes and geometry changes all report to it
		/// through SetModified.
		/// </summary>
		private readonly MissionQuadrilaterals _quadCollection;
		private string _name;
		private Color _color;
		public bool Visible = true;

		#region Constructors

        /// <summary>
        /// Initialize a new instance of <see cref="MissionQuadrilateral"/> class with specific color scheme.
        /// </summary>
		public MissionQuadrilateral(MissionQuadrilaterals quadCollection)
		{
			_quadCollection = quadCollection;
			// Without a collection the colour stays at the default Color value, because there is
			// no colour scheme to read from.
			if (_quadCollection != null)
			{
                _color = quadCollection.Mission._textures.ColorScheme.ColorRect;
			}
		}

        /// <summary>
        ///  Initialize a new instance of <see cref="MissionQuadrilateral"/> class with specific <paramref name="name"/> and color scheme.
        /// </summary>
		public MissionQuadrilateral(MissionQuadrilaterals quadCollection, string name) : this(quadCollection)
		{
			_name = name;
		}

		#endregion

		#region Properties

        /// <summary>
        /// Name of this zone.
        /// </summary>
		[Category("Zone")]
		public string Name
		{
			get
			{
                return _name;
			}
			set
			{
				if (value != null)
				{
					// Spaces are stripped, so "North Gate" becomes "NorthGate". A value that is
					// empty after stripping, or that matches the current name ignoring case, is
					// ignored. Otherwise the collection's GetOriginalName result is stored.
					string s = value.Replace(" ", "");
					if (s.Length > 0 && !s.Equals(_name, StringComparison.InvariantCultureIgnoreCase))
					{
						_name = _quadCollection.GetOriginalName(s);
						_quadCollection.SetModified();
					}
				}
			}
		}

		[Category("EditorOnly")]
		[Description("Zone color (used only in the editor)")]
		public System.Drawing.Color Color
		{
			get { return _color; }
			set
			{
				// Modification is flagged only when the colour actually changes.
				if (_color != value)
				{
					_color = value;
					_quadCollection.SetModified();
				}
			}
		}

        [Category("EditorOnly")]
        [Description("Rotate zone using specified angle")]
        public int Rotation
        {
            // The grid always reads 0, so each value entered rotates the zone by that many degrees
            // from its current position and then shows 0 again.
            get { return 0; }
            set
            {
                rotate((double)value);
                _quadCollection.SetModified();
            }
        }

		[Browsable(false)]
		public float[] X
		{
			get { return x; }
			set
			{
				// For arrays, != compares references, so assigning a different array flags
				// modification even when it holds the same numbers.
				if (x != value)
				{
					x = value;
					_quadCollection.SetModified();
				}
			}
		}
        
		[Browsable(false)]
		public float[] Y
		{
			get { return y; }
			set
			{
				if (y != value)
				{
					y = value;
					_quadCollection.SetModified();
				}
			}
		}

        /// <summary>
        /// Coordinate X of the first rectangle's vertex.
        /// </summary>
		[Category("Zone"), RefreshProperties(RefreshProperties.All)]
		public override float X0
		{
			get { return x[0]; }
			set
			{
				// The grid re-reads all properties after this (RefreshProperties.All), so an edit
				// rejected as non-convex shows the old value again.
				onChangeCoordinate(ref x[0], ref value);
			}
		}

        /// <summary>
        /// Coordinate Y of the first rectangle's vertex.
        /// </summary>
		[Category("Zone"), RefreshProperties(RefreshProperties.All)]
		public override float Y0
		{
			get	{ return y[0]; }
			set
			{
				onChangeCoordinate(ref y[0], ref value);
			}
		}

		///<summary>
		/// Coordinate X of the second rectangle's vertex.
		///</summary>
		[Category("Zone"), RefreshProperties(RefreshProperties.All)]
		public override float X1
		{
			get	{ return x[1]; }
			set
			{
				onChangeCoordinate(ref x[1], ref value);
			}
		}

        /// <summary>
        /// Coordinate Y of the second rectangle's vertex.
        /// </summary>
		[Category("Zone"), RefreshProperties(RefreshProperties.All)]
		public override float Y1
		{
			get	{ return y[1]; }		
			set
			{
				onChangeCoordinate(ref y[1], ref value);
			}
		}

        /// <summary>
        /// Coordinate X of the third rectangle's vertex.
        /// </summary>
		[Category("Zone"), RefreshProperties(RefreshProperties.All)]
		public override float X2
		{
			get	{ return x[2]; }		
			set
			{
				onChangeCoordinate(ref x[2], ref value);
			}
		}

        /// <summary>
        /// Coordinate Y of the third rectangle's vertex.
        /// </summary>
		[Category("Zone"), RefreshProperties(RefreshProperties.All)]
		public override float Y2
		{
			get	{ return y[2]; }		
			set
			{
				onChangeCoordinate(ref y[2], ref value);
			}
		}

        /// <summary>
        /// Coordinate X of the fourth rectangle's vertex.
        /// </summary>
		[Category("Zone"), RefreshProperties(RefreshProperties.All)]
		public override float X3
		{
			get	{ return x[3]; }
			set
			{
				onChangeCoordinate(ref x[3], ref value);
			}
		}

        /// <summary>
        /// Coordinate Y of the fourth rectangle's vertex.
        /// </summary>
        [Category("Zone"), RefreshProperties(RefreshProperties.All)]
		public override float Y3
		{
			get	{ return y[3]; }
			set
			{
				onChangeCoordinate(ref y[3], ref value);
			}
		}

        /// <summary>
        /// <see cref="Mission"/> this quad belongs to.
        /// </summary>
		[Browsable(false)]
		public Mission Mission
		{
			get { return _quadCollection.Mission; }
		}

        /// <summary>
        /// <see cref="MissionQuadrilaterals"/> this quad belongs to.
        /// </summary>
		[Browsable(false)]
		public MissionQuadrilaterals Owner
		{
			get { return _quadCollection; }
		}

		#endregion

        /// <summary>
        /// Performs rotation of this quad using given angle.
        /// </summary>
        /// <param name="angle">Angle to rotate.</param>
        public void rotate(double angle)
        {
            // The centre is computed once, before any vertex moves, so every vertex turns about
            // the same point.
            PointF center = getCenterPoint();
            // Degrees to radians, e.g. 90 becomes π/2 ≈ 1.5708. Vertices are written directly and
            // not through onChangeCoordinate, so no convexity check runs here.
            angle = Math.PI * angle / 180.0;
            for (int i = 0; i < x.Length; i++)
            {
                Vector2 rotPoint = Graphics2D.RotatePoint(x[i], y[i], center.X, center.Y, angle);
                x[i] = rotPoint.X;
                y[i] = rotPoint.Y;
            }
        }
		#region IXmlObject Members

		public override void LoadFromXml(XmlElement nodeQuad)
		{
			// The base class reads the coordinates first. The name is then set straight into
			// _name, skipping the setter's space stripping, GetOriginalName and SetModified.
			base.LoadFromXml(nodeQuad);

			_name = Xml.GetAttribute(nodeQuad, "Name", null);
			string col = Xml.GetAttribute(nodeQuad, "Color", null);
			// A missing Color attribute falls back to the plugin's default zone colour.
			_color =
				(col == null)
					? MissionEditorPlugin.Options.Drawing.ColorQuadrilateral
					: (Color)StringParser.GetConvertedValue(col, TypeDescriptor.GetConverter(typeof(Color)));
		}

		public override void SaveToXml(XmlElement nodeQuads)
		{
			var nodeQuad = Xml.CreateNode(nodeQuads, "zone");

            Xml.AppendAttribute(nodeQuad, "Name", Name);
			

			// The colour is written only when it differs from that same default, so loading
			// restores it exactly.
			if (_color != MissionEditorPlugin.Options.Drawing.ColorQuadrilateral)
			{
				string value = TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(this.Color);

				Xml.AppendAttribute(nodeQuad, "Color", value);
			}
			// The coordinates are written by the base class into the new zone element, not into
			// the parent node.
			base.SaveToXml(nodeQuad);
		}

		#endregion

		#region IContextMenu Members

		public ContextMenu GetContextMenu()
		{
			ContextMenu contextMenu = new ContextMenu();

			MenuItem menuItem = new MenuItem("Remove Zone");
			menuItem.Click += new EventHandler(OnRemoveZone);
			// Remove Zone also answers the Del key.
			menuItem.Shortcut = Shortcut.Del;
			contextMenu.MenuItems.Add(menuItem);

			// The "Add to array" submenu appears only when the mission has arrays. It has one
			// entry per array, with the array as the entry's tag.
			if (!Mission.MissionArrayCollection.IsEmpty())
			{
				menuItem = new MenuItem("Add to array");
				foreach (MissionArray missionArray in Mission.MissionArrayCollection)
				{
					MenuItemWithTag item = new MenuItemWithTag(missionArray.Name, missionArray);
					item.Click += new EventHandler(OnAddToArray);
					menuItem.MenuItems.Add(item);
				}

				contextMenu.MenuItems.Add(menuItem);
			}

			return contextMenu;
		}

		private void OnRemoveZone(object sender, EventArgs e)
		{
			// Removal runs through the command environment's DoInversed with the add-zone command
			// for this zone.
			Root.Instance.CmdEnv.DoInversed(
				new EditorLogic.Commands.Command_MissionAddZone(Mission, this),
				true);
		}
		
		private void OnAddToArray(object sender, EventArgs e)
		{
			// If the sender or its tag is not of the expected type, the click does nothing.
			MenuItemWithTag menuItemWithTag = sender as MenuItemWithTag;
			if (menuItemWithTag != null)
			{
				MissionArray tag = menuItemWithTag.Tag as MissionArray;
				if (tag != null)
				{
					MissionObjectLink link = new MissionObjectLink(tag, this);
					Root.Instance.CmdEnv.Do(
						new EditorLogic.Commands.Command_MissionAddLink(Mission, tag, link),
						true);
				}
			}
		}

		#endregion

		private void onChangeCoordinate(ref float coord, ref float newValue)
		{
			// The new value is kept only if the shape stays convex. Otherwise the old value is
			// restored and nothing is marked modified.
			if (coord != newValue)
			{
				float oldValue = coord;
				coord = newValue;
				if (isConvex())
				{
					_quadCollection.SetModified();
				}
				else
				{
					coord = oldValue;
				}
			}
		}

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

		#region IMissionArrayElement Members

		public string GetLinkStringType()
		{
			// This is the same name as the XML element written by SaveToXml.
			return "zone";
		}

		[Browsable(false)]
		public string ElementName
		{
			get { return this.Name; }
		}

		#endregion

		#region IGetTreeNode Members

		public System.Windows.Forms.TreeNode GetTreeNode()
		{
			TreeNode tn = new TreeNode(GetTreeNodeTitle());
			// The tag lets tree handlers get back to the zone, and the check box mirrors Visible,
			// which SetTreeNodeCheck sets.
			tn.Tag = this;
			tn.Checked = Visible;
			return tn;
		}
		#endregion

		internal class Converter : QuadrilateralConverter
		{
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				PropertyDescriptorCollection propertyDescrCollection = base.GetProperties(context, value, attributes);
				// Orders the zone's properties in the grid by this name list.
				return propertyDescrCollection.Sort(new[] { "Color", "Rotation", "Name", "X0", "Y0", "X1", "Y1", "X2", "Y2", "X3", "Y3", "Rotation" });
			}
		}
	}
}
