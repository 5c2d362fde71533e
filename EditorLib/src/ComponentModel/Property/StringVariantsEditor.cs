/*
 * Drop-down property-grid editor that shows a filterable one-column grid of allowed values and
 * writes the picked value back. EditValue collects the values in one of three ways, tried in turn:
 * the intersection across a multi-object selection, the edited value when it is an IVariant, or
 * the StringVariant itself when its own Value property is edited. It then opens a BaseGrid through
 * the editor service and blocks until the drop-down closes. The fields carry state from EditValue
 * to the grid's key and double-click handlers for the time the drop-down is open. The choice is
 * assigned through IValue, and the result is cloned so the grid receives a new object.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Data;
using Editor.Xml;
using Editor.Windows.Forms;
using System.Windows.Forms;

namespace Editor.ComponentModel.Property
{
	/// <summary>
	/// Drop-down editor that lets the user pick a value from a list of variants.
	/// </summary>
    public class StringVariantsEditor : UITypeEditor
    {
		/// <summary>
		/// Set on each EditValue call so that grid_DoubleClick can close the drop-down it opened.
		/// </summary>
		private IWindowsFormsEditorService edSvc = null;
        /// <summary>
        /// The text typed so far, used as the LIKE pattern; it is reset each time a drop-down
        /// opens.
        /// </summary>
        private string rowFilter = "";
        /// <summary>
        /// The target that the selection is written to: a single IVariant/IValue object or the
        /// array of selected objects.
        /// </summary>
        private object curObj = null;

		/// <summary>
		/// Контекстный редактор
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
        /// <param name="value"></param>
		/// <returns></returns>

        
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IList srcValue = null;
            bool bHandled = false;

            #region activate drop-down-list...
            // Without a context, an instance and a provider, the value is returned untouched.
            if (context != null && context.Instance != null && provider != null)
            {

                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null)
                {
                    // process options from multiple objects;

                    if (context.Instance is Array &&
                        ( context.PropertyDescriptor.ComponentType != context.Instance.GetType()))
                    {
                        // An array whose type differs from the property's component type marks a
                        // multi-object selection in the grid.
                        curObj = context.Instance;
                        object[] objects = (object[])context.Instance;
                        if (objects.Length > 0)
                        {
                            ArrayList values = new ArrayList();
                            for(int i = 0; i < objects.Length; i++)
                            {
                                object obj = objects[i];
                                // The property is looked up by name on the component type and read
                                // from each selected object through reflection.
                                PropertyInfo pinf = context.PropertyDescriptor.ComponentType
                                    .GetProperty(context.PropertyDescriptor.Name);
                                object val = pinf.GetValue(obj, null);
                                if(val is IVariant)
                                {
                                    IVariant variantHandler = (IVariant)val;
                                    // The first object seeds the list, and every later one narrows
                                    // it; for example, {A,B,C} and then {B,C,D} leave {B,C}.
                                    // Objects whose property is not an IVariant are skipped.
                                    if (i == 0)
                                        values.AddRange(variantHandler.Variants());
                                    else
                                        IntersectLists(values, variantHandler.Variants());
                                }
                            }
                            // An empty intersection leaves srcValue null, so the single-object
                            // paths below are tried next.
                            if (values.Count > 0)
                                srcValue = values;
                        }
                    }

                    // single object processing;
                    if (srcValue == null && value is IVariant)
                    {
                        curObj = value;
                        IVariant variantHandler = (IVariant)value;
                        srcValue = variantHandler.Variants();
                    }
                    if (srcValue == null && context.Instance is StringVariant 
                        && context.PropertyDescriptor.Name == "Value")
                    {
                        // Covers editing StringVariant.Value directly, where the value itself is a
                        // string and only the instance has variants.
                        curObj = context.Instance;
                        srcValue = (context.Instance as StringVariant).Variants();
                    }
                    if (srcValue != null)
                    {
                        rowFilter = "";
                        BaseGrid grid = new BaseGrid();
                        grid.KeyPress += new KeyPressEventHandler(grid_KeyPress);
                        grid.KeyDown += new KeyEventHandler(grid_KeyDown);
                        grid.DoubleClick += new EventHandler(grid_DoubleClick);
                        // The column is named "variants", and the key handlers build their filters
                        // on that column.
                        DataTable table = CreateEnumTable(context.PropertyDescriptor.Name, "variants", srcValue);
                        grid.DataTable = table;

                        grid.Width = 200;
                        grid.Height = 250;
                        grid.ColumnWidth[0] = 200;
                        grid.SizeColumnsToContent();
                        // DropDownControl does not return until CloseDropDown is called (for
                        // example, on a double-click) or the drop-down is dismissed.
                        edSvc.DropDownControl(grid);       // block execution;
                        // When nothing is selected, bHandled stays false and the original value is
                        // returned without cloning.
                        if (grid.SelectedItem != null)
                        {
                            bHandled = true;
                            // возвращается первое значение (первый столбец)
                            String selected = grid.SelectedItem[0].ToString();
                            if (curObj is IValue) // конкретное значение
                            {
                                IValue obj = (IValue)curObj;
                                obj.Value = selected;
                            }
                            else if (curObj is Array) // обработка массива объектов
                            {
                                // For a multi-selection, the same string is written to the
                                // property of each selected object whose value is an IValue.
                                foreach (Object obj in (object[])curObj)
                                {
                                    PropertyInfo pinf = context.PropertyDescriptor.ComponentType
                                        .GetProperty(context.PropertyDescriptor.Name);
                                    object val = pinf.GetValue(obj, null);
                                    if (val is IValue)
                                    {
                                        (val as IValue).Value = selected;
                                    }
                                }

                            }
                        }
                    }
                }
            }

            #endregion
            // Cloning after a write gives the property grid a new reference to commit.
            if (bHandled && value is ICloneable)
                value = ((ICloneable)value).Clone();
            return value;
        }

        /// <summary>
        /// Uses the drop-down style whenever an instance is present; otherwise the base style
        /// applies.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }

        /// <summary>
        /// Closing the drop-down makes the blocked DropDownControl call in EditValue return with
        /// the current selection.
        /// </summary>
        private void grid_DoubleClick(object sender, EventArgs e)
        {
            if (edSvc != null)
                edSvc.CloseDropDown();
        }

        /// <summary>
        /// Only letters, digits, '\', '_', '(' and ')' extend the filter; typing "a" and then "b"
        /// gives "variants LIKE '%ab%'", a substring match, and the caption shows "ab".
        /// </summary>
        private void grid_KeyPress(object sender, KeyPressEventArgs e)
        {
            BaseGrid grid = (BaseGrid)sender;
            if (Char.IsLetterOrDigit(e.KeyChar) || e.KeyChar == '\\' ||
                e.KeyChar == '_' || e.KeyChar == '(' || e.KeyChar == ')')
            {
                rowFilter += e.KeyChar;
                String criteria;
                if (curObj is StringVariant)
                    criteria = grid.DataTable.Columns[0].ColumnName + " LIKE '%" + rowFilter + "%'";
                else
                    criteria = grid.DataTable.Columns[0].ColumnName + " LIKE '%" + rowFilter + "%'";
                grid.SetFilter(criteria);
                grid.Caption = rowFilter;
            }
        }

        /// <summary>
        /// Delete and Backspace both drop the last typed character; for example, "ab" becomes "a".
        /// After the last character is removed the pattern is '%%', which matches every row.
        /// </summary>
        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                BaseGrid grid = (BaseGrid)sender;
                if (rowFilter.Length > 0)
                {
                    rowFilter = rowFilter.Substring(0, rowFilter.Length - 1);
                    String criteria;
                    if (curObj is StringVariant)
                        criteria = grid.DataTable.Columns[0].ColumnName + " LIKE '%" + rowFilter + "%'";
                    else
                        criteria = grid.DataTable.Columns[0].ColumnName + " LIKE '%" + rowFilter + "%'";
                    grid.SetFilter(criteria);
                    grid.Caption = rowFilter;
                }
            }
        }

        /// <summary>
        /// Removes from res every item that IndexOf cannot find in value. It walks backward so
        /// RemoveAt does not shift the indices still to be checked.
        /// </summary>
        public void IntersectLists(IList res, IList value)
        {
            for (int index = res.Count - 1; index >= 0; index--)
            {
                if (value.IndexOf(res[index]) < 0)
                    res.RemoveAt(index);
            }
        }
        #region table/xml

        /// <summary>
        /// Builds a one-column table with an object-typed column holding one row per value; a null
        /// collection gives an empty table.
        /// </summary>
        private static DataTable CreateEnumTable(string tableName, string columnName, ICollection values)
        {
            DataTable table = new DataTable(tableName);
            DataColumn c;
            c = new DataColumn();
            c.DataType = typeof(object); // будет автоматически преобразовано к нужному типу
            c.ColumnName = columnName;
            table.Columns.Add(c);

            if (values != null)
            {
                DataRow r;
                foreach (object o in values)
                {
                    r = table.NewRow();
                    r[0] = o;
                    table.Rows.Add(r);
                }
            }
            return table;
        }

        #endregion


    }
}
