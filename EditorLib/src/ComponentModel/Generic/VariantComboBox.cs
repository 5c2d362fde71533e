/*
 * Holds one choice out of a list of integer id and string pairs that a caller-supplied handler
 * builds from a context object, and lets a WinForms property grid edit that choice. The id and the
 * string value are kept in step: setting either one finds the other by a linear search over a
 * freshly fetched list, and a real id change raises ValueBeforeChange and then ValueAfterChange.
 * The nested Editor shows the strings in a drop-down list. Both the Editor and the nested
 * Converter turn a chosen string into a new instance through CreateFromString, which clones the
 * current one. An id of -1 with a null value marks that no pair matched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Editor.ComponentModel.Generic
{
    /// <summary>
    /// ICloneable is implemented explicitly so that the public Clone can return the typed instance.
    /// </summary>
    class VariantComboBox<TContext> : ICloneable where TContext : class
    {
        #region Delegates Declarations
        /// <summary>
        /// Returns the full variant list for a context. It is called again on every lookup, so the
        /// list may change between calls, and its order decides which pair wins when keys or values
        /// repeat.
        /// </summary>
        public delegate List<KeyValuePair<int, String>> GetVariantsListHandler(TContext Context);
        public delegate String ToStringHandler(VariantComboBox<TContext> sender);
        public delegate void ValueChangedDelegate(VariantComboBox<TContext> sender, String newValue);
        #endregion

        #region Members
        int m_Id;
        String m_Value;
        TContext m_Context;
        /// <summary>
        /// Read only by the Editor, to sort the displayed strings; the pairs and their ids are
        /// never reordered.
        /// </summary>
        bool m_needSort;
        #endregion

        #region Events
        /// <summary>
        /// When this handler is null, every lookup returns (-1, null) and the Editor shows no list.
        /// </summary>
        GetVariantsListHandler m_GetVariantsListHandler;
        public event ContextMenuDelegate OnContextMenu;
        public event ValueChangedDelegate ValueBeforeChange;
        public event ValueChangedDelegate ValueAfterChange;
        public event ToStringHandler OnToString;
        #endregion

        #region Properties
        public int ID
        {
            get
            {
                return m_Id;
            }
            set
            {
                // An equal id returns early, so assigning the same id raises no events.
                if (m_Id != value)
                {
                    m_Id = value;
                    UpdateValueByID(value);
                }
            }
        }
        public String Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // The value is never stored directly: it is mapped to an id and the ID setter
                // stores the value. Example: with list {(1,"A"),(2,"B")} and id 1, setting "B"
                // finds key 2, and ID then updates m_Value and raises both events. A string that
                // is not in the list resolves to id -1, so the value becomes null, unless the id
                // was already -1, in which case nothing changes.
                if (!String.Equals(m_Value, value))
                {
                    KeyValuePair<int, String> curr = GetPairById(m_Id);
                    if (curr.Value == null || !curr.Value.Equals(value))
                    {
                        KeyValuePair<int, String> newone = GetPairByValue(value);
                        ID = newone.Key;
                    }
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Both handlers receive the new string. ValueBeforeChange runs while m_Value still holds
        /// the old string, although m_Id already holds the new id.
        /// </summary>
        void UpdateValueByID(int id)
        {
            KeyValuePair<int, String> KeyValuePair = GetPairById(id);
            if (ValueBeforeChange != null)
            {
                ValueBeforeChange(this, KeyValuePair.Value);
            }
            m_Value = KeyValuePair.Value;
            if (ValueAfterChange != null)
            {
                ValueAfterChange(this, KeyValuePair.Value);
            }
        }
        private VariantComboBox()
        {

        }
        public VariantComboBox(TContext context, int id, String value, GetVariantsListHandler GetVariantsArray, bool needSort)
        {
            m_Context = context;
            m_needSort = needSort;
            m_Id = id;
            m_Value = value;
            m_GetVariantsListHandler = GetVariantsArray;
            // Whichever of id and value is missing is derived from the other, and no events are
            // raised. Example: id -1 and value "B" with list {(2,"B")} gives m_Id 2. When both are
            // given, they are stored as they are, without checking that they match.
            if (-1 == m_Id && m_Value != null)
            {
                KeyValuePair<int, String> kv = GetPairByValue(m_Value);
                m_Id = kv.Key;
            }
            if (m_Value == null && -1 != m_Id)
            {
                KeyValuePair<int, String> kv = GetPairById(m_Id);
                m_Value = kv.Value;
            }
        }
        public VariantComboBox(TContext context, int id, GetVariantsListHandler GetVariantsArray, bool needSort)
            : this(context, id, null, GetVariantsArray, needSort)
        {
        }
        public VariantComboBox(TContext context, String value, GetVariantsListHandler GetVariantsArray, bool needSort)
            : this(context, -1, value, GetVariantsArray, needSort)
        {
        }
        /// <summary>
        /// A subscribed OnToString handler supplies the text; otherwise the current value is used,
        /// or an empty string when it is null.
        /// </summary>
        public override string ToString()
        {
            String retValue = "";
            if (OnToString != null)
            {
                retValue = OnToString(this);
            }
            else
            {
                if (m_Value != null)
                {
                    retValue = m_Value.ToString();
                }
            }
            return retValue;
        }
        public KeyValuePair<int, String> GetPairByValue(String value)
        {

            KeyValuePair<int, String> retValue = new KeyValuePair<int, string>(-1,null);
            if (m_GetVariantsListHandler != null)
            {
                List<KeyValuePair<int, String>> Variants = m_GetVariantsListHandler(m_Context);
                foreach (KeyValuePair<int, String> KeyValuePair in Variants)
                {
                    // Uses ordinal string equality, so the match is case-sensitive and the first
                    // matching pair wins.
                    if (value == KeyValuePair.Value)
                    {
                        retValue = KeyValuePair;
                        break;
                    }
                }
            }
            return retValue;
        }
        public KeyValuePair<int, String> GetPairById(int id)
        {
            KeyValuePair<int, String> retValue= new KeyValuePair<int, string>(-1,null);
            if (m_GetVariantsListHandler != null)
            {
                List<KeyValuePair<int, String>> Variants = m_GetVariantsListHandler(m_Context);
                foreach (KeyValuePair<int, String> KeyValuePair in Variants)
                {
                    if (id == KeyValuePair.Key)
                    {
                        retValue = KeyValuePair;
                        break;
                    }
                }
            }
            return retValue;
        }
        /// <summary>
        /// The clone keeps the old context, handler and subscribers. Its id and value are written
        /// to the fields directly, bypassing the properties, so no change events fire. A string
        /// that is not in the list gives id -1 and a null value.
        /// </summary>
        static VariantComboBox<TContext> CreateFromString(VariantComboBox<TContext> OldVariant, String StringValue)
        {
            VariantComboBox<TContext> variant = OldVariant.Clone();
            KeyValuePair<int, String> KeyValuePair = OldVariant.GetPairByValue(StringValue);
            if (!KeyValuePair.Equals(null))
            {
                variant.m_Id = KeyValuePair.Key;
                variant.m_Value = KeyValuePair.Value;
            }
            return variant;
        }
        /// <summary>
        /// Goes through the full constructor with both id and value set, so no lookups run.
        /// OnContextMenu subscribers are not copied.
        /// </summary>
        public VariantComboBox<TContext> Clone()
        {
            VariantComboBox<TContext> retVal = new VariantComboBox<TContext>(m_Context, m_Id, m_Value, m_GetVariantsListHandler, m_needSort);
            retVal.ValueAfterChange = ValueAfterChange;
            retVal.ValueBeforeChange = ValueBeforeChange;
            retVal.OnToString = OnToString;
            return retVal;
        }
        object ICloneable.Clone()
        {
            return Clone();
        }
        /// <summary>
        /// Returns null when no handler is subscribed to OnContextMenu.
        /// </summary>
        public ContextMenu GetContextMenu()
        {
            ContextMenu retValue = null;
            if (OnContextMenu != null)
            {
                retValue = OnContextMenu();
            }
            return retValue;
        }
        #endregion

        #region Internal Types

        /// <summary>
        /// Lets a property grid accept typed text. A string becomes a clone of the current object
        /// with the matching id, via CreateFromString; any other input falls back to
        /// StringConverter.
        /// </summary>
        internal class Converter : StringConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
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
                    object localContext = TypeDescriptorContext.GetValue(context, null);
                    if (localContext is StringIdVariant)
                    {
                        VariantComboBox<TContext> variant = localContext as VariantComboBox<TContext>;
                        string str = value as string;
                        VariantComboBox<TContext> v = VariantComboBox<TContext>.CreateFromString(variant, str);
                        return v;
                    }
                }
                return base.ConvertFrom(context, culture, value);
            }
        }



        public class Editor : UITypeEditor
        {
            /// <summary>
            /// Kept in a field so that OnDoubleClick can close the drop-down that EditValue opened.
            /// </summary>
            IWindowsFormsEditorService editorService;

            /// <summary>
            /// Returns the incoming value unchanged when the context, the service or the list
            /// handler is missing, or when nothing is selected.
            /// </summary>
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if (context != null && context.Instance != null && provider != null)
                {
                    editorService =
                        (IWindowsFormsEditorService)provider.GetService(
                        typeof(IWindowsFormsEditorService));

                    if (editorService != null)
                    {
                        VariantComboBox<TContext> Variant = value as VariantComboBox<TContext>;
                        if (Variant != null)
                        {
                            if (Variant.m_GetVariantsListHandler != null)
                            {
                                List<KeyValuePair<int, String>> Variants = Variant.m_GetVariantsListHandler(Variant.m_Context);
                                ListBox lb = new ListBox();

                                String[] strings = new String[Variants.Count];

                                int iCounter = 0;
                                foreach (KeyValuePair<int, String> KeyValuePair in Variants)
                                {
                                    strings[iCounter++] = KeyValuePair.Value;
                                }

                                // Sorting reorders only the displayed strings. The choice is
                                // mapped back to an id by its string, so when strings repeat, the
                                // id of the first matching pair in the list is taken.
                                if (Variant.m_needSort)
                                {
                                    Array.Sort(strings);
                                }

                                lb.Items.AddRange(strings);

                                lb.DoubleClick += new EventHandler(OnDoubleClick);
                                lb.Height = 250;
                                // Blocks until the drop-down closes, either by a double-click or
                                // by the grid dismissing it; the selection is read after that.
                                editorService.DropDownControl(lb);

                                if (lb.SelectedItems != null && lb.SelectedItems.Count > 0)
                                {
                                    String str = lb.SelectedItem.ToString();
                                    value = VariantComboBox<TContext>.CreateFromString(Variant, str);
                                }
                            }
                        }
                    }
                }
                return value;
            }

            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                if (context != null && context.Instance != null)
                {
                    return UITypeEditorEditStyle.DropDown;
                }
                return base.GetEditStyle(context);
            }

            private void OnDoubleClick(object sender, EventArgs e)
            {
                if (editorService != null)
                {
                    editorService.CloseDropDown();
                }
            }
        }
        #endregion
    }
}
