/*
 * Shows the variants of an IVariant<T> property as a drop-down grid in a property grid and writes
 * the chosen row back. When several objects are selected, the list offered is the intersection of
 * each object's variants, read by reflection through the property's name; otherwise the value
 * passed in supplies the list. Typed letters, digits and a few symbols build a LIKE filter on the
 * grid, and Delete or Backspace trims it. A double-click closes the drop-down. The instance fields
 * carry state from EditValue to the key and mouse handlers during one drop-down session.
 */
namespace Editor.ComponentModel.Generic
{
	using System;
	using System.Windows.Forms.Design;
	using System.Drawing.Design;
	using System.Collections.Generic;
	using Editor.Windows.Forms;
	using System.Data;

	public class VariantsEditor<T> : UITypeEditor
	{
		/// <summary>
		/// Kept so that grid_DoubleClick can close the drop-down this editor opened.
		/// </summary>
		private IWindowsFormsEditorService edSvc;
		/// <summary>
		/// Text typed so far; reset to empty each time a drop-down opens.
		/// </summary>
		string rowFilter = "";
		/// <summary>
		/// The target being edited: the array of selected objects in multi-selection, otherwise the
		/// variant value itself. It is not reset between calls.
		/// </summary>
		private object curObj = null;
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			bool changed = false;
			if ((context != null) && (context.Instance != null) && (provider != null))
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null)
				{
                    IList<T> variants = null;

					// In multi-selection the property grid hands over the selected components as
					// an array.
					if (context.Instance is Array)
					{						
						curObj = context.Instance;
                        object[] insts = (object[])context.Instance;
                        if (insts.Length > 0)
                        {
                            List<T> newVariants = new List<T>();
                            for (int i = 0; i < insts.Length; i++)
                            {
                                object obj = insts[i];
                                // Reads the same property from each component by reflection, using
                                // the descriptor's component type and name.
                                object curEditedObj = context.PropertyDescriptor.ComponentType.GetProperty(context.PropertyDescriptor.Name).GetValue(obj, null);
                                if (curEditedObj is IVariant<T>)
                                {
                                    IVariant<T> o = curEditedObj as IVariant<T>;
                                    if (i == 0)
                                    {
                                        // The first object seeds the list, and each later object
                                        // removes entries missing from its own list. For example,
                                        // {a,b,c} followed by {b,c,d} leaves {b,c}.
                                        newVariants.AddRange(o.Variants());
                                    }
                                    else
                                    {
                                        IntersectLists(newVariants, o.Variants());
                                    }
                                }
                            }
                            // An empty intersection leaves variants null, so the code below may
                            // fall back to the passed value's own list.
                            if (newVariants.Count > 0)
                            {
                                variants = newVariants;
                            }
                        }
					}

                    // Reached for a single selection, or for a multi-selection that left no
                    // variants.
                    if (variants == null && value is IVariant<T>)
					{
						curObj = value;
						IVariant<T> o = (IVariant<T>)value;
                        variants = o.Variants();
					}

					if (variants != null)
					{
						rowFilter = "";
						BaseGrid grid = new BaseGrid();
						grid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.grid_KeyPress);
						grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grid_KeyDown);
						grid.DoubleClick += new System.EventHandler(this.grid_DoubleClick);
						// Builds one object-typed column named "variants", with one row per
						// variant in list order.
						DataTable dTBl = CreateEnumTable(context.PropertyDescriptor.Name, "variants", variants);
						grid.DataTable = dTBl;

						grid.Width = 200;
						grid.Height = 250;
						grid.ColumnWidth[0] = 200;
						grid.SizeColumnsToContent();
						// Blocks until the drop-down closes.
						edSvc.DropDownControl(grid);

