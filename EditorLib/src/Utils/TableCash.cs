/*
 * Caches DataTables by name, creating each one through IDataBase.CreateTable from a select query
 * and remembering that query. Names are compared without regard to case. The indexer loads an
 * unseen name on first access with SELECT * over the bracketed name. AddView records links from a
 * table to a view and follows any existing link, so a new view goes at the end of the chain.
 * ReloadTable walks the same links to reload the dependent tables.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using Editor.Data;

using DataTable = System.Data.DataTable;
using DataRow = System.Data.DataRow;

namespace Editor.Utils
{
    public class TableCash
    {
        public IDataBase db;

        private Hashtable tableCash = new Hashtable(32, CaseInsensitiveHashCodeProvider.Default, CaseInsensitiveComparer.Default);
        private Hashtable queryCash = new Hashtable(32, CaseInsensitiveHashCodeProvider.Default, CaseInsensitiveComparer.Default);
        private Hashtable view = new Hashtable(CaseInsensitiveHashCodeProvider.Default, CaseInsensitiveComparer.Default);

        public TableCash(IDataBase db)
        {
            this.db = db;
        }

        public void ClearCache()
        {
            // View links are not cleared here, so they survive a cache clear.
            tableCash.Clear(); queryCash.Clear();
        }

        public void AddTable(string Name, string SelectQuery)
        {
            queryCash[Name] = SelectQuery;
            DataTable table = db.CreateTable(SelectQuery);
            table.TableName = Name;
            tableCash[Name] = table;
        }

        public void AddTable(string Name)
        {
            string SelectQuery = "SELECT * FROM [" + EscapeIdentifier(Name) + "]";
            queryCash[Name] = SelectQuery;
            DataTable table = db.CreateTable(SelectQuery);
            table.TableName = Name;
            tableCash[Name] = table;
        }

        private static string EscapeIdentifier(string name)
        {
            // Doubling ] keeps a name such as a]b inside a single bracketed identifier: [a]]b].
            return name == null ? null : name.Replace("]", "]]");
        }

        [Obsolete("dont need any more!")]
        public void ReloadTable(string Name)
        {
            object SelectQuery = queryCash[Name];
            if (SelectQuery != null)
                db.ReloadTable(tableCash[Name] as DataTable, SelectQuery as string);
            if (view[Name] != null)
                ReloadTable((string)view[Name]);
        }

        /// <summary>
        /// A miss calls AddTable, which queries the database; a name with no matching table fails
        /// inside CreateTable.
        /// </summary>
        public DataTable this[string TableName]
        {
            get
            {
                object table = tableCash[TableName];

                if (table == null)
                {
                    AddTable(TableName);
                    table = tableCash[TableName];
                }

                return (DataTable)table;
            }
        }

        public void AddView(string TableName, string ViewName)
        {
            string oldView = (string)view[TableName];

            if (oldView == null)
            {
                view[TableName] = ViewName;
                return;
            }

            // A matching view name, with case ignored, stops the walk, so adding the same link
            // again changes nothing.
            if (string.Compare(oldView, ViewName, true) != 0)
                AddView(oldView, ViewName);
        }
    }
}
