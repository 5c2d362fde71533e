/*
 * Army-composition filter made of three linked string choices: classification, country and unit
 * name, each offering variants from the game data. Each choice is created on first access together
 * with its variant source and change handler. Changing classification clears country, and changing
 * country clears name, so a narrower choice is reset when the one above it changes. Every change
 * drops the cached title and marks the owning mission modified. The filter keeps its three values
 * as child XML nodes, travels as serialized text for the clipboard and drag and drop, and offers
 * delete, copy and cut from its context menu.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Editor;
using Editor.Xml;
using Editor.GameObjects;
using Editor.JavaClasses;
using Editor.Utils;
using Editor.ComponentModel.Generic;
using Editor.ComponentModel;
using Editor.Windows.Forms;
using Editor.Commands;

using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects.AC
{
    [Serializable]
    public class Filter : IXmlObject, IContextMenu, ITreeNodeTitle, IDataSource, IRemove
    {
        #region FIELDS
        /// <summary>
        /// This field is not serialized, so a filter restored from serialized data has no owner
        /// until ArmyComposition is set. While it is null, the change handlers skip marking the
        /// mission modified.
        /// </summary>
        [NonSerialized]
        private ArmyComposition _ac;

        private TStringVariant _classification;
        private TStringVariant _country;
        private TStringVariant _name;

        #endregion

        #region CACHEDATA
        /// <summary>
        /// Holds the title built by ToString. It is reset to null whenever any of the three values
        /// changes, so the next call rebuilds it.
        /// </summary>
        [NonSerialized]
        private string _cachedObjectName = null;
        #endregion

        #region CONSTR
        public Filter() { _ac = null; }

        /// <summary>
        /// Deserialization constructor: it starts with no owner and lets XmlObjectSerializer fill
        /// the fields from the serialized data.
        /// </summary>
        protected Filter(SerializationInfo info, StreamingContext context)
            : this(null)
        {
            XmlObjectSerializer ser = new XmlObjectSerializer(this );
            ser.Deserialize(info, context);
        }

        public Filter(ArmyComposition ac) { _ac = ac; }
        #endregion

        internal ArmyComposition ArmyComposition { get { return _ac; } set { _ac = value; } }

        #region PROPERTIES
        [System.ComponentModel.Category("Filter")]
        public TStringVariant Classification
        {
            get
            {
                // The choice is created lazily, so the getter attaches the change handler once per
                // created object. The setter stores the given object as is and attaches nothing to
                // it.
                if (_classification == null)
                {
                    _classification = new TStringVariant(null, GetVariants_Classification);

                    _classification.ValueAfterChange += m_classification_ValueAfterChange;
                }

                return _classification;
            }
            set { _classification = value; }
        }

        [System.ComponentModel.Category("Filter")]
        public TStringVariant Country
        {
            get
            {
                if (_country == null)
                {
                    _country = new TStringVariant(null, GetVariants_Country);

                    _country.ValueAfterChange += m_country_ValueAfterChange;
                }

                return _country;
            }
            set { _country = value; }
        }

        [System.ComponentModel.Category("Filter")]
        public TStringVariant Name
        {
            get
            {
                if (_name == null)
                {
                    _name = new TStringVariant(null, GetVariants_Name);

                    _name.ValueAfterChange += m_name_ValueAfterChange;
                }

                return _name;
            }
            set { _name = value; }
        }

        #endregion

        #region CONTROL METHODS
        /// <summary>
        /// The list starts with an empty entry, then the directory name of each file-listed unit
        /// matching the current classification and country. Files with no matching unit add
        /// nothing.
        /// </summary>
        private IList<string> GetVariants_Name()
        {
            List<string> l = new List<string>();

            string unitClass = Classification.Value;
            string unitCountry = Country.Value;

            l.Add("");

            foreach (string f in FilesID.getInstance())
            {
                ACUnitData unit = ACDataRequests.TryGetOrdinaryMissionXmlUnit(f, unitClass, unitCountry);

                if (unit != null)
                {
                    l.Add(unit.DirName);
                }
            }

            return l;
        }

        private IList<string> GetVariants_Country()
        {
            List<string> l = new List<string>();

            // The leading empty entry lets the country stay unset; classification variants have no
            // such entry.
            l.Add("");

            foreach (string o in ACDataRequests.GetCountryNames(false))
            {
                l.Add(o);
            }

            return l;
        }

        public IList<string> GetVariants_Classification()
        {
            List<string> l = new List<string>();

            foreach (string o in ACDataRequests.GetVariantsHighLevelUnitsClassification(false, true))
            {
                l.Add(o);
            }

            return l;
        }
        #endregion

        #region HANDLERS

        private void m_classification_ValueAfterChange(ObjectVariant<string> sender, string newValue)
        {
            // Country options depend on classification, so the old country is cleared.
            Country.Clear();

            _cachedObjectName = null;

            if (_ac != null) _ac.Mission.SetModified();
        }

        private void m_country_ValueAfterChange(ObjectVariant<string> sender, string newValue)
        {
            // Unit names are looked up by classification and country, so a name picked under the
            // old country is cleared.
            Name.Clear();

            _cachedObjectName = null;

            if (_ac != null) _ac.Mission.SetModified();
        }

        private void m_name_ValueAfterChange(ObjectVariant<string> sender, string newValue)
        {
            _cachedObjectName = null;

            if (_ac != null) _ac.Mission.SetModified();
        }
        #endregion

        #region METHODS
        public virtual void LoadFromXml(XmlElement node)
        {
            // The unit name is read from the Unit element, matching SaveToXml, and a missing
            // element yields the null default.
            Classification.SetValue(Editor.Xml.Xml.GetValue(node, "Classification", (string)null), false);
            Country.SetValue(Editor.Xml.Xml.GetValue(node, "Country", (string)null), false);
            Name.SetValue(Editor.Xml.Xml.GetValue(node, "Unit", (string)null), false);
        }

        public virtual void SaveToXml(XmlElement nodeFilter)
        {
            Editor.Xml.Xml.AppendNode(nodeFilter, "Classification", Classification);
            Editor.Xml.Xml.AppendNode(nodeFilter, "Country", Country);
            Editor.Xml.Xml.AppendNode(nodeFilter, "Unit", Name);
        }

        public override string ToString()
        {
            if (_cachedObjectName == null)
            {
                // The parts are joined with slashes, leaving out an empty country or name. For
                // example, classification Tank, an empty country and name B give Tank/B; all three
                // empty give empty_filter.
                _cachedObjectName = Classification.ToString();

                if (Country.ToString().Length > 0) _cachedObjectName += "/" + Country;
                if (Name.ToString().Length > 0) _cachedObjectName += "/" + Name;
                if (_cachedObjectName == null || _cachedObjectName.Length == 0) _cachedObjectName = "empty_filter";
            }

            return _cachedObjectName;
        }
        #endregion

        #region IContextMenu Members

        public ContextMenu GetContextMenu()
        {
            ContextMenu menu = new ContextMenu();
            MenuItem item;

            item = new MenuItem("Delete");
            item.Click += new EventHandler(OnDeleteFilter);
            item.Shortcut = Shortcut.Del;
            menu.MenuItems.Add(item);

            item = new MenuItem("Copy");
            item.Click += new EventHandler(OnCopy);
            item.Shortcut = Shortcut.CtrlC;
            menu.MenuItems.Add(item);

            item = new MenuItem("Cut");
            item.Click += new EventHandler(OnCut);
            item.Shortcut = Shortcut.CtrlX;
            menu.MenuItems.Add(item);

            return menu;
        }

        void OnDeleteFilter(object sender, EventArgs e)
        {
            Remove();
        }

        void OnCopy(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(GetDataObject());
        }

        void OnCut(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(GetDataObject());
            // Cut is a copy followed by the same removal that Delete performs.
            Remove();
        }

        #endregion
        #region IRemove Members

        public void Remove()
        {
            // Removal runs Command_AddOutdatedFilter for this filter through DoInversed in the
            // command environment. Deleting is therefore the reverse of that add command, not a
            // separate command.
            Root.Instance.CmdEnv.DoInversed(new Command_AddOutdatedFilter(_ac, this), true);
        }
        #endregion
        #region ITreeNodeTitle Members

        public string GetTreeNodeTitle()
        {
            return ToString();
        }
        #endregion
        #region IDataSource Members

        public DragDropEffects GetAllowedEffects()
        {
            return DragDropEffects.Copy | DragDropEffects.Move;
        }

        public IDataObject GetDataObject()
        {
            DataObject data = new DataObject();
            // The filter is stored as its XmlObjectSerializer text in the plain text format, with
            // conversion to other formats allowed.
            data.SetData(DataFormats.Text, true, XmlObjectSerializer.GetSerializeText(this));

            return data;
        }

        #endregion
    }
}
