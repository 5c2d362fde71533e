/*
 * Lets a property grid show a reference value as the display text of a row looked up in a
 * DataTable, and lets the user pick another row from a drop-down grid. IdString holds the key, the
 * displayed value, the table and the key and display column names, with an optional
 * IdStringCustomView for filter, sort, visible columns and custom text. Its Converter turns typed
 * text back into an IdString by cloning the property's current value and searching the table by
 * the display column. IdStringEditor shows the filtered and sorted rows in a BaseGrid and narrows
 * them as the user types. On a selection it builds a new IdString whose constructor reads the
 * display value back by key.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using Editor;
using Editor.ComponentModel;

namespace Editor.Utils
{
    /// <summary>
    /// Display settings shared by reference between an IdString and its clones: filter and sort are
    /// DataTable.Select expressions, columnsToShow and width choose visible grid columns, Name
    /// becomes the grid caption and toString replaces the text.
    /// </summary>
    public class IdStringCustomView
    {
        public string[] columnsToShow = null;
        /// <summary>
        /// Widths in the same order as columnsToShow; a column with no matching entry gets 60 in
        /// the editor.
        /// </summary>
        public int[] width = null;
        public string filter = null;
        public string sort = null;
        public string Name = null;
        public ToStringFunc toString = null;
        public string[] Prefixes = null;
    }

    #region IdString

    #region IdString
    //type converter for idstringclass
    //this class is used to convert strings into dropdown lists from a available list
    //it also supports displaying the click part of the dropdown list

    [TypeConverter(typeof(Converter)), EditorAttribute(typeof(IdStringEditor), typeof(UITypeEditor))]
	public class IdString : ICloneable
	{
        /// <summary>
        /// Converts only from string, and only with a descriptor context, because the result is
        /// built from the property's current value.
        /// </summary>
        public class Converter : TypeConverter
        {
            //check if we are converting from a string
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (context != null && sourceType == typeof(string))
                {
                    return true;
                }
                return false;
            }
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                //if nto set return an empty one

                if ("" == value.ToString())
                {
                    if (context != null)
                    {
                        IdString prop = (IdString)context.PropertyDescriptor.GetValue(context.Instance);
                        IdString FalseVal = prop.Clone();
                        FalseVal.id = -1;
                        FalseVal.value = "";
                        return FalseVal;
                    }
                    else
                    {
                        // With no context there is no current value to copy, so a copy of the
                        // shared Default is returned.
                        return IdString.Default.Clone();
                    }
                }
                else if (context != null)
                {
                    // The current property value supplies the table, columns and view; cloning
                    // leaves that value untouched.
                    IdString prop = (IdString)Editor.ComponentModel.TypeDescriptorContext.GetValue(context, null);
                    IdString Result = prop.Clone();
                    if (Result.table != null)
                    {
                        // find the string
                        string filter = Result.columnToShow + "='" + value.ToString().Replace("'", "''") + "'";
                        if (Result.view != null && Result.view.filter != null)
                        {
                            filter = filter + " And " + Result.view.filter;
                        }
                        DataRow[] rows = Result.table.Select(filter);
                        // When no row matches, the clone keeps the previous id and value, so
                        // unknown text reverts to the old selection.
                        if (rows.Length > 0)
                        {
                            DataRow r = rows[0];
                            Result.id = r[Result.columnID];
                            Result.value = r[Result.columnToShow];
                        }
                    }
                    else
                    {
                        // Without a table any text is taken as the value and the id stays as it
                        // was.
                        Result.value = value;
                    }
                    return Result;
                }
                // A non-empty string with no context yields null.
                return null;
            }
        }

		/// <summary>
		/// Key of the selected row, kept as object so int, string or other key types work; int -1
		/// or null means nothing is selected.
		/// </summary>
		public object id;
		public DataTable table;
		public object value;
        public string columnID;
        public string columnToShow;
        public IdStringCustomView view = null;

        /// <summary>
        /// Carried through Clone and onto the new value the editor builds.
        /// </summary>
        public int idForUpdate = -1;
  
		public IdString(object oValue)
		{
			value = oValue;
		}

		public IdString(object id, object oValue)
		{
			this.id = id;
			value = oValue;
		}

        public IdString(object id, DataTable Available, string columnID, string columnToShow)
		{
            init(id, Available, columnID, columnToShow);
		}

        /// <summary>
        /// The filter only narrows the converter's search and the editor's rows; init's lookup by
        /// key ignores it.
        /// </summary>
        public IdString(object id, DataTable Available, string columnID, string columnToShow, string filter)
		{
            view = new IdStringCustomView();
            view.filter = filter;
            init(id, Available, columnID, columnToShow);
        }

        /// <summary>
        /// Stores the key and columns, then sets value from the first row whose columnID equals id,
        /// e.g. columnID ID and id 5 give the filter ID = 5.
        /// </summary>
        private void init(object id, DataTable Available, string columnID, string columnToShow)
        {
            this.id = id;
            table = Available;
            this.columnID = columnID;
            this.columnToShow = columnToShow;
            // Only the local parameter is cleared, so this.id stays -1 while the lookup is skipped
            // and value becomes "".
            if (id is int && (int)id == -1) id = null;
            if (id != null && id != DBNull.Value)
            {
                string filter = "";
                if (id is int)
                {
                    filter = columnID + " = " + id;
                }
                else if (id is string)
                {
                    filter = columnID + " = '" + ((string)id).Replace("'", "''") + "'";
                }
                else if ("" == filter)
                {
                    // Other key types are formatted with the invariant culture so that numbers
                    // read the same in the expression on any locale.
                    filter = columnID + " = " + Convert.ToString(id, System.Globalization.CultureInfo.InvariantCulture);
                }
                // Select errors are logged and leave value unset; if no row matches, value also
                // stays unset and ToString gives "".
                try
                {
                    DataRow[] rows = table.Select(filter);
                    if (rows.Length > 0)
                    {
                        DataRow r = rows[0];
                        value = r[columnToShow];
                    }
                }
                catch (OleDbException e)
                {
                    string s = String.Format("{0}\nSelect from table {1} filter= {2} failed", e, table.TableName, filter);
                    Log.WriteLog(s, "Error", true);
                }
                catch (SyntaxErrorException e)
                {
                    string s = String.Format("{0}\nSelect from table {1} filter= {2} failed", e, table.TableName, filter);
                    Log.WriteLog(s, "Error", true);
                }
                
            }
            else
            {
                value = "";
            }
        }

        /// <summary>
        /// Id -1 with a null value, so ToString gives ""; the converter hands out clones rather
        /// than this shared instance.
        /// </summary>
        public static IdString Default = new IdString(-1, null);
		
		/// <summary>
		/// A view's toString takes priority over the stored value.
		/// </summary>
		public override string ToString()
		{
            if (view != null && view.toString != null)
                return view.toString(this);
			if (value!=null)
				return value.ToString();
			else
				return "";
		}
		
		public static implicit operator string (IdString obj)
		{
			return obj.ToString();
		}

        /// <summary>
        /// Keys that are not int, such as string keys or DBNull, convert to -1.
        /// </summary>
        public static implicit operator int(IdString obj)
        {
            if (obj.id is int)
                return (int)obj.id;
            return -1;
        }

		public void Set(string str)
		{
			value = str;
		}
		//used for export to save space
		public int GetID()
		{	
			if (id is int)
				return (int)id;
			else
				return -1;
		}

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// The string value gets a copy, but table and view are shared by reference, so changing
        /// the view through one clone changes it for every clone.
        /// </summary>
        public IdString Clone() {
            IdString result = new IdString(null);

            result.id = id;
            result.value = value;
            if (value is string)
            {
                result.value = String.Copy((string)(value));
            }
            result.table = table;
            result.view = view;
            result.idForUpdate = idForUpdate;
            result.columnID = columnID;
            result.columnToShow = columnToShow;

            return result;
        }


	}


	#endregion

	#region IdString Editor

    /// <summary>
    /// The fields below are set anew by each EditValue call and read by the grid's event handlers
    /// while the drop-down is open.
    /// </summary>
    public class IdStringEditor : UITypeEditor
    {
        protected string Filter = "";

        private IWindowsFormsEditorService edSvc = null;

        protected object curObj = null;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                edSvc = (IWindowsFormsEditorService)provider.
                    GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null && value is IdString)
                {
                    IdString s = (IdString)value;
                    curObj = s;
                    Filter = "";


                    Windows.Forms.BaseGrid Grid = new Windows.Forms.BaseGrid();

                    Grid.KeyPress += new KeyPressEventHandler(grid_KeyPress);
                    Grid.KeyDown += new KeyEventHandler(grid_KeyDown);
                    // When s.view exists, the default sort is written into it, so it stays on the
                    // shared view and its clones.
                    IdStringCustomView customView = s.view;
                    if (s.columnToShow != null) {
                        if (customView == null) {
                            customView = new IdStringCustomView();
                        }
                        if (customView.sort == null) {
                            customView.sort = s.columnToShow + " Asc";
                        }
                    }
                    // Selected rows are imported into an empty copy of the table's schema so
                    // filtering and sorting never touch the source table; when columnToShow is set
                    // this path always runs because a sort was just assigned.
                    if (customView != null && (customView.filter != null || customView.sort != null))
                    {
                        DataRow[] rows = s.table.Select(customView.filter, customView.sort);
                        DataTable new_DataTable = s.table.Clone();
                        foreach (DataRow row in rows)
                        {
                            new_DataTable.ImportRow(row);
                        }
                        Grid.DataTable = new_DataTable;
                    }
                    else
                    {
                        Grid.DataTable = s.table;
                    }
                    // Every column is hidden first, then only the wanted ones get a width.
                    for (int i = 0; i < Grid.ColumnWidth.Length; i++)
                    {
                        Grid.ColumnWidth[i] = 0;
                    }
                    if (customView != null && customView.columnsToShow != null)
                    {
                        Grid.Width = 0;
                        //only show what the user wants
                        for (int i = 0; i < customView.columnsToShow.Length; i++)
                        {
                            if (customView.width != null && i < customView.width.Length)
                            {
                                Grid.ColumnWidth[s.table.Columns.IndexOf(customView.columnsToShow[i])] = customView.width[i];
                                Grid.Width += customView.width[i];
                            }
                            else
                            {
                                Grid.ColumnWidth[s.table.Columns.IndexOf(customView.columnsToShow[i])] = 60;
                                Grid.Width += 60;
                            }
                        }
                    }
                    else if (s.columnToShow != null)
                    {
                        // Without a column list only the display column is shown, 800 wide.
                        Grid.ColumnWidth[s.table.Columns.IndexOf(s.columnToShow)] = 800;
                    }
                    if (customView != null && customView.Name != null)
                    {
                        Grid.Caption = customView.Name;
                    }
                    else if (s.table != null)
                    {
                        Grid.Caption = s.table.TableName;
                    }
                    if (s.columnToShow != null)
                    {
                        // With columnToShow set, the grid holds the copied table, so only the copy
                        // becomes read-only.
                        Grid.DataTable.Columns[s.columnToShow].ReadOnly = true;
                    }
                    Grid.DoubleClick += new EventHandler(ValueChanged);

                    // Blocks until the drop-down closes; a double-click closes it through
                    // ValueChanged.
                    edSvc.DropDownControl(Grid);

                    if (Grid.SelectedItem != null)
                    {
                        object ID = Grid.SelectedItem[s.columnID];
                        if (ID != s.id) //if the type has been changed then return a new one with the data
                        {
                            IdString NewVal = null;
                            if (s.view != null && s.view.filter != null)
                            {
                                // A new IdString runs init, which reads the display value for the
                                // chosen key from the table; the view and idForUpdate are carried
                                // over.
                                NewVal = new IdString(ID, s.table, s.columnID, s.columnToShow, s.view.filter);
                                NewVal.view = s.view;
                            }
                            else
                            {
                                NewVal = new IdString(ID, s.table, s.columnID, s.columnToShow);
                                NewVal.view = s.view;
                            }
                            NewVal.idForUpdate = s.idForUpdate;

                            return NewVal; //make a new and return it
                        }
                    }
                }
            }
            // Returned unchanged when nothing was picked, the key matched, or no editor service or
            // IdString was available.
            return value; //if value is not an idstring then send it back
        }

		//this class handles the style of editing eg this one has a dropdown seizable window
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			if (context!=null && context.Instance!=null) 
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}

		private void ValueChanged(object sender, EventArgs e)
		{
			if (edSvc!=null)
				edSvc.CloseDropDown();
		}

        protected void grid_KeyPress(object sender, KeyPressEventArgs e)
        {
            Windows.Forms.BaseGrid Grid = (Windows.Forms.BaseGrid)sender;
            // Letters, digits and a few symbols extend the typed text, which is matched anywhere
            // in the display column through % wildcards and shown as the caption.
            if (Char.IsLetterOrDigit(e.KeyChar) || e.KeyChar == '\\' || e.KeyChar == '_' || e.KeyChar == '(' || e.KeyChar == ')')
            {
                Filter += e.KeyChar;
                string filter;
                if (curObj is IdString)
                    filter = ((IdString)curObj).columnToShow + " LIKE '%" + Filter + "%'";
                else
                    filter = Grid.DataTable.Columns[0].ColumnName + " LIKE '%" + Filter + "%'";
                Grid.SetFilter(filter);
                Grid.Caption = Filter;
            }
        }
        protected void grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                Windows.Forms.BaseGrid Grid = (Windows.Forms.BaseGrid)sender;
                if (Filter.Length > 0)
                {
                    // Delete or Backspace drops the last typed character and rebuilds the filter
                    // as a prefix match with a trailing *; with nothing typed the keys do nothing.
                    Filter = Filter.Substring(0, Filter.Length - 1);

                    string filter;
                    if (curObj is IdString)
                        filter = ((IdString)curObj).columnToShow + " LIKE '" + Filter + "*'";
                    else
                        filter = Grid.DataTable.Columns[0].ColumnName + " LIKE '" + Filter + "*'";

                    Grid.SetFilter(filter);
                    Grid.Caption = Filter;
                }
            }
        }
    }
	#endregion

    #endregion
}
