/*
 * Models one placeable effect with a Sid, an alias picked from offered variants, a point with
 * height, and an initial-spawn flag. Setters and change handlers for these values mark the shared
 * MissionEffects document as modified. Alias and Position are created on first read, which is also
 * when their change handlers are attached. Clone therefore attaches the copy's position handler
 * itself. The effect is stored as child XML nodes and shown as a checkable tree node whose check
 * mirrors Spawn. It can be dragged by its X/Y point, copied as serialized XML text, and removed by
 * running the add-effect command inversed.
 */
namespace MissionEditor.Objects.Effects{
    #region using

    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Xml;

    using Editor;
    using Editor.Xml;
    using Editor.Utils;
    using Editor.ComponentModel.Property;
    using Editor.Commands;
    using Editor.ComponentModel;

    using MissionEditor.Objects.Sounds;
    using PointF = System.Drawing.PointF;

    #endregion

    [TypeConverter(typeof(Editor.ComponentModel.ExpandableObjectConverterOrdered))]
    public class MissionEffect: Editor.IXmlObject,
                                Editor.IGetTreeNode,
                                Editor.ITreeNodeCheck,
                                Editor.ITreeNodeTitle,
                                Editor.IContextMenu,
                                Editor.IDocumentData,
                                MissionEditor.EditorLogic.IViewDraggable,
                                MissionEditor.EditorLogic.ISelectable 
    {
        public MissionEffect()
        {
            // constructor is empty
        }

        /// <summary>
        /// The copy keeps the original Sid unless a numbered variant is unique. For example, with
        /// Sid "fire" and three effects, it tries "fire_1", "fire_2" and "fire_3" in turn and takes
        /// the first that isEffectSIDUniqie accepts. If none is accepted, the copy shares "fire". A
        /// null Sid stays null.
        /// </summary>
        public MissionEffect Clone()
        {
            MissionEffect effect = new MissionEffect();

            effect._sid = this._sid;

            if (_sid != null)
            {
                for(int i=1;i<=MissionEffects.getEffectsCount();i++)
                {
                    string sNewSID = _sid+"_"+i;

                    if (MissionEffects.isEffectSIDUniqie(sNewSID))
                    {
                        effect._sid = sNewSID;
                        break;
                    }
                }
            }

            // The copy gets its own alias object holding the same value as the original's.
            effect.Alias.SetValue(Alias.Value, false);
            // The cloned point needs the copy's own handler so that moving the copy marks the
            // document modified; the Position getter only subscribes when it creates the point
            // itself.
            effect._position = _position.Clone();
            effect._position.PointChanged += new System.EventHandler(effect.OnPositionChanged);

            // copy cannot be in the selected state
            effect._selected = false;

            return effect;
        }

        #region EffectSid

        [Editor.ComponentModel.PropertyOrderAttribute(1f)]
        [Category("01. Effect")]
        [Description("Unique identifier (name, that is used in trigger EffectSpawn().")]
        public string Sid
        {
            get 
            { 
                return _sid; 
            }
            set 
            {
                // must be called before changing of the Sid
                MissionSounds.onSoundSIDUpdate(_sid, value);

                _sid = value; 
                // Every assignment marks the document modified and notifies MissionSounds, even
                // with an unchanged value. LoadFromXml also assigns through this setter.
                MissionEffects.setModifiedStatus(true);
            }
        }

        #endregion

        #region Alias

        [Editor.ComponentModel.PropertyOrderAttribute(2f)]
        [Category("01. Effect")]
        [Description("Effect alias.")]
        public StringVariant Alias
        {
            get
            {
                // Created on first access, with its variant list supplied by
                // MissionEffects.GetVariants_Alias. Later value changes reach
                // ValueAfterChange_Alias, which flags the document.
                if( _alias == null )
                {
                    _alias = new StringVariant(null, new GetVariantsHandler(MissionEffects.GetVariants_Alias));
                    _alias.ValueAfterChange += new ValueChangedDelegate(this.ValueAfterChange_Alias);
                }

                return _alias;
            }
            // Assignments are discarded; the alias value is changed through SetValue on the
            // instance the getter returns.
            set {}
        }

        #endregion

        #region Position

        [Editor.ComponentModel.PropertyOrderAttribute(3f)]
        [Category("01. Effect")]
        [Description("Source position (x, y, and height).")]
        public MissionEditor.Objects.Sounds.PointWithH Position
        {
            get 
            {
                // Created on first access, and PointChanged is hooked then, so edits to the point
                // mark the document modified.
                if(_position == null)
                {
                    _position = new MissionEditor.Objects.Sounds.PointWithH();
                    _position.PointChanged +=new EventHandler(OnPositionChanged);
                }
                return _position; 
            }
        }

        #endregion

        [Editor.ComponentModel.PropertyOrderAttribute(4f)]
        [Category("01. Effect")]
        [Description("Is the effect initially spawned (True) or not (False).")]
        public bool Spawn
        {
            set { _bSpawn = value; MissionEffects.setModifiedStatus(true); }
            get { return _bSpawn; }
        }

        private void ValueAfterChange_Alias(StringVariant sender, string newValue)
        {
            MissionEffects.setModifiedStatus(true);
        }

        private void OnPositionChanged(object sender, System.EventArgs e)
        {
            MissionEffects.setModifiedStatus(true);
        }

        #region IXmlObject

        /// <summary>
        /// Writes four child nodes directly into the element supplied by the caller. Position is
        /// stored as its string form, which LoadFromXml parses back as a list of floats.
        /// </summary>
        public void SaveToXml(System.Xml.XmlElement parentNode)
        {
            Editor.Xml.Xml.AppendNode(parentNode, "Sid", Sid);
            Editor.Xml.Xml.AppendNode(parentNode, "Alias", Alias);
            Editor.Xml.Xml.AppendNode(parentNode, "Position", Position.ToString());
            Editor.Xml.Xml.AppendNode(parentNode, "Spawn", Spawn);
        }

        public void LoadFromXml(System.Xml.XmlElement node)
        {
            Sid = Xml.GetValue(node, "Sid", "");

            Alias.SetValue(Xml.GetValue(node, "Alias", null), false);

            string sPos = Xml.GetValue(node, "Position", "0 0 0");
            float[] pos = Editor.Utils.StringParser.FloatArrayFromString(sPos, new float[0]);

            // The position is applied only when exactly three numbers parse. For example, "5 7"
            // leaves the current point unchanged, as does a missing node read as "0 0 0" yields
            // the origin.
            if(pos.Length == 3)
            {
                Position.setX(pos[0], false);
                Position.setY(pos[1], false);
                Position.setH(pos[2], false);
            }

            // A missing Spawn node counts as true, matching the default of _bSpawn.
            Spawn = Xml.GetValue(node, "Spawn", true);
        }

        #endregion

        public override string ToString()
        {
            string sName = "Effect";

            // A null or empty Sid falls back to the generic title "Effect".
            if (Sid!=null && Sid != string.Empty)
            {
                sName = Sid;
            }

            return sName;
        }

        #region IGetTreeNode

        public System.Windows.Forms.TreeNode GetTreeNode()
        {
            TreeNode node = new TreeNode(this.GetTreeNodeTitle());
            node.Tag = this;

            node.Checked = Spawn;

            return node;
        }

        public bool GetTreeNodeCheck()
        {
            return Spawn;
        }

        public void SetTreeNodeCheck(bool bCheck)
        {
            Spawn = bCheck;
        }

        public string GetTreeNodeTitle()
        {
            return ToString();
        }
        #endregion

        #region Copy / paste

        public void CopyToClipboard()
        {
            Clipboard.SetDataObject(GetDataObject());
        }

        public System.Windows.Forms.IDataObject GetDataObject()
        {
            DataObject data = new DataObject();

            // The effect travels as serialized XML in the plain-text clipboard format, with
            // conversion to other formats allowed.
            data.SetData(DataFormats.Text,
                         true,
                         XmlObjectSerializer.GetSerializeText(this));

            return data;
        }

        #endregion

        #region IContextMenu Members

        public ContextMenu GetContextMenu()
        {
            ContextMenu menu = new ContextMenu();

            MenuItem item;

            item = new MenuItem("Remove");
            item.Click +=new EventHandler(this.OnRemove);
            item.Shortcut = Shortcut.Del;
            menu.MenuItems.Add(item);

            // When a Sid is set, the Copy label names it, for example "[fire] Copy".
            string sShortCut = Sid != null? "["+Sid+"] " : "";

            item = new MenuItem(sShortCut+"Copy");
            item.Click +=new EventHandler(this.OnCopy);
            item.Shortcut = Shortcut.CtrlC;
            menu.MenuItems.Add(item);

            return menu;
        }

        private void OnRemove(object sender, System.EventArgs e)
        {
            // Removal runs the add-effect command inversed, so undoing it puts the effect back.
            Editor.Root.Instance.CmdEnv.DoInversed(
                new MissionEditor.EditorLogic.Commands.Command_AddEffect(this),
                true
                );
        }

        private void OnCopy(object sender, System.EventArgs e)
        {
            try
            {
                this.CopyToClipboard();
            }
            catch (System.InvalidOperationException excptn)
            {
                // An InvalidOperationException raised while copying is shown in a message box
                // instead of propagating out of the menu handler.
                MessageBox.Show("MissionEditor cannot copy selected effect. Reason: " + excptn.Message, "Error when copying an effect", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        #endregion

        #region IDocumentData Members

        public Editor.IDocument GetDocument()
        {
            return MissionEffects.getInstance();
        }

        #endregion

        #region IViewDraggable Members

        public RectangleF GetWorldRect()
        {
            // Gives a fixed 8x8 hit box centred on the point. For example, a position at (100, 50)
            // yields a rectangle starting at (96, 46).
            float halfSide = 4f;
            return new RectangleF(
                            _position.X - halfSide, _position.Y - halfSide,
                            2*halfSide,	2*halfSide);
        }

        public PointF GetWorldPoint()
        {
            return new PointF(_position.X, _position.Y);
        }

        /// <summary>
        /// Dragging moves only X and Y; the height component is left as it was.
        /// </summary>
        public void SetWorldPoint(PointF pos)
        {
            _position.X = pos.X;
            _position.Y = pos.Y;
        }

        #endregion

        #region ISelectable Members

        public void Select(bool bSelect)
        {
            _selected = bSelect;
        }

        public bool IsSelected()
        {
            return _selected;
        }

        #endregion
         
        #region Data members

        string _sid;
        Editor.ComponentModel.Property.StringVariant _alias = null;
        MissionEditor.Objects.Sounds.PointWithH _position = null;
        bool _selected = false;
        /// <summary>
        /// New effects start as spawned, which is also the value used when the saved file omits
        /// Spawn.
        /// </summary>
        bool _bSpawn = true;

        #endregion
    }
}
