/*
 * Holds a selection made of an integer ID and its string value. Both are resolved against variants
 * that a callback supplies on demand: a TreeView, a ListView or an ArrayList of IStringIdPair
 * items, depending on which constructor was used, as remembered in m_state. Setting ID looks up
 * the value and raises the before/after events. Setting Value looks up the ID by text and goes
 * through the ID setter. The nested Converter and Editor hook the type into a PropertyGrid: typed
 * text is applied to a clone, and the drop-down editor returns a clone holding the picked pair.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Editor
{
    /// <summary>
    /// These attributes make a PropertyGrid use the nested Converter for typed text and the nested
    /// Editor for the drop-down.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(StringIdVariant.Converter)), EditorAttribute(typeof(StringIdVariant.Editor), typeof(UITypeEditor))]
    public class StringIdVariant : ICloneable, IContextMenu
    {
        /// <summary>
        /// Пара из идентификатора и строки
        /// </summary>
        public class StringIdPair : IStringIdPair, ICloneable
        {
            public StringIdPair(int id, string value)
            {
                m_ID = id;
                m_Value = value;
            }

            /// <summary>
            /// Used only by Clone, which copies both fields into the fresh pair.
            /// </summary>
            private StringIdPair() { }
            object ICloneable.Clone()
            {
                return Clone();
            }

            public StringIdPair Clone()
            {
                StringIdPair dst = new StringIdPair();
                dst.m_ID = this.m_ID;
                dst.m_Value = this.m_Value;
                return dst;
            }

            /// <summary>
            /// The public fields hold the data; the ID and Value properties only read them for
            /// IStringIdPair.
            /// </summary>
            public int m_ID;
            public string m_Value;
            public int ID { get { return m_ID; } }
            public string Value { get { return m_Value; } }
        }

        public interface IStringIdPair
        {
            int ID { get; }
            string Value { get; }
        }

        /// <summary>
        /// -1 means no ID is known. Each mode's constructor fills in whichever of ID and value is
        /// missing by looking it up from the other.
        /// </summary>
        private int m_Id;
        private string m_Value;
        /// <summary>
        /// Read only in list-box mode, where it makes the editor sort the shown strings.
        /// </summary>
        private bool m_needSort;

        /// <summary>
        /// Set by the constructor to pick which handler the lookups, Clone and the editor use. NONE
        /// remains only after the private constructor, and Clone throws for it.
        /// </summary>
        private enum st { NONE = 0, TREE = 1, LIST_BOX = 2, LIST_VIEW = 3 }
        private st m_state = st.NONE;

        public delegate TreeView GetVariantsTreeViewHandler(object context);
        private GetVariantsTreeViewHandler m_GetVariantsTreeViewHandler;

        public delegate ListView GetVariantsListViewHandler(object context);
        private GetVariantsListViewHandler m_GetVariantsListViewHandler;

        public delegate ArrayList GetVariantsArrayListHandler(object context);
        private GetVariantsArrayListHandler m_GetVariantsArrayListViewHandler;

        /// <summary>
        /// Passed unchanged to the handler on every lookup, so the handler may return freshly built
        /// variants each time.
        /// </summary>
        private object m_Context;

        private ContextMenuDelegate OnContextMenuDelegate;

        /// <summary>
        /// Идентификатор по строке
        /// </summary>
        public int ID
        {
            get
            {
                return m_Id;
            }

            set
            {
                // Assigning the current ID does nothing, and no events fire. Any other ID, even
                // one with no matching variant, replaces m_Id and then m_Value through
                // UpdateValueByID.
                if (m_Id != value)
                {
                    m_Id = value;
                    UpdateValueByID(value);
                }
            }
        }

        /// <summary>
        /// Строковое значение
        /// </summary>
        public string Value
        {
            get
            {
                return m_Value;
            }

            set
            {
                if (m_Value != value)
                {
                    // m_Value is never set directly here: the text is resolved to a pair and the
                    // ID setter reloads the value. Example: with variants {1:"a", 2:"b"} and ID 1,
                    // setting "b" gives ID 2 and value "b". Setting "c" finds nothing, so ID
                    // becomes -1 and the value becomes whatever ID -1 resolves to, normally null.
                    IStringIdPair si = GetStringIdPairById(m_Id);
                    if (si.Value == null || (si.Value != null && si.Value != value))
                    {
                        IStringIdPair big = GetStringIdPairByValue(value);
                        ID = big.ID;
                    }
                }
            }
        }

        private void UpdateValueByID(int id)
        {
            // The before event gets the new text while m_Value still holds the old one; the after
            // event runs once it has been replaced. Both fire even when the text is unchanged, as
            // with two IDs sharing one value.
            IStringIdPair si = GetStringIdPairById(id);

            if (OnValueBeforeChange != null)
            {
                OnValueBeforeChange(this, si.Value);
            }
            m_Value = si.Value;
            if (OnValueAfterChange != null)
            {
                OnValueAfterChange(this, si.Value);
            }
        }

        /// <summary>
        /// Событие контекстного меню
        /// </summary>
        public event ContextMenuDelegate OnContextMenu
        {
            // Adding and removing subscribers is done under a lock on the instance, as in the
            // other custom event accessors below.
            add { lock (this) { OnContextMenuDelegate += value; } }
            remove { lock (this) { OnContextMenuDelegate -= value; } }

        }

        /// <summary>
        /// Делегат, который вызывается при изменении строки через деревья (списки и т.д.)
        /// </summary>
        /// <param name="sender">переменная</param>
        /// <param name="newValue">новое значение строки</param>
        public delegate void ValueChangedDelegate(StringIdVariant sender, string newValue);

        /// <summary>
        /// Деливейт, который вызывается при изменении строки - до изменения
        /// </summary>
        public event ValueChangedDelegate ValueBeforeChange
        {
            add { lock (this) { OnValueBeforeChange += value; } }
            remove { lock (this) { OnValueBeforeChange -= value; } }
        }

        private ValueChangedDelegate OnValueBeforeChange;

        /// <summary>
        /// Деливейт, который вызывается при изменении строки - после изменения
        /// </summary>
        public event ValueChangedDelegate ValueAfterChange
        {
            add { lock (this) { OnValueAfterChange += value; } }
            remove { lock (this) { OnValueAfterChange -= value; } }
        }

        /// <summary>
        /// Делегат, который формирует текст для переменной
        /// </summary>
        /// <param name="sender">переменная</param>
        public delegate string ToStringHandler(StringIdVariant sender);

        private ValueChangedDelegate OnValueAfterChange;

        /// <summary>
        /// Деливейт, который формирует текст для переменной
        /// </summary>
        public event ToStringHandler OnToString
        {
            add { lock (this) { OnToStringHandler += value; } }
            remove { lock (this) { OnToStringHandler -= value; } }
        }

        private ToStringHandler OnToStringHandler;

        private StringIdVariant() { }

        /// <summary>
        /// Tree mode. When both id and value are given, no lookup runs, so the caller must keep
        /// them consistent. Otherwise the handler is already called during construction.
        /// </summary>
        public StringIdVariant(object context, int id, string value, GetVariantsTreeViewHandler GetVariantsTree)
        {
            m_Context = context;
            m_Id = id;
            m_Value = value;
            m_GetVariantsTreeViewHandler = GetVariantsTree;
            m_state = st.TREE;

            if (m_Id == -1 && m_Value != null)
            {
                IStringIdPair si = GetStringIdPairByValue(m_Value);
                m_Id = si.ID;
            }

            if (m_Value == null && m_Id != -1)
            {
                IStringIdPair si = GetStringIdPairById(m_Id);
                m_Value = si.Value;
            }
        }

        public StringIdVariant(object context, int id, GetVariantsTreeViewHandler GetVariantsTree) : this(context, id, null, GetVariantsTree)
        {
        }

        public StringIdVariant(object context, string value, GetVariantsTreeViewHandler GetVariantsTree) : this(context, -1, value, GetVariantsTree)
        {
        }

        /// <summary>
        /// List-view mode: the variants are the Tags of ListViewItems that hold an IStringIdPair;
        /// other items are skipped.
        /// </summary>
        public StringIdVariant(object context, int id, string value, GetVariantsListViewHandler GetVariantsList)
        {
            m_Context = context;
            m_Id = id;
            m_Value = value;
            m_GetVariantsListViewHandler = GetVariantsList;
            m_state = st.LIST_VIEW;

            if (m_Id == -1 && m_Value != null)
            {
                IStringIdPair si = GetStringIdPairByValue(m_Value);
                m_Id = si.ID;
            }

            if (m_Value == null && m_Id != -1)
            {
                IStringIdPair si = GetStringIdPairById(m_Id);
                m_Value = si.Value;
            }
        }

        public StringIdVariant(object context, int id, GetVariantsListViewHandler GetVariantsList) : this(context, id, null, GetVariantsList)
        {
        }

        public StringIdVariant(object context, string value, GetVariantsListViewHandler GetVariantsList) : this(context, -1, value, GetVariantsList)
        {
        }

        /// <summary>
        /// Array-list mode: each element of the returned list is cast to IStringIdPair by the
        /// lookups' foreach, so every element must implement it.
        /// </summary>
        public StringIdVariant(object context, int id, string value, GetVariantsArrayListHandler GetVariantsArray, bool needSort)
        {
            m_Context = context;
            m_needSort = needSort;
            m_Id = id;
            m_Value = value;
            m_GetVariantsArrayListViewHandler = GetVariantsArray;
            m_state = st.LIST_BOX;

            if (-1 == m_Id && null != m_Value)
            {
                IStringIdPair si = GetStringIdPairByValue(m_Value);
                m_Id = si.ID;
            }

            if (null == m_Value && -1 != m_Id)
            {
                IStringIdPair si = GetStringIdPairById(m_Id);
                m_Value = si.Value;
            }
        }

        public StringIdVariant(object context, int id, GetVariantsArrayListHandler GetVariantsArray, bool needSort) : this(context, id, null, GetVariantsArray, needSort)
        {
        }

        public StringIdVariant(object context, string value, GetVariantsArrayListHandler GetVariantsArray, bool needSort) : this(context, -1, value, GetVariantsArray, needSort)
        {
        }

        /// <summary>
        /// A subscribed OnToString handler decides the text; otherwise the value is used, or an
        /// empty string when it is null.
        /// </summary>
        public override string ToString()
        {
            string str = "";
            if (OnToStringHandler != null)
            {
                str = OnToStringHandler(this);
            }
            else if (m_Value != null)
            {
                str = m_Value;
            }
            return str;
        }

        public IStringIdPair GetStringIdPairByValue(string value)
        {
            // Never returns null. With no handler or no match it returns a new pair with ID -1 and
            // a null value. Matching uses string equality and stops at the first hit, so duplicate
            // texts resolve to the earliest entry.
            IStringIdPair si = new StringIdPair(-1, null);

            if (st.TREE == m_state)
            {
                if (m_GetVariantsTreeViewHandler != null)
                {
                    TreeView treeView = m_GetVariantsTreeViewHandler(m_Context);
                    IStringIdPair temp = FindStringIdPairInTreeByValue(treeView, value);
                    if (temp != null)
                    {
                        si = temp;
                    }
                }
            }
            else if (st.LIST_BOX == m_state)
            {
                if (m_GetVariantsArrayListViewHandler != null)
                {
                    ArrayList list = m_GetVariantsArrayListViewHandler(m_Context);
                    foreach (IStringIdPair item in list)
                    {
                        if (value == item.Value)
                        {
                            si = item;
                            break;
                        }
                    }
                }
            }
            else if (st.LIST_VIEW == m_state)
            {
                if (m_GetVariantsListViewHandler != null)
                {
                    ListView listView = m_GetVariantsListViewHandler(m_Context);
                    foreach(ListViewItem item in listView.Items)
                    {
                        IStringIdPair pair = item.Tag as IStringIdPair;
                        if (pair != null)
                        {
                            if (value == pair.Value)
                            {
                                si = pair;
                                break;
                            }
                        }
                    }
                }
            }
            return si;
        }

        public IStringIdPair GetStringIdPairById(int id)
        {
            // Same search as the value lookup, keyed by ID, with the same -1/null result when
            // nothing matches.
            IStringIdPair si = new StringIdPair(-1, null);

            if (st.TREE == m_state)
            {
                if (m_GetVariantsTreeViewHandler != null)
                {
                    TreeView treeView = m_GetVariantsTreeViewHandler(m_Context);
                    IStringIdPair temp = FindStringIdPairInTreeById(treeView, id);
                    if (temp != null)
                    {
                        si = temp;
                    }
                }
            }
            else if (st.LIST_BOX == m_state)
            {
                if (m_GetVariantsArrayListViewHandler != null)
                {
                    ArrayList list = m_GetVariantsArrayListViewHandler(m_Context);
                    foreach (IStringIdPair item in list)
                    {
                        if (id == item.ID)
                        {
                            si = item;
                            break;
                        }
                    }
                }
            }
            else if (st.LIST_VIEW == m_state)
            {
                if (m_GetVariantsListViewHandler != null)
                {
                    ListView listView = m_GetVariantsListViewHandler(m_Context);
                    foreach (ListViewItem item in listView.Items)
                    {
                        IStringIdPair pair = item.Tag as IStringIdPair;
                        if (pair != null)
                        {
                            if (id == pair.ID)
                            {
                                si = pair;
                                break;
                            }
                        }
                    }
                }
            }

            return si;
        }

        private IStringIdPair FindStringIdPairInTreeByValue(TreeView treeView, string value)
        {
            IStringIdPair ret = null;
            foreach (TreeNode node in treeView.Nodes)
            {
                IStringIdPair temp = FindStringIdPairInTreeByValue(node, value);
                if (temp != null)
                {
                    ret = temp;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Pre-order depth-first search. A node whose Tag matches ends the descent; otherwise its
        /// children are searched in order. Nodes without an IStringIdPair tag are passed over, but
        /// their children are still searched.
        /// </summary>
        private IStringIdPair FindStringIdPairInTreeByValue(TreeNode node, string value)
        {
            IStringIdPair ret = null;

            IStringIdPair pair = node.Tag as IStringIdPair;
            if (pair != null && value == pair.Value)
            {
                ret = pair;
            }
            else
            {
                foreach (TreeNode cnode in node.Nodes)
                {
                    IStringIdPair temp = FindStringIdPairInTreeByValue(cnode, value);
                    if (temp != null)
                    {
                        ret = temp;
                        break;
                    }
                }
            }

            return ret;
        }

        private IStringIdPair FindStringIdPairInTreeById(TreeView treeView, int id)
        {
            IStringIdPair ret = null;
            foreach (TreeNode node in treeView.Nodes)
            {
                IStringIdPair temp = FindStringIdPairInTreeById(node, id);
                if (temp != null)
                {
                    ret = temp;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same traversal as the value search, comparing IDs instead of strings.
        /// </summary>
        private IStringIdPair FindStringIdPairInTreeById(TreeNode node, int id)
        {
            IStringIdPair ret = null;

            IStringIdPair pair = node.Tag as IStringIdPair;
            if (pair != null && id == pair.ID)
            {
                ret = pair;
            }
            else
            {
                foreach (TreeNode cnode in node.Nodes)
                {
                    IStringIdPair temp = FindStringIdPairInTreeById(cnode, id);
                    if (temp != null)
                    {
                        ret = temp;
                        break;
                    }
                }
            }

            return ret;
        }

        public StringIdVariant Clone()
        {
            // The clone is rebuilt by the current mode's constructor, sharing context and handler;
            // since both ID and value are passed, no lookup runs. Value-change and ToString
            // subscribers are copied, context-menu subscribers are not, so a clone's
            // GetContextMenu returns null until one subscribes.
            StringIdVariant clone = null;
            
            if (st.TREE == m_state)
            {
                clone = new StringIdVariant(m_Context, m_Id, m_Value, m_GetVariantsTreeViewHandler);
            }
            else if(st.LIST_BOX == m_state)
            {
                clone = new StringIdVariant(m_Context, m_Id, m_Value, m_GetVariantsArrayListViewHandler, m_needSort);
            }
            else if (st.LIST_VIEW == m_state)
            {
                clone = new StringIdVariant(m_Context, m_Id, m_Value, m_GetVariantsListViewHandler);
            }
            else
            {
                // Reached only in the NONE state, which only the private constructor leaves.
                throw new InvalidOperationException();
            }

            clone.OnValueAfterChange = this.OnValueAfterChange;
            clone.OnValueBeforeChange = this.OnValueBeforeChange;
            clone.OnToStringHandler = this.OnToStringHandler;
            return clone;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public ContextMenu GetContextMenu()
        {
            // Returns null when nobody subscribed. With several subscribers, the menu from the
            // last one invoked is returned.
            ContextMenu menu = null;

            if (OnContextMenuDelegate != null)
            {
                menu = OnContextMenuDelegate();
            }

            return menu;
        }

        internal class Converter : StringConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                // Accepting strings lets text typed into the grid cell reach ConvertFrom.
                if (sourceType == typeof(string))
                {
                    return true;
                }

                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // When the grid's current value is a StringIdVariant, the text goes to a clone
                    // through the Value setter, leaving the original untouched. Text that matches
                    // no variant therefore leads to ID -1 on the clone.
                    object cntxobj = global::Editor.ComponentModel.TypeDescriptorContext.GetValue(context, null);
                    if (cntxobj is StringIdVariant)
                    {
                        StringIdVariant smth = cntxobj as StringIdVariant;
                        string str = value as string;

                        StringIdVariant clone = smth.Clone();
                        clone.Value = str;

                        return clone;
                    }
                }

                // Other inputs, or a context value that is not a StringIdVariant, fall back to
                // StringConverter.
                return base.ConvertFrom(context, culture, value);
            }
        }

        public class Editor : UITypeEditor
        {
            /// <summary>
            /// Kept so that OnDoubleClick can close the drop-down that EditValue opened.
            /// </summary>
            private IWindowsFormsEditorService editorService;

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if (context != null && context.Instance != null && provider != null)
                {
                    this.editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                    if (this.editorService != null)
                    {
                        StringIdVariant si = value as StringIdVariant;
                        if (si != null)
                        {
                            if (st.TREE == si.m_state)
                            {
                                if (si.m_GetVariantsTreeViewHandler != null)
                                {
                                    TreeView tree = si.m_GetVariantsTreeViewHandler(si.m_Context);
                                    tree.DoubleClick += OnDoubleClick;
                                    // DropDownControl blocks until the drop-down closes, for
                                    // example after a double click, and the selection is read
                                    // afterwards.
                                    this.editorService.DropDownControl(tree);
                                    if (tree.SelectedNode != null)
                                    {
                                        IStringIdPair pair = tree.SelectedNode.Tag as IStringIdPair;
                                        if (pair != null)
                                        {
                                            // A clone is made only when the picked pair differs.
                                            // Going through the ID setter raises the copied
                                            // before/after events on the clone.
                                            if ((si.m_Id != pair.ID) || (si.m_Value != pair.Value))
                                            {
                                                StringIdVariant clone = si.Clone();
                                                clone.ID = pair.ID;
                                                value = clone;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (st.LIST_BOX == si.m_state)
                            {
                                if (si.m_GetVariantsArrayListViewHandler != null)
                                {
                                    ArrayList list = si.m_GetVariantsArrayListViewHandler(si.m_Context);
                                    // A new ListBox shows only the strings, so the pick is mapped
                                    // back through GetStringIdPairByValue, which calls the handler
                                    // again and takes the first pair with that text.
                                    ListBox lb = new ListBox();

                                    string[] ValuesArray = new string[list.Count];
                                    int i = 0;
                                    foreach (IStringIdPair pair in list)
                                    {
                                        ValuesArray[i++] = pair.Value;
                                    }

                                    if (si.m_needSort)
                                    {
                                        Array.Sort(ValuesArray);
                                    }

                                    lb.Items.AddRange(ValuesArray);
                                    lb.DoubleClick += OnDoubleClick;
                                    lb.Height = 250;
                                    this.editorService.DropDownControl(lb);
                                    if (lb.SelectedItems != null && lb.SelectedItems.Count > 0)
                                    {
                                        IStringIdPair pair = si.GetStringIdPairByValue(lb.SelectedItem.ToString());
                                        if (pair != null)
                                        {
                                            StringIdVariant clone = si.Clone();
                                            // Unlike tree mode, list-box and list-view picks set
                                            // the fields directly, so no value-change events fire.
                                            // A clone is returned even when the same item was
                                            // picked.
                                            clone.m_Id = pair.ID;
                                            clone.m_Value = pair.Value;
                                            value = clone;
                                        }
                                    }
                                }
                            }
                            else if (st.LIST_VIEW == si.m_state)
                            {
                                if (si.m_GetVariantsListViewHandler != null)
                                {
                                    ListView lw = si.m_GetVariantsListViewHandler(si.m_Context);
                                    lw.DoubleClick += OnDoubleClick;
                                    // Single selection, so only SelectedItems[0] is read.
                                    lw.MultiSelect = false;
                                    this.editorService.DropDownControl(lw);
                                    if (lw.SelectedItems != null && lw.SelectedItems.Count > 0)
                                    {
                                        IStringIdPair pair = lw.SelectedItems[0].Tag as IStringIdPair;
                                        if (pair != null)
                                        {
                                            StringIdVariant clone = si.Clone();
                                            clone.m_Id = pair.ID;
                                            clone.m_Value = pair.Value;
                                            value = clone;
                                        }                                        
                                    }
                                }
                            }
                        }
                    }
                }

                // The original object comes back when nothing was picked or the tag held no pair;
                // otherwise the clone does.
                return value;
            }

            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                if (context == null || context.Instance == null)
                {
                    return base.GetEditStyle(context);
                }

                // Drop-down style only when there is an instance, matching the check in EditValue.
                return UITypeEditorEditStyle.DropDown;
            }
            
            private void OnDoubleClick(object sender, EventArgs e)
            {
                if (this.editorService != null)
                {
                    this.editorService.CloseDropDown();
                }
            }
        }
    }
}
