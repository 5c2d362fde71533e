/*
 * Represents a named rectangle in a mission, editable in the property grid and the mission tree,
 * and stored as an XML element. Each setter for name, color, position or size calls the owning
 * MissionRects collection's SetModified, but only when the value actually changes. The collection
 * also supplies the mission, and the mission supplies the default color and the list of arrays.
 * Context-menu actions do not change the collection directly; they send add-rect and add-link
 * commands through Root.Instance.CmdEnv. The nested Converter decides which properties the grid
 * shows and in what order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Editor;
using Editor.Commands;
using Editor.ComponentModel;
using Editor.Utils;
using Editor.Xml;
using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects
{
	[TypeConverterAttribute(typeof(Converter))]
	public class MissionRect : Rect, IXmlObject, IContextMenu, ITreeNodeTitle, ITreeNodeCheck, IMissionArrayElement, IGetTreeNode
	{
		private readonly MissionRects _rectCollection;
		private Color       _color;
        private string      _name;
		private bool		_canEditName = true;
        public bool Visible = true;

        /// <summary>
        /// When the collection is null, the color stays at default(Color) and is not read from the
        /// color scheme.
        /// </summary>
        public MissionRect(MissionRects rectCollection)
		{
			_rectCollection	= rectCollection;
			if(_rectCollection!=null)
			{
				_color			= rectCollection.Mission._textures.ColorScheme.ColorRect;
			}
		}

        public MissionRect(MissionRects rectCollection, string name ) : this(rectCollection)
		{
			_name			= name;
		}

		[Category("Rect")]
		public string Name 
		{
			get{return _name;}
			set
			{
				if(value != null)
				{
					// Spaces are stripped before any check, so " Zone A " is compared and stored
					// as "ZoneA". A null value, an all-space value, or a case-insensitive match of
					// the current name is ignored and does not mark the mission modified.
					string str = value.Replace( " ", "" );
					if(str.Length>0 && !str.Equals(_name, StringComparison.InvariantCultureIgnoreCase))
					{
						// The stripped name goes through the collection's GetOriginalName before
						// it is stored.
						_name = _rectCollection.GetOriginalName(str);
						_rectCollection.SetModified();
					}
				}
			}
		}

		[Category("EditorOnly")]
		[Description("A color of the rect (is used only in the editor)")]
		public Color Color
		{
			set
			{
				if(_color!= value)
				{
					_color = value;
					_rectCollection.SetModified();
				}
			}
			get{return _color;}
		}

		[Category("Rect")]
		[RefreshProperties(RefreshProperties.All)]
		public override float X
		{
			set
			{
				if(m_x!=value)
				{
					m_x =value;
					_rectCollection.SetModified();
				}
			}
			get{return m_x;}
		}

		[Category("Rect")]
		[RefreshProperties(RefreshProperties.All)]
		public override float Y
		{
			set
			{
				if(m_y!=value)
				{
					m_y =value;
					_rectCollection.SetModified();
				}
			}
			get{return m_y;}
		}

		[Category("Rect")]
		[RefreshProperties(RefreshProperties.All)]
		public override float Width
		{
			set
			{
				if(m_width!=value)
				{
					m_width = value;
					_rectCollection.SetModified();
				}
			}
			get{return m_width;}
		}

		[Category("Rect")]
		[RefreshProperties(RefreshProperties.All)]
		public override float Height
		{
			set
			{
				if(m_height!=value)
				{
					m_height = value;
					_rectCollection.SetModified();
				}
			}
			get{return m_height;}
		}

		[Browsable(false)]
		public Mission Mission
		{
			get{return _rectCollection.Mission;}
		}

		[Browsable(false)]
		public MissionRects Owner
		{
			get{return _rectCollection;}
		}

		public bool CanEditName
		{
			set
			{
				_canEditName = value;
			}
		}

		/// <summary>
		/// A zero offset returns early, so dragging by (0, 0) does not mark the mission modified.
		/// </summary>
		public override void Offset(float dx, float dy)
		{
			if(dx!=0 || dy!=0)
			{
				base.Offset (dx, dy);
				_rectCollection.SetModified();
			}
		}

		public override void LoadFromXml(XmlElement nodeRect)
		{
			base.LoadFromXml (nodeRect);
			_name = Xml.GetAttribute(nodeRect, "name", null);

			string str = Xml.GetAttribute(nodeRect, "color", null);
			// A missing color attribute falls back to the editor options' ColorRect. This is a
			// different source from the color scheme that the constructor uses.
			if(str == null)
			{
				_color = MissionEditorPlugin.Options.Drawing.ColorRect;
			}
			else
			{
				_color = (Color)StringParser.GetConvertedValue(str, TypeDescriptor.GetConverter(typeof(Color)));
			}
		}

		public override void SaveToXml(XmlElement nodeRect)
		{
			Xml.AppendAttribute(nodeRect, "name", Name);

			// Color is written only when it differs from the options default. Because LoadFromXml
			// restores that same default when the attribute is absent, this round-trip leaves the
			// color unchanged.
			if(_color!= MissionEditorPlugin.Options.Drawing.ColorRect)
			{
				string str = TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(Color);
				Xml.AppendAttribute(nodeRect, "color", str);
			}

			Xml.AppendAttribute(nodeRect, "x", X.ToString());
			Xml.AppendAttribute(nodeRect, "y", Y.ToString());
			Xml.AppendAttribute(nodeRect, "width", Width.ToString());
			Xml.AppendAttribute(nodeRect, "height", Height.ToString());
		}

        public ContextMenu GetContextMenu()
        {
            var cm = new ContextMenu();
            // The mission's Territory rect gets an empty menu, so it offers neither removal nor
            // array membership.
            if (this != Mission.Territory)
            {
                MenuItem menuItem = new MenuItem("Remove Rect");
                menuItem.Click += OnRemoveRect;
                menuItem.Shortcut = Shortcut.Del;
                cm.MenuItems.Add(menuItem);

                // Each submenu item carries its MissionArray as the tag, and OnAddToArray reads it
                // back from that tag.
                if (!Mission.MissionArrayCollection.IsEmpty())
                {
                    menuItem = new MenuItem("Add to array");
                    foreach (MissionArray ma in Mission.MissionArrayCollection)
                    {
                        MenuItem item = new MenuItemWithTag(ma.Name, ma);
                        item.Click += OnAddToArray;
                        menuItem.MenuItems.Add(item);
                    }
                    cm.MenuItems.Add(menuItem);
                }
            }
            return cm;
        }

	    private void OnRemoveRect(object sender, EventArgs e)
        {
            // Removal runs the add-rect command inversed, so it goes through the same command
            // environment as adding.
            Root.Instance.CmdEnv.DoInversed(new Command_MissionAddRect(Mission, this), true);
        }

        private void OnAddToArray(object sender, EventArgs e)
        {
            MenuItemWithTag item = sender as MenuItemWithTag;
            if (item != null)
            {
                MissionArray array = item.Tag as MissionArray;
                if (array != null)
                {
                    // The link ties this rect to the chosen array and is added through
                    // Command_MissionAddLink, not placed in the array directly.
                    MissionObjectLink link = new MissionObjectLink(array, this);
                    Root.Instance.CmdEnv.Do(new Command_MissionAddLink(Mission, array, link), true);
                }
            }
        }

        public string GetTreeNodeTitle()
        {
            return Name;
        }

        public void SetTreeNodeCheck(bool bCheck)
        {
            // The tree checkbox and Visible are the same flag.
            Visible = bCheck;
        }

        public bool GetTreeNodeCheck()
        {
            return Visible;
        }

        public string GetLinkStringType()
        {
            return "rect";
        }

        #region IMissionArrayElement members
        [Browsable(false)]
        public string ElementName
        {
            get { return Name; }
        }
        #endregion

        #region IGetTreeNode members
        public TreeNode GetTreeNode()
        {
            TreeNode node = new TreeNode(GetTreeNodeTitle());
            node.Tag = this;
            node.Checked = Visible;

            return node;
        }
        #endregion

        #region Converter class
        internal class Converter : RectConverter
		{
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				var prop = base.GetProperties(context, value, attributes);
				var helper = new PropertyHelper(prop);

				// The name is hidden for rects whose name cannot be edited.
                var rect = value as MissionRect;
                // CanEditName is write-only, and this is where it takes effect. When it is false,
                // Name is removed from the grid, so the name can then only change through code.
                if (!rect._canEditName)
				{
					helper.RemoveProperty("Name", true);
					prop = new PropertyDescriptorCollection(helper.Get());
				}

                // The sort puts Name first, then X, Y, Width and Height, ahead of any other
                // properties.
                return prop.Sort(new[] { "Name", "X", "Y", "Width", "Height" });
			}
		}
		#endregion
	}
}
