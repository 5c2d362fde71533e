/*
 * Models one filter group of an army composition: a list of Filter objects, a place limit and a
 * cost, where a cost of -1 means unset. The compound and its filters share one ArmyComposition
 * reference. Setters and loading pass that reference down, and property changes go through it to
 * mark the mission modified. FilterCompoundConverter hides Cost in the property grid while it is
 * unset, unless template edit mode is on. Copy and Cut place the compound's serialized text on the
 * clipboard, and removal is handed to the editor's command environment.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using Editor;
using Editor.ComponentModel;
using Editor.Xml;
using Editor.Utils;
using MissionEditor.EditorLogic.Commands;

namespace MissionEditor.Objects.AC
{
    class FilterCompoundConverter : Editor.ComponentModel.ExpandableObjectConverterOrdered
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(value, false);

            List<PropertyDescriptor> propsList = new List<PropertyDescriptor>();

            FilterCompaund compaund = (FilterCompaund)value;

            for (int i = 0; i < props.Count; i++)
            {
                PropertyDescriptor propertyDescriptor = props[i];
                // A property is dropped only when all of these hold: a compound is given, its Cost
                // is -1, template edit mode is off and the property is Cost. For example, Cost -1
                // outside template mode hides Cost, while Cost 0 shows it.
                if (compaund == null || compaund.Cost != -1 || Mission.TemplateEditMode || !propertyDescriptor.Name.Equals("Cost"))
                {
                    propsList.Add(propertyDescriptor);
                }
            }
            PropertyDescriptorCollection resultProperties = new PropertyDescriptorCollection(propsList.ToArray());
            return SortByAttributes(resultProperties);
        }
    }

    [Serializable]
    [TypeConverter(typeof(FilterCompoundConverter))]
    public class FilterCompaund : IXmlObject, IContextMenu, ITreeNodeTitle, IDataSource, IRemove
    {
        /// <summary>
        /// Excluded from binary serialization, so a deserialized compound has no composition until
        /// ArmyComposition is assigned.
        /// </summary>
        [NonSerialized]
        private ArmyComposition _ac;

        /// <summary>
        /// A new compound starts at 1, but LoadFromXml sets 0 when Places is missing.
        /// </summary>
        private int _limit = 1;
        /// <summary>
        /// -1 marks the cost as unset: SaveToXml then omits Cost and the converter hides the
        /// property.
        /// </summary>
        private int _generatorCost = -1;
        private List<Filter> _filters = new List<Filter>();

        public FilterCompaund()
        {
            _ac = null;
        }

        /// <summary>
        /// Serialization constructor: it chains to the composition constructor with null, then lets
        /// XmlObjectSerializer fill the fields from info.
        /// </summary>
        protected FilterCompaund(SerializationInfo info,
                             StreamingContext context)
            : this(null)
        {
            new XmlObjectSerializer(this).Deserialize(info, context);
        }

        public FilterCompaund(ArmyComposition ac)
        {
            _ac = ac;
        }

        /// <summary>
        /// Setting the composition also hands it to every current filter, so the compound and all
        /// its filters refer to the same composition.
        /// </summary>
        internal ArmyComposition ArmyComposition
        {
            get
            {
                return _ac;
            }
            set
            {
                _ac = value;
                foreach (Filter filter in _filters)
                {
                    filter.ArmyComposition = value;
                }
            }
        }

        [PropertyOrder(1f)]
        [Category("Filter")]
        public int Limit
        {
            get
            {
                return _limit;
            }
            set
            {
                // The mission is marked modified only on a real change, and only when a
                // composition is attached.
                if (_limit != value)
                {
                    _limit = value;
                    if (_ac != null)
                    {
                        _ac.Mission.SetModified();
                    }
                }
            }
        }

        [PropertyOrder(2f)]
        [Category("Filter")]
        public int Cost
        {
            get
            {
                return _generatorCost;
            }
            set
            {
                if (_generatorCost != value)
                {
                    _generatorCost = value;
                    if (_ac != null)
                    {
                        _ac.Mission.SetModified();
                    }
                }
            }
        }

        [PropertyOrder(3f)]
        [Category("Filter")]
        public Filter[] Filters
        {
            get
            {
                // ToArray returns a new array, so changing it leaves the compound untouched;
                // assign Filters to replace the list.
                return _filters.ToArray();
            }
            set
            {
                // Refills the existing list; filters get the composition, and the mission is
                // marked modified, only when a composition is attached.
                _filters.Clear();
                _filters.AddRange(value);
                if (_ac != null)
                {
                    foreach (Filter filter in _filters)
                    {
                        filter.ArmyComposition = _ac;
                    }
                    _ac.Mission.SetModified();
                }
            }
        }

        public void LoadFromXml(XmlElement node)
        {
            // A missing Cost reads as -1 (unset) and a missing Places reads as 0.
            _generatorCost = node.GetValue("Cost", -1);
            _limit = node.GetValue("Places", 0);
            
            // Filters are appended to the current list, which is not cleared first; each new
            // Filter gets this compound's composition before it loads.
            XmlNodeList childFilters = node.GetChildElementsByName("filter");
            foreach (XmlElement childFilter in childFilters)
            {
                Filter filter = new Filter(_ac);
                filter.LoadFromXml(childFilter);
                _filters.Add(filter);
            }
        }

        public void SaveToXml(XmlElement nodeFilter)
        {
            // An unset cost is left out, so loading the node back yields -1 again.
            if (_generatorCost != -1)
            {
                Xml.AppendNode(nodeFilter, "Cost", _generatorCost.ToString());
            }
            Xml.AppendNode(nodeFilter, "Places", _limit.ToString());

            foreach (Filter filter in _filters)
            {
                XmlElement nodeObjectsFilter = Xml.CreateNode(nodeFilter, "filter");
                filter.SaveToXml(nodeObjectsFilter);
            }
        }


        /// <summary>
        /// One builder is shared by all instances; ToString resets its length before each use.
        /// </summary>
        static readonly StringBuilder tmpObjectName = new StringBuilder();
        public override string ToString()
        {
            tmpObjectName.Length = 0;

            // Example: two filters that print as A and B with limit 2 give A+B=2; an empty list
            // gives empty_filter with no limit.
            if (_filters.Count == 0)
            {
                tmpObjectName.Append("empty_filter");
            }
            else
            {
                for (int index = 0; index < _filters.Count; index++)
                {
                    Filter filter = _filters[index];
                    tmpObjectName.Append(filter.ToString());
                    if (index < _filters.Count - 1)
                    {
                        tmpObjectName.Append("+");
                    }
                }
                tmpObjectName.Append("=");
                tmpObjectName.Append(_limit.ToString());
            }
            return tmpObjectName.ToString();
        }

        #region IContextMenu Members

        public ContextMenu GetContextMenu()
        {
            ContextMenu menu = new ContextMenu();

            MenuItem menuItem = new MenuItem("Delete Filter");
            menuItem.Click += new EventHandler(OnDeleteFilter);
            menuItem.Shortcut = Shortcut.Del;
            menu.MenuItems.Add(menuItem);

            menuItem = new MenuItem("Copy");
            menuItem.Click += new EventHandler(OnCopy);
            menuItem.Shortcut = Shortcut.CtrlC;
            menu.MenuItems.Add(menuItem);

            menuItem = new MenuItem("Cut");
            menuItem.Click += new EventHandler(OnCut);
            menuItem.Shortcut = Shortcut.CtrlX;
            menu.MenuItems.Add(menuItem);

            return menu;
        }

        #endregion

        #region OnCopy
        private void OnDeleteFilter(object sender, EventArgs e)
        {
            Remove();
        }

        private void OnCopy(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(GetDataObject());
        }

        /// <summary>
        /// The data object is built before Remove, so it captures the compound while it is still in
        /// place.
        /// </summary>
        private void OnCut(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(GetDataObject());
            Remove();
        }


        #endregion

        #region ITreeNodeTitle Members
        public string GetTreeNodeTitle()
        {
            return ToString();
        }
        #endregion

        #region Commands
        // actions
        public void AddNewFilter()
        {
            _filters.Add(new Filter(_ac));
        }

        public void RemoveFilter(Filter filter)
        {
            _filters.Remove(filter);
        }
        #endregion

        #region IDataSource Members

        public DragDropEffects GetAllowedEffects()
        {
            return DragDropEffects.Copy | DragDropEffects.Move;
        }

        /// <summary>
        /// Both Copy and Cut place this object, which carries the compound's serialized text in the
        /// Text format.
        /// </summary>
        public IDataObject GetDataObject()
        {
            DataObject data = new DataObject();
            data.SetData(DataFormats.Text, true, XmlObjectSerializer.GetSerializeText(this));

            return data;
        }

        #endregion

        #region IRemove Members

        public void Remove()
        {
            // Removal passes an add command for this compound to DoInversed on the command
            // environment, rather than editing the composition directly.
            Root.Instance.CmdEnv.DoInversed(new Command_AddPermissionFilter(_ac, this), true);
        }

        #endregion
    }
}