						if(grid.SelectedItem != null)
						{
                            changed = true;

                            // The first cell of the selected row holds the variant object itself.
                            T val = (T)grid.SelectedItem[0];

							// In multi-selection curObj is the array, so the loop below writes the
							// value to each selected component's property that is an IValue<T>.
							if (curObj is IValue<T>)
							{
                                ((IValue<T>)curObj).Value = val;
							}
							else if (curObj is Array)
							{
								foreach(object obj in (Array)curObj)
								{
									object curEditedObj = context.PropertyDescriptor.ComponentType.GetProperty(context.PropertyDescriptor.Name).GetValue(obj, null) ;
									if (curEditedObj is IValue<T>)
									{
                                        ((IValue<T>)curEditedObj).Value = val;
									}
								}
							}
						}
					}
				}
			}

			// When the edited object is an ObjectVariant<T> whose policy asks for it, a copy is
			// returned so that the grid sees a new reference. In multi-selection curObj is an
			// array, so the passed value is cloned instead if it is ICloneable.
			if(changed)
			{
                if (curObj is ObjectVariant<T>)
                {
                    ObjectVariant<T> o = (ObjectVariant<T>)curObj;
                    if (o.Policy.CreateNewObjectOnSetValue())
                        value = o.Clone();
                }
                else if (value is ICloneable)
                {
                    value = (value as ICloneable).Clone();
                }
			}

			return value;
		}

        /// <summary>
        /// Removes in place every item of res that value does not contain. It walks backwards so
        /// that RemoveAt never shifts an index not yet visited. Matching uses IndexOf, so the
        /// equality of T decides.
        /// </summary>
        public void IntersectLists(IList<T> res, IList<T> value)
		{
			for (int i = res.Count - 1; i >= 0; i--)
			{
				if (value.IndexOf(res[i]) < 0)
					res.RemoveAt(i);
			}
		}

        /// <summary>
        /// A null collection gives a table that has the column but no rows.
        /// </summary>
        private static DataTable CreateEnumTable(string tableName, string columnName, ICollection<T> values)
		{
			DataTable dTBl = new DataTable(tableName);
			DataColumn column=new DataColumn();
			column.DataType=typeof(object);
			column.ColumnName=columnName;
			dTBl.Columns.Add(column);
			if(values != null)
			{				
				foreach(T val in values)
				{
					object var = val;
					DataRow row = dTBl.NewRow();
					row[0] = var;
					dTBl.Rows.Add(row);
				}
			}
			return dTBl;
		}

		/// <summary>
		/// Uses the drop-down style only when there is an instance to edit.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			if ((context != null) && (context.Instance != null))
				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle(context);
		}
        
		private void grid_DoubleClick(object sender, EventArgs e)
		{
			if(edSvc != null) 
			{
				edSvc.CloseDropDown();
			}
		}

		private void grid_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			BaseGrid grid = (BaseGrid)sender;
			// Any other character, such as a space or a quote, is ignored and leaves the filter
			// unchanged.
			if (Char.IsLetterOrDigit(e.KeyChar) || e.KeyChar == '\\' || e.KeyChar == '_' || e.KeyChar == '(' || e.KeyChar == ')')
			{
				rowFilter += e.KeyChar;
				string filterStr;
				if(curObj is ObjectVariant<T>)
				{
                    // Both branches build the same filter. Typing "ab" gives "variants LIKE
                    // '%ab%'", a substring match, and the caption shows the typed text.
                    filterStr = grid.DataTable.Columns[0].ColumnName + " LIKE '%" + rowFilter + "%'";
				}
				else
				{
                    filterStr = grid.DataTable.Columns[0].ColumnName +" LIKE '%" + rowFilter + "%'";
				}
				grid.SetFilter(filterStr);
				grid.Caption = rowFilter;
			}
		}

		private void grid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Acts only while there is filter text to shorten and removes one character per press.
			// Once the filter is empty it becomes LIKE '%%', which matches every row.
			if ((e.KeyCode == System.Windows.Forms.Keys.Delete || e.KeyCode == System.Windows.Forms.Keys.Back) && rowFilter.Length > 0)
			{
                BaseGrid grid = (BaseGrid)sender;
				rowFilter = rowFilter.Substring(0, rowFilter.Length - 1);
				string filterStr;
				if(curObj is ObjectVariant<T>)
				{
                    filterStr = grid.DataTable.Columns[0].ColumnName + " LIKE '%" + rowFilter + "%'";
				}
				else
				{
                    filterStr = grid.DataTable.Columns[0].ColumnName + " LIKE '%" + rowFilter + "%'";
				}
				grid.SetFilter(filterStr);
				grid.Caption = rowFilter;
			}
		}
	}
}
