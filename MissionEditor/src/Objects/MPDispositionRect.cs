/*
 * Represents one multiplayer disposition area as a reference to one of the mission's named
 * rectangles, kept inside the MPDispositionRects collection that owns it. Its context menu calls
 * back into that collection to add or delete areas. The reference is loaded and saved in XML as
 * the rectangle's name, and is edited in a property grid through a nested converter that lists the
 * mission's rectangle names and turns a chosen name back into a rectangle. Changing the rectangle
 * marks the mission modified.
 */
using System;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;


using Editor.Xml;
using MissionEditor.Objects;


namespace MissionEditor.Objects
{
    public class MPDispositionRect : Editor.IContextMenu, Editor.IXmlObject
    {

        /// <summary>
        /// Null means no area is chosen yet; SaveToXml then writes nothing for it.
        /// </summary>
        private MissionRect _rect = null;

        private readonly MPDispositionRects _mpDispositionRectOwner;
        private readonly Mission _owner;

        public MPDispositionRect(Mission owner, MPDispositionRects mpDispositionRectOwner)
        {
            _owner = owner;
            _mpDispositionRectOwner = mpDispositionRectOwner;
            // Only the collection is checked; the mission is stored as given, though Mission, XML
            // loading and the converter all go through it.
            if (_mpDispositionRectOwner == null)
            {
                throw new ArgumentNullException("mpDispositionRectOwner", "Owner is null");
            }
        }

        #region IContextMenu Members

        public ContextMenu GetContextMenu()
        {
            ContextMenu ctxMenu = new ContextMenu();

            if (_mpDispositionRectOwner != null) // This is also invariant since we only create it with a parent, and never set the member to null.
            {
                MenuItem addMPDispositionRect = new MenuItem("Add New Disposition Area");
                // The add handler belongs to the collection, since the new area is created there
                // rather than by this item.
                addMPDispositionRect.Click += new EventHandler(_mpDispositionRectOwner.OnAddDispositionRect);
                addMPDispositionRect.Shortcut = Shortcut.Ins;
                ctxMenu.MenuItems.Add(addMPDispositionRect);

                MenuItem deleteMPDispositionRect = new MenuItem("Delete");
                deleteMPDispositionRect.Click += new EventHandler(OnRemoveDispositionRect);
                deleteMPDispositionRect.Shortcut = Shortcut.Del;
                ctxMenu.MenuItems.Add(deleteMPDispositionRect);
            }
                        
            return ctxMenu;
        }

        #endregion

        private void OnRemoveDispositionRect(object sender, EventArgs e)
        {
            // Deletion is delegated so the collection removes this instance from itself.
            _mpDispositionRectOwner.RemoveDispositionRect(this);
        }

        public void LoadFromXml(XmlElement node)
        {
            string value = node.InnerText;
            // Resolves the stored name against the mission's Rects; what an unmatched name yields
            // depends on GetRect.
            _rect = (value != null) ? this.Mission.Rects.GetRect(value) : null;
        }

        public void SaveToXml(XmlElement parentNode)
        {
            if (_rect != null)
            {
                // Only the name is written, so the area stays tied to a rectangle by name and
                // LoadFromXml resolves it again.
                Xml.AppendNode(parentNode, "rect", _rect.Name);
            }
        }

        /// <summary>
        /// Lets the property grid show Rectangle as a drop-down of the mission's rectangle names
        /// and convert between those names and MissionRect objects.
        /// </summary>
        private class RectConverter : TypeConverter
        {
            #region TypeConverter Overrides

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Exclusive values make the drop-down a fixed list: only names returned by
                // GetStandardValues can be chosen.
                return true;
            }

            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // context.Instance is the object being edited; the cast means this converter works
                // only on MPDispositionRect properties.
                MPDispositionRect _this = (MPDispositionRect)context.Instance;
                Mission owningMission = _this.Mission;

                ArrayList values = new ArrayList();
                foreach (MissionRect rect in owningMission.Rects)
                {
                    values.Add(rect.Name);
                }
                return new TypeConverter.StandardValuesCollection(values);
            }

            public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }


            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    MPDispositionRect _this = (MPDispositionRect)context.Instance;
                    Mission owningMission = _this.Mission;

                    // The picked name is turned back into the rectangle through the mission's own
                    // name lookup.
                    return owningMission.GetRectByName((string)value);
                }
                else
                {
                    return base.ConvertFrom(context, culture, value);
                }
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (value is MissionRect)
                {
                    // Any other value, including null, falls back to the base conversion.
                    return ((MissionRect)value).Name;
                }
                else
                {
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }
            #endregion
        }


        [Description("Determines disposition area for the multiplayer playable army")]
        [TypeConverter(typeof(RectConverter))]
        public MissionRect Rectangle
        {
            get { return _rect; }
            set
            {
                // Assigning the same rectangle again does not mark the mission modified.
                if (_rect != value)
                {
                    _rect = value;
                    this.Mission.SetModified();
                }
            }
        }



        /// <summary>
        /// Hidden from the property grid, so only Rectangle is editable there.
        /// </summary>
        [Browsable(false)]
        public Mission Mission
        {
            get { return _owner; }
        }

        [Browsable(false)]
        public MPArea MPArea
        {
            get { return _mpDispositionRectOwner.MPArea; }
        }
    }
}
