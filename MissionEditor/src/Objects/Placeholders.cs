/*
 * Holds an ordered list of mission placeholders, optionally bound to a MissionGroup, and exposes
 * it to the property grid, tree view, context menu, clipboard, drag-and-drop and XML. Placeholders
 * created or pasted by the user go through the command environment as
 * Command_MissionAddPlaceholder; pasted ones are cloned first. Name and Cost forward to the bound
 * group, refresh tree views, and are hidden by the Converter when no group is set. XML loading
 * rebuilds each element as a plain Placeholder or, for the "Detachment" classification, as a
 * PlaceholderDetachment. The tree node shows each placeholder and, one level deeper, the children
 * of detachments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using MissionEditor.EditorLogic;
using MissionEditor.Forms;
using MissionEditor.EditorLogic.Commands;


namespace MissionEditor.Objects
{
    [TypeConverter(typeof(Converter))]
    public class Placeholders : Editor.IContextMenu, Editor.IPasteTarget, Editor.IXmlObject,
        Editor.IGetTreeNode, IEnumerable
    {
        /// <summary>
        /// Hides Name and Cost when there is no support group, since those properties would then
        /// read null or 0 and discard writes.
        /// </summary>
        private class Converter : ExpandableObjectConverter
        {
            public override PropertyDescriptorCollection GetProperties(
                ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                PropertyDescriptorCollection descs =
                    base.GetProperties(context, value, attributes);

                Editor.ComponentModel.PropertyHelper helper =
                    new Editor.ComponentModel.PropertyHelper(descs);

                if (value is Placeholders)
                {
                    Placeholders placeholders = (Placeholders) value;
                    if (placeholders._supportGroup == null)
                    {
                        helper.RemoveProperty("Name");
                        helper.RemoveProperty("Cost");
                    }
                }

                return helper.GetPropertyDescriptorCollection();
            }
        }

        private Mission _mission;
        /// <summary>
        /// One-shot tree title; GetTreeNode uses it once and then clears it.
        /// </summary>
        private string _forcedTreeNodeName;
        /// <summary>
        /// Null when the collection is not bound to a group. It decides whether Name and Cost are
        /// shown, which menu GetContextMenu builds on, and which group new and loaded placeholders
        /// get.
        /// </summary>
        private MissionGroup _supportGroup;

        [Category("Group")]
        public string Name
        {
            get
            {
                if (_supportGroup == null)
                    return null;
                return _supportGroup.Name;
            }
            set
            {
                if (_supportGroup != null)
                {
                    _supportGroup.Name = value;
                    // Refreshes the tree so the group's new name appears in its node titles.
                    Editor.DocumentManager.Instance.UpdateViews(
                        _supportGroup.GetDocument(), Editor.UpdateViewArgs.UpdateTree);
                }
            }
        }

        [Category("Group")]
        public int Cost
        {
            get
            {
                if (_supportGroup == null)
                    return 0;
                return _supportGroup.Cost;
            }
            set
            {
                if (_supportGroup != null)
                {
                    _supportGroup.Cost = value;
                    Editor.DocumentManager.Instance.UpdateViews(
                        _supportGroup.GetDocument(), Editor.UpdateViewArgs.UpdateTree);

                }
            }
        }


        /// <summary>
        /// List order is the order used for XML output and tree nodes, and it is what IndexOfThis
        /// reports.
        /// </summary>
        private List<Placeholder> _placeholders = new List<Placeholder>();

        public Placeholders(Mission _mission)
        {
            this._mission = _mission;
        }

        public Placeholders(Mission _mission, MissionGroup supportGroup)
        {
            this._mission = _mission;
            this._supportGroup = supportGroup;
        }

        /// <summary>
        /// Returns the live list; adding through it skips the Parent assignment done by
        /// AddPlaceholder.
        /// </summary>
        internal List<Placeholder> List
        {
            get { return _placeholders; }
        }

        /// <summary>
        /// Sets Parent so RemovePlaceholder recognises ownership later; duplicates are not checked.
        /// </summary>
        public void AddPlaceholder(Placeholder placeholder)
        {
            _placeholders.Add(placeholder);
            placeholder.Parent = this;
        }

        /// <summary>
        /// PlaceholderHuman instances are never removed, and others are removed only when this
        /// collection is their Parent.
        /// </summary>
        public void RemovePlaceholder(Placeholder placeholder)
        {
            if (placeholder is PlaceholderHuman)
                return;

            if (placeholder.Parent == this)
            {
                _placeholders.Remove(placeholder);
                placeholder.Parent = null;
                // After a removal, cached titles on the remaining placeholders are cleared so each
                // one rebuilds its title on the next request.
                foreach (Placeholder curPh in _placeholders)
                {
                    curPh.ClearCachedTreeNodeTitle();
                }
            }

            // The group cost is recalculated even when nothing was removed.
            if (this._supportGroup != null)
            {
                this._supportGroup.updateCost();
            }
        }

        /// <summary>
        /// Creates a placeholder at the current mouse world position and adds it through the
        /// command environment rather than AddPlaceholder; returns the instance handed to the
        /// command.
        /// </summary>
        public Placeholder UserAddPlaceholder()
        {
            Placeholder placeholder = new Placeholder(_mission, _supportGroup);

            placeholder.SetWorldPoint(Selection.Instance.CurWorldMousePos);

            Editor.Root.Instance.CmdEnv.Do(
                new Command_MissionAddPlaceholder(_mission, placeholder), true);

            return placeholder;
        }

        /// <summary>
        /// Same as UserAddPlaceholder, but first classifies the new item as "Detachment" and
        /// arranges its children around its point, passing 4 to ReArrangeUnits.
        /// </summary>
        public PlaceholderDetachment UserAddPlaceholderDetachment()
        {
            PlaceholderDetachment placeholder =
                new PlaceholderDetachment(_mission, _supportGroup);
            placeholder.Data = new ClassificationCountryUnit(
                "Detachment", _mission);
            placeholder.SetWorldPoint(Selection.Instance.CurWorldMousePos);

            MissionGroup.ReArrangeUnits(placeholder.Children,
                placeholder.GetWorldPoint(), 4);

            Editor.Root.Instance.CmdEnv.Do(
                new Command_MissionAddPlaceholder(_mission, placeholder), true);

            return placeholder;
        }

        #region IContextMenu Members

        /// <summary>
        /// For use for child placeholder detachments.
        /// </summary>
        public MissionGroup getSupportGroup()
        {
            return this._supportGroup;
        }

        /// <summary>
        /// For use for child placeholder detachments.
        /// </summary>
        public void setSupportGroup(MissionGroup group)
        {
            this._supportGroup = group;
        }

        /// <summary>
        /// When a group is bound, builds on the group's own menu and appends three items. Paste is
        /// enabled only if the clipboard holds a Placeholder or PlaceholderDetachment.
        /// </summary>
        public ContextMenu GetContextMenu()
        {
            ContextMenu menu = null;
            if (_supportGroup != null)
            {
                menu = _supportGroup.GetContextMenu();
            }
            else
            {
                menu = new ContextMenu();
            }

            MenuItem item = new MenuItem("Add placeholder");
            item.Click += new EventHandler(OnAdd);
            item.Shortcut = Shortcut.Ins;

            menu.MenuItems.Add(item);

            item = new MenuItem("Add detachment placeholder");
            item.Click += new EventHandler(OnAddDetachmentPlaceholder);
            item.Shortcut = Shortcut.CtrlIns;

            menu.MenuItems.Add(item);

            item = new MenuItem("Paste placeholder");
            item.Click += new EventHandler(OnPaste);
            item.Shortcut = Shortcut.CtrlV;
            item.Enabled = IsPasteAvailable(Clipboard.GetDataObject());

            menu.MenuItems.Add(item);

            return menu;
        }

        private void OnAdd(object sender, EventArgs e)
        {
            UserAddPlaceholder();
        }

        private void OnAddDetachmentPlaceholder(object sender, EventArgs e)
        {
            UserAddPlaceholderDetachment();
        }

        /// <summary>
        /// Reads the system clipboard directly, trying a plain Placeholder before a detachment. The
        /// target group comes from the first selected item, not from this collection.
        /// </summary>
        private void OnPaste(object sender, EventArgs e)
        {
            Placeholder ph = Editor.ClipboardHelper.GetData(typeof (Placeholder)) as Placeholder;
            if (ph != null)
            {
                ph.SetWorldPoint(Selection.Instance.CurWorldMousePos);
                Placeholders firstHolders = (Placeholders) Selection.Instance.First;
                if (firstHolders != null)
                {
                    ph.setSupportGroup(firstHolders.getSupportGroup());
                }
                Paste(ph);
            }
            else
            {
                ph =
                    Editor.ClipboardHelper.GetData(typeof (PlaceholderDetachment)) as
                    PlaceholderDetachment;
                if (ph != null)
                {
                    PlaceholderDetachment pd = (PlaceholderDetachment) ph;
                    Placeholders firstHolders = (Placeholders) Selection.Instance.First;
                    if (firstHolders != null)
                    {
                        pd.setSupportGroup(firstHolders.getSupportGroup());
                    }
                    // Moves the detachment to the mouse and shifts each child by the same offset
                    // so the layout is kept. For example, if it was at (10,10) and the mouse is at
                    // (15,20), the offset is (5,10) and a child at (12,11) moves to (17,21).
                    PointF oldPt = ph.GetWorldPoint();
                    PointF newPt = Selection.Instance.CurWorldMousePos;
                    PointF deltaPt = new PointF(newPt.X - oldPt.X, newPt.Y - oldPt.Y);
                    ph.SetWorldPoint(newPt);
                    foreach (Placeholder plhld in pd.Children)
                    {
                        plhld.SetWorldPoint(new PointF(
                                                plhld.GetWorldPoint().X + deltaPt.X,
                                                plhld.GetWorldPoint().Y + deltaPt.Y));
                        if (firstHolders != null)
                        {
                            plhld.setSupportGroup(firstHolders.getSupportGroup());
                        }
                    }
                    
                    Paste(ph);
                }
            }
        }

        #endregion

        #region IPasteTarget Members

        public bool IsPasteAvailable(IDataObject dataObject)
        {
            Placeholder ph =
                Editor.ClipboardHelper.GetData(dataObject, typeof (Placeholder)) as
                    Placeholder;
            PlaceholderDetachment pd =
                Editor.ClipboardHelper.GetData(dataObject, typeof (PlaceholderDetachment)) as
                    PlaceholderDetachment;

            return ph != null || pd != null;
        }

        /// <summary>
        /// Drag-and-drop and explicit paste. Pasted items get this collection's group, and
        /// detachment children keep their positions.
        /// </summary>
        public void PasteData(IDataObject dataObject, DragDropEffects action, Editor.DnDContext context)
        {

            Placeholder ph =
                Editor.ClipboardHelper.GetData(dataObject, typeof (Placeholder)) as
                    Placeholder;
            //In MultiPlayer mission
            int tmpArmyId = -1;
            // For multiplayer army composition, the selected army is switched to the drop target's
            // army for the paste and restored afterwards, but only when a context was given.
            if (Mission.ALLOW_NET_ARMY_COMPOSITION)
            {
                tmpArmyId = MissionEditor.EditorLogic.MissionSDI.Mission.SelectedArmyID;
                if (context != null)
                {
                    MissionEditor.Forms.MissionEditorControl.upateMPSelectedArmy(context.UnderlyingTreeNode);
                }
            }
            if (ph != null)
            {
                ph.setSupportGroup(this._supportGroup);
                Paste(ph);
            }
            else
            {
                ph =
                    Editor.ClipboardHelper.GetData(dataObject, typeof (PlaceholderDetachment)) as
                    PlaceholderDetachment;
                if (ph != null)
                {
                    ph.setSupportGroup(this._supportGroup);
                    Paste(ph);
                }
            }
            if (context != null && Mission.ALLOW_NET_ARMY_COMPOSITION)
            {
                MissionEditor.EditorLogic.MissionSDI.Mission.SelectedArmyID = tmpArmyId;
            } 
        }

        /// <summary>
        /// Clones against this mission so the clipboard object itself is never inserted, and
        /// repeated pastes give distinct placeholders.
        /// </summary>
        private void Paste(Placeholder placeholder)
        {
            if (placeholder != null)
            {
                placeholder = placeholder.ClonePlaceholder( _mission );

                Editor.Root.Instance.CmdEnv.Do(
                    new Command_MissionAddPlaceholder(_mission, placeholder),
                    true);
            }
        }

        #endregion

        #region IXmlObject Members

        /// <summary>
        /// Writes one "Placeholder" child element per entry, in list order.
        /// </summary>
        public void SaveToXml(XmlElement parentNode)
        {
            foreach (Placeholder ph in _placeholders)
            {
                XmlElement phNode = Editor.Xml.Xml.CreateNode(parentNode, "Placeholder");
                ph.SaveToXml(phNode);
            }
        }

        /// <summary>
        /// Appends to the existing list without clearing it. Each element is first read as a plain
        /// Placeholder to learn its classification; a "Detachment" element is then read again as a
        /// PlaceholderDetachment so its detachment data loads.
        /// </summary>
        public void LoadFromXml(XmlElement node)
        {
            XmlNodeList list =
                Editor.Xml.Xml.GetChildElementsByName(node, "Placeholder");
            foreach (XmlElement placeholderNode in list)
            {
                Placeholder ph = new Placeholder(_mission, _supportGroup);
                ph.LoadFromXml(placeholderNode);
                if (ph.Data.Classification.EqualsEgnoreCase("Detachment"))
                {
                    ph = new PlaceholderDetachment(_mission, _supportGroup);
                    ph.LoadFromXml(placeholderNode);
                }
                AddPlaceholder(ph);
            }

        }

        #endregion

        #region IGetTreeNode Members

        /// <summary>
        /// Consumes any forced title. The root is always checked and tagged with this collection,
        /// and child nodes take their checked state from each placeholder's Visible.
        /// </summary>
        public TreeNode GetTreeNode()
        {
            string nodeTitle = "Placeholders";
            if (_forcedTreeNodeName != null && _forcedTreeNodeName.Length > 0)
            {
                nodeTitle = _forcedTreeNodeName;
                _forcedTreeNodeName = null;
            }
            TreeNode root = new TreeNode(nodeTitle);
            root.Checked = true;
            root.Tag = this;

            foreach (Placeholder ph in _placeholders)
            {
                TreeNode node = new TreeNode(ph.GetTreeNodeTitle());
                node.Checked = ph.Visible;
                node.Tag = ph;
                root.Nodes.Add(node);

                if (ph is PlaceholderDetachment)
                {
                    PlaceholderDetachment placeholderDetachment = (PlaceholderDetachment) ph;
                    foreach (Placeholder plhld in placeholderDetachment.Children)
                    {
                        TreeNode cNode = new TreeNode(plhld.GetTreeNodeTitle());
                        cNode.Checked = plhld.Visible;
                        cNode.Tag = plhld;
                        node.Nodes.Add(cNode);
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// Applies only to the next GetTreeNode call; null or empty keeps the "Placeholders" title.
        /// </summary>
        public void forceTreeNodeName(string forcedName)
        {
            _forcedTreeNodeName = forcedName;
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Enumerates the live list, so adding or removing placeholders during enumeration makes
        /// the enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _placeholders.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Returns -1 when the placeholder is not in this collection.
        /// </summary>
        public int IndexOfThis(Placeholder placeholder)
        {
            return _placeholders.IndexOf(placeholder);
        }
    }
}
