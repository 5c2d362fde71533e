/*
 * Wraps one OleDb connection to a Jet database file and one shared command object, through which
 * most methods run SQL text built by string formatting; most methods catch OleDb errors and log
 * them rather than rethrow. Connect must succeed before anything else, because the other members
 * use the connection and command fields directly, and Open is needed before queries run. A
 * TableCash keeps an in-memory DataTable per table name: Select and SelectOneRow shape their rows
 * from it, and the nested Update, Insert and Delete builders patch it only after the database
 * accepts their command. Each builder is used in order: Table, then Set, Field or Where calls,
 * then Run.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Data;
using System.IO;
using System.Text;
using Editor.Utils;

namespace Editor.Data
{
    public class DataBase : IDataBase
    {
        /// <summary>
        /// Sentinel returned by the int lookups when there is no row, the value is null, the input
        /// is null or the query failed; a real key of -1 cannot be told apart from it.
        /// </summary>
        public const int INT_NULL = -1;
        /// <summary>
        /// Created once by the first successful Connect and null until then; Open, Close, IsOpened,
        /// BeginTransaction and the schema queries all dereference it.
        /// </summary>
        public OleDbConnection connection;
        /// <summary>
        /// Shared by every query method: each call overwrites CommandText before executing, so a
        /// command's text lasts only until the next call. BeginTransaction replaces this object
        /// with a new one bound to a transaction.
        /// </summary>
        public OleDbCommand command;
        /// <summary>
        /// Per-table DataTables indexed by table name; Select and SelectOneRow use them as row
        /// templates, and DeleteRows and the builders update them after writes.
        /// </summary>
        public TableCash cash;

        public DataBase()
        {
            cash = new TableCash(this);
        }

        /// <summary>
        /// Connects at once, but the bool from Connect is dropped; IsConnected is the only way to
        /// see whether it worked.
        /// </summary>
        public DataBase(string DataSource)
        {
            cash = new TableCash(this);
            Connect(DataSource);
        }

        public Boolean Connect(string DataSource)
        {
            // A missing file is logged and rejected before any connection object exists, so
            // IsConnected stays false.
            if (!File.Exists(DataSource))
            {
                Log.WriteLog(string.Format("DataSource {0} is not exists!!! ", DataSource), "Error", true);
                return false;
            }

            // Connection string for the Jet 4.0 OLE DB provider; the path goes in unquoted.
            string sqlConnection = string.Format("Provider = Microsoft.Jet.OLEDB.4.0;Data Source = {0}", DataSource);
            try
            {
                // The connection is built only on the first successful call. A later call, even
                // with another path, keeps the existing connection and still returns true.
                if (connection == null)
                {
                    connection = new OleDbConnection(sqlConnection);
                    // The connection is created but not opened here; Open has to be called before
                    // commands run.
                    command = new OleDbCommand();
                    command.Connection = connection;
                    connection.InfoMessage += OnDbInfoMessage;
                    Log.WriteLog(string.Format("Cоединение c {0} успешно создано", DataSource), "Info");
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(string.Format("Cоединение c {0} не создано по след. причине:", DataSource), "Error");
                Log.WriteLog(ex);
                return false;
            }
            return true;
        }

        public bool IsConnected()
        {
            // True once Connect has built the objects; it says nothing about whether the
            // connection is open.
            return command != null && command.Connection != null;
        }
        
        /// <summary>
        /// Swaps the shared command for a new one whose Transaction comes from the connection.
        /// Every later method that uses the command then runs inside this transaction until
        /// EndTransaction. If the connection is not open, BeginTransaction throws, which is logged,
        /// and false is returned.
        /// </summary>
        public bool BeginTransaction()
        {
            try
            {
                command = new OleDbCommand();
                command.Connection = connection;
                connection.InfoMessage += OnDbInfoMessage;
                command.Transaction = connection.BeginTransaction();
                return true;

            }
            catch (Exception ex)
            {
                Log.WriteLog(ex, true);
                return false;
            }
        }
       
        /// <summary>
        /// Commits through the shared command's transaction. Nothing happens if BeginTransaction
        /// was never called on the current command.
        /// </summary>
        public void EndTransaction()
        {
            if (command.Transaction != null)
                command.Transaction.Commit();
        }
        
        /// <summary>
        /// Returns true only when this call itself opened the connection. It returns false when the
        /// connection was already open, connecting or executing, or when opening failed and was
        /// logged. GetTableList and GetTablePrimaryKey use this result to close only what they
        /// opened.
        /// </summary>
        public bool Open()
        {

            try
            {
                if (connection.State != ConnectionState.Open &&
                    connection.State != ConnectionState.Connecting &&
                    connection.State != ConnectionState.Executing)
                {
                    connection.Open();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex, true);
                return false;
            }

        }

        public bool IsOpened()
        {
            // Executing counts as opened, so a connection busy with a command is reported open.
            return connection.State == ConnectionState.Open || connection.State == ConnectionState.Executing;
        }

        /// <summary>
        /// Errors from closing are logged and swallowed.
        /// </summary>
        public void Close()
        {
            try
            {
                connection.Close();
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex);
            }

        }

        /// <summary>
        /// Each table is cleared on its own, so a failure on one is logged and the rest are still
        /// processed. An empty filter makes DeleteRows drop every row and then reload that table in
        /// the cache.
        /// </summary>
        public void EraseTable(params string[] tables)
        {
            foreach (string tableName in tables)
            {
                try
                {
                    DeleteRows(tableName, "");
                }
                catch (Exception ex)
                {
                  Log.WriteLog(ex);
                }
            }
        }

        /// <summary>
        /// Registered on the connection's InfoMessage event; it logs every provider error or
        /// warning in the message, one log line each.
        /// </summary>
        protected static void OnDbInfoMessage(object sender, OleDbInfoMessageEventArgs args)
        {
            foreach (OleDbError myErr in args.Errors)
            {
                string strErr = string.Format("The {0} has received a SQLState {1} error number {2}:\n{3}", 
                    myErr.Source, myErr.SQLState, myErr.NativeError, myErr.Message);

                Log.WriteLog(strErr);
            }
        }

        /// <summary>
        /// Culture used when floats, doubles and DateTimes are written into SQL text, so decimals
        /// use a comma: 2.5f is written as '2,5'.
        /// </summary>
        static System.Globalization.CultureInfo ru = new System.Globalization.CultureInfo("ru-RU");

        /// <summary>
        /// Example:
        /// string SqlCmd = DataBase.InsertCommand("50000_UNITS",
        ///                                     new string[]{"TAG",    "UNIT_TYPE", "GROUP_ID",  "SPOSOB_OFF",  "JUST_BY_USER"},
        ///                                     DataBase.MakeObject(unit.tag, DBNull.Value), unit.ini_unittypename, DataBase.MakeObject(unit.group, DBNull.Value), unit.sposob_off, unit.just_by_user);

    /// In that code "TAG" is column also "unit.tag" is internal variable;
    /// </summary>
    /// <param name="TableName">"50000_UNITS"</param>
    /// <param name="columns">array of column:
    /// Column.Name = "TAG", Column.Value = unit.tag
    /// </param>
        static StringBuilder Columns = new StringBuilder(1024);
        /// <summary>
        /// Static builders shared by every InsertCommand call on any instance; both are emptied at
        /// the start of each call and read when the call ends.
        /// </summary>
        static StringBuilder Values = new StringBuilder(1024);

        /// <summary>
        /// Wraps a text value in double quotes for a SQL command, doubling the quotes inside it
        /// </summary>
        static string Quote(string val)
        {
            // Example: ab"c becomes "ab""c". The builders send the result as a double-quoted
            // literal in the SQL they build.
            return '"' + val.Replace("\"", "\"\"") + '"';
        }

        /// <summary>
        /// Turns a value made by Quote into a single-quoted literal for a DataTable filter
        /// </summary>
        static string CashLiteral(string val)
        {
            // Anything that is not a Quote result (numbers, Null, '1', culture-formatted values)
            // passes through unchanged and goes straight into the DataTable filter.
            if (val.Length < 2 || val[0] != '"')
                return val;
            // Strips the outer double quotes, turns doubled double quotes back into single ones,
            // then doubles single quotes for the filter syntax. Example: "O'Neil" becomes
            // 'O''Neil'.
            return "'" + Escape(val.Substring(1, val.Length - 2).Replace("\"\"", "\"")) + "'";
        }

        /// <summary>
        /// Doubles the single quotes of a text value that goes between single quotes in a SQL command
        /// </summary>
        static object Escape(object obj)
        {
            // Values that are not strings come back as the same object, so numbers and dates reach
            // string formatting untouched.
            string str = obj as string;
            if (str == null)
                return obj;
            return str.Replace("'", "''");
        }

        [Obsolete("Use <Table>.InsertOneRow", false)]
        public static string InsertCommand(string TableName, string[] columns, params object[] items)
        {
            Columns.Length = 0;
            Values.Length = 0;
            // The loop runs once per item, so columns must have at least as many entries as items,
            // or indexing columns throws.
            int l = items.Length;
            for (int i = 0; i < l; i++)
            {
                Columns.Append("[");
                Columns.Append(columns[i]);
                Columns.Append("]");

                object obj = items[i];

                // Both null and DBNull.Value become the bare keyword Null, with no quotes.
                if (obj != null && obj != DBNull.Value)
                {
                    if (obj is bool)
                    {
                        // Booleans are written as the text '1' or '0'.
                        if ((bool)obj == true)
                            Values.Append("'1'");
                        else
                            Values.Append("'0'");
                    }
                    else if (obj is float)
                        Values.AppendFormat(ru, "'{0}'", obj);

                    else
                        Values.AppendFormat(ru, "'{0}'", Escape(obj));
                }
                else
                    Values.Append("Null");

                // A separator goes after every entry but the last. Example: columns {"A","B"} with
                // items {5, null} give INSERT INTO T([A],[B]) VALUES ('5',Null).
                if (i < l - 1)
                {
                    Columns.Append(",");
                    Values.Append(",");
                }
            }
            // The table name goes in exactly as given, without brackets, so a name that needs
            // brackets has to carry them already.
            string sqlString = string.Format("INSERT INTO {0}({1}) VALUES ({2})", TableName, Columns, Values);
            return sqlString;
        }

        [Obsolete("Use <Table>.InsertOneRow", false)]
        public bool AddValueToTable(string SectionName, string KeyName, object Value, string TableName)
        {
            // Positional insert: the table must have exactly three columns in this order, and each
            // value goes in single-quoted after escaping.
            string strCmd = "INSERT INTO {0} VALUES ('{1}','{2}','{3}');";
            string value;
            value = string.Format(strCmd, TableName, Escape(SectionName), Escape(KeyName), Escape(Value));
            command.CommandText = value;
            // OleDb errors are not caught here and reach the caller. The method returns true only
            // when exactly one row was affected.
            int i = command.ExecuteNonQuery();
            if (i != 1)
                return false;

            return true;
        }


        /// <summary>
        /// Returns a new table filled from the query; a failed query is logged by
        /// FillTableByAdapter and gives an empty table.
        /// </summary>
        [Obsolete("very slow", false)]
        public DataTable CreateTable(string SQLCommand)
        {
            OleDbDataAdapter myAdapter = new OleDbDataAdapter();
            myAdapter.SelectCommand = new OleDbCommand(SQLCommand, connection);
            DataTable newTable = new DataTable();
            FillTableByAdapter(myAdapter, newTable);
            return newTable;
        }

        /// <summary>
        /// Only OleDbException is caught; on failure the table keeps whatever rows were loaded
        /// before the error.
        /// </summary>
        public void FillTableByAdapter(OleDbDataAdapter adapter, DataTable table)
        {
            try
            {
                adapter.Fill(table);
            }
            catch (OleDbException myEx)
            {
                Log.WriteLog("CreateTable command:'"+adapter.SelectCommand.CommandText+"' Message: '"+myEx.Message +"'.", "Error", true);
            }
        }

        /// <summary>
        /// Clearing first keeps the reload from appending duplicates. If the fill then fails, the
        /// same table object is returned empty or partly filled.
        /// </summary>
        public DataTable ReloadTable(DataTable table, string SQLCommand)
        {
            OleDbDataAdapter myAdapter = new OleDbDataAdapter();
            myAdapter.SelectCommand = new OleDbCommand(SQLCommand, connection);
            try
            {
                table.Clear();
                myAdapter.Fill(table);
            }
            catch (OleDbException myEx)
            {
                Log.WriteLog("CreateTable command:'" + SQLCommand + "' Message: '" + myEx.Message + "'.", "Error", true);
            }

            return table;
        }


        /// <summary>
        /// Loads the whole query result, then filters and sorts it in memory with DataTable
        /// expression syntax. Clone copies only the schema and ImportRow copies each matched row,
        /// so the result is separate from the table that was filled. Errors are not caught here.
        /// </summary>
        [Obsolete("very slow", false)]
        public DataTable CreateTable(string SQLCommand, String Filter, String Sort)
        {
            OleDbDataAdapter myAdapter = new OleDbDataAdapter();
            myAdapter.SelectCommand = new OleDbCommand(SQLCommand, connection);
            DataTable newTable = new DataTable();
            myAdapter.Fill(newTable);
            DataRow[] Rows = newTable.Select(Filter, Sort);

            DataTable slct = newTable.Clone();
            foreach (DataRow dr in Rows)
            {
                slct.ImportRow(dr);
            }

            return slct;
        }

        [Obsolete("Use <Table>.GetNew_<xxx>")]
        public int NewIDFromTable(string TableName, string ColumnName)
        {
            // Next id is MAX + 1, or 1 when the table is empty (MAX gives DBNull). Example: a
            // largest ID of 41 gives 42. The cast needs the column to come back as an int.
            string cmd = string.Format("SELECT MAX({0}) FROM {1}", ColumnName, TableName);

            object val = ExecuteScalar(cmd);
            if (val != null && DBNull.Value != val)
            {
                return ((int)val + 1);
            }
            return 1;
        }

        /// <summary>
        /// Returns null after a logged OleDb error and DBNull.Value when the query yields a null,
        /// so callers must check for both.
        /// </summary>
        public object ExecuteScalar(string cmd)
        {
            command.CommandText = cmd;
            object val = null;
            try
            {
                val = command.ExecuteScalar();
            }
            catch (OleDbException myEx)
            {
                string strErr = string.Format("{0}\nCommand {1} failed", myEx, command);
                Log.WriteLog(strErr, "Error", true);
            }
            return val;

        }

        [Obsolete("Use <Table>.SelectOneRow !")]
        public int FindKey(string TableName, string KeyField, string FieldName, Object value)
        {
            // A null value returns the sentinel without querying.
            if (value == null)
                return DataBase.INT_NULL;

            string cmd;
            // Value types go in unquoted, using their default string form, and other types go in
            // single-quoted after escaping. Example: FindKey("T","ID","NAME","O'Neil") runs SELECT
            // TOP 1 ID FROM T WHERE NAME='O''Neil'.
            if (value.GetType().IsValueType)
                cmd = string.Format("SELECT TOP 1 {3} FROM {0} WHERE {1}={2}", TableName, FieldName, value, KeyField);
            else
                cmd = string.Format("SELECT TOP 1 {3} FROM {0} WHERE {1}='{2}'", TableName, FieldName, Escape(value), KeyField);
            command.CommandText = cmd;
            try
            {
                OleDbDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    // The key field must hold an int for this cast, and the reader is closed
                    // before returning because it holds the shared command busy.
                    int res = (int)reader[KeyField];
                    reader.Close();
                    {
                        return res;
                    }
                }
                reader.Close();
            }
            catch (OleDbException myEx)
            {
                string strErr = string.Format("{0}\nCommand {1} failed", myEx, command);
                Log.WriteLog(strErr, "Error", true);
            }
            return DataBase.INT_NULL;
        }
        
        /// <summary>
        /// ExecuteReader sits outside the try, so a failing query throws to the caller rather than
        /// being logged. The finally closes the reader on every path after that, and closing it a
        /// second time has no effect.
        /// </summary>
        [Obsolete("Use <Table>.SelectOneRow !")]
        public int GetResult(string query, int columnIndex)
        {
            command.CommandText = query;
            OleDbDataReader reader = command.ExecuteReader();
            try
            {
                if (reader.Read())
                {
                    // A null cell maps to the sentinel. Any other value must be an int, or the
                    // cast throws.
                    int res =  reader.IsDBNull(columnIndex) ? DataBase.INT_NULL : (int)reader[columnIndex];
                    reader.Close();
                    return res;
                }
            }
            catch (OleDbException myEx)
            {
                string strErr = string.Format("{0}\nCommand {1} failed", myEx, command);
                Log.WriteLog(strErr, "Error", true);
            }
            finally
            {
                reader.Close();
            }
            return DataBase.INT_NULL;
        }

        /// <summary>
        /// Static buffers shared by every Select call on any instance. GetValues fills at most the
        /// 64 slots, so only the first 64 columns of a row are copied.
        /// </summary>
        private class Private
        {
            public static object[] tempArray = new object[64];
            public static  ArrayList tempList = new ArrayList(64);
        }

        /// <summary>
        /// One result row's values in the query's column order.
        /// </summary>
        public class ObjectRow
        {
            public object[] items;
        }

        /// <summary>
        /// Collects one column from every row. Errors are not caught, and the using block closes
        /// the reader.
        /// </summary>
        [Obsolete("Use <Table>.SelectRows !")]
        public object[] GetObjectResults(string query, int columnIndex)
        {
            command.CommandText = query;
            ArrayList items = new ArrayList();
            using (OleDbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {

                    items.Add(reader[columnIndex]);

                }
            }
            return items.ToArray();
        }

        [Obsolete("Use <Table>.SelectRows !")]
        public object[] GetObjectResults(string query, string columnName)
        {
            command.CommandText = query;
            using (OleDbDataReader reader = command.ExecuteReader())
            {
                ArrayList items = new ArrayList();
                while (reader.Read())
                {

                    items.Add(reader[columnName]);

                }
                return items.ToArray();
            }
        }

        /// <summary>
        /// One ObjectRow per row, sized to the reader's FieldCount, so every column is kept.
        /// </summary>
        [Obsolete("Use <Table>.SelectRows !")]
        public ObjectRow[] GetObjectResults(string query)
        {
            command.CommandText = query;
            using (OleDbDataReader reader = command.ExecuteReader())
            {

                ArrayList items = new ArrayList();
                while (reader.Read())
                {
                    ObjectRow row = new ObjectRow();
                    row.items = new object[reader.FieldCount];
                    reader.GetValues(row.items);
                    items.Add(row);
                }
                return (ObjectRow[])items.ToArray(typeof(ObjectRow));
            }
        }

        /// <summary>
        /// A null or empty filter selects the whole table. Rows come from the cached table's
        /// NewRow, so they carry its schema but are never added to it. Values are copied by
        /// position, so the table's column order must match the cached table's.
        /// </summary>
        [Obsolete("Use <Table>.SelectRows !")]
        public DataRow[] Select(string tableName, string filter)
        {
            if (filter != null && "" != filter)
                command.CommandText = string.Format("SELECT * FROM {0} WHERE {1}", tableName, filter);
            else
                command.CommandText = string.Format("SELECT * FROM {0}", tableName);

            DataTable table = cash[tableName];
            Private.tempList.Clear();

            try
            {
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // n is the number of columns actually copied, capped at 64 by the buffer
                        // size.
                        int n = reader.GetValues(Private.tempArray);
						
                        DataRow row = table.NewRow();
                        for (int i = 0; i < n; i++)
                        {
                            row[i] = Private.tempArray[i];
                        }
                        // The list is cleared at the start of each call, but ToArray returns a new
                        // array, so earlier results are not changed by later calls.
                        Private.tempList.Add(row);
                    }
                }
            }
            catch (OleDbException myEx)
            {
                // After a logged error, the rows read before the failure are still returned.
                string  strErr = string.Format("{0}\nCommand '{1}' failed \n {2}",  myEx.Message, command.CommandText, myEx);

                Log.WriteLog(strErr, "Error", true);

            }
            return (DataRow[])Private.tempList.ToArray(typeof(DataRow));
        }

        /// <summary>
        /// WHERE is always written, so callers must pass a filter. The method always returns a new
        /// detached row built from the cached table's schema. When nothing matches or the query
        /// fails, len stays -1 and the row holds only the table's column defaults.
        /// </summary>
        [Obsolete("Use <Table>.SelectOneRow !")]
        public DataRow SelectOneRow(string tableName, string filter)
        {
            command.CommandText = string.Format("SELECT TOP 1 * FROM {0} WHERE {1}", tableName, filter);

            DataTable table = cash[tableName];

            OleDbDataReader reader = null;
            
			int len = -1;
			// A local 64-slot buffer, so this method does not touch the shared buffers Select
			// uses.
			object[] tempArray = new object[64];
            try
            {
                reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    len = reader.GetValues(tempArray);
                }
            }
            catch (OleDbException myEx)
            {
                Log.WriteLog("CreateTable command:'" + command.CommandText + "' Message: '" + myEx.Message + "'.", "Error", true);
            }
            finally 
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
			
			DataRow row = table.NewRow();
			for (int i = 0; i < len; i++)
			{
				row[i] = tempArray[i];
			}
			
            return row;
        }

        /// <summary>
        /// Returns the raw cell, which may be DBNull.Value; null means no row or a logged OleDb
        /// error. ExecuteReader sits outside the try, so its failures propagate.
        /// </summary>
        [Obsolete("Use <Table>.SelectOneRow !")]
        public object GetObjectResult(string query, int columnIndex)
        {
            object result = null;
            command.CommandText = query;
            OleDbDataReader reader = command.ExecuteReader();
            try
            {
                if (reader.Read())
                {
                    object res = reader[columnIndex];
                    reader.Close();
                    result = res;
                }
            }
            catch (OleDbException myEx)
            {
                string strErr = string.Format("{0}\nCommand {1} failed", myEx, command);
                Log.WriteLog(strErr, "Error", true);
            }
            finally
            {
                reader.Close();
            }
            return result;
        }
        
        /// <summary>
        /// DBNull is turned into null, so null covers three cases: no row, a null value and a
        /// logged failure.
        /// </summary>
        [Obsolete("Use <Table>.SelectOneRow !")]
        public object GetResult(string query)
        {
            command.CommandText = query;
            object res = null;
            try
            {
                res = command.ExecuteScalar();
            }
            catch (OleDbException myEx)
            {
                string strErr = string.Format("{0}\nCommand {1} failed", myEx, command);
                Log.WriteLog(strErr, "Error", true);
              
            }
            if (res == DBNull.Value)
                return null;
            
            return res;
        }

        [Obsolete("Use <Table>.SelectOneRow !")]
        public int GetIntResult(string query)
        {
            // Any non-null result must be an int, or the cast throws.
            object result = GetResult(query);
            if (result == null)
                return DataBase.INT_NULL;
            return (int)result;
        }

        /// <summary>
        /// Picks the id with MAX + 1 and then inserts it, quoted like the text value. It returns
        /// the new id, or the sentinel when the affected count is not 1. OleDb errors from the
        /// insert reach the caller.
        /// </summary>
        [Obsolete("Use <Table>.InsertOneRow", false)]
        public int AddRowToTable(string TableName, string KeyField, string Field, String strValue)
        {
            int newId = NewIDFromTable(TableName, KeyField);

            string strCmd = "INSERT INTO {0} ({1},{2}) VALUES ('{3}','{4}')";
            string value;
            value = string.Format(strCmd, TableName, KeyField, Field, newId, Escape(strValue));
            command.CommandText = value;
            int i = command.ExecuteNonQuery();
            if (i != 1)
                return DataBase.INT_NULL;
            return newId;
        }

        [Obsolete("Use <Table>.InsertOneRow", false)]
        public int AddRowToTable(string TableName, string KeyField, string Field1, object strValue1, string Field2, object strValue2)
        {
            // Same scheme as the two-column overload, with both values escaped and single-quoted.
            int newId = NewIDFromTable(TableName, KeyField);

            string strCmd = "INSERT INTO {0} ({1},{2},{3}) VALUES ('{4}','{5}','{6}')";
            string value;
            value = string.Format(strCmd, TableName, KeyField, Field1, Field2, newId, Escape(strValue1), Escape(strValue2));
            command.CommandText = value;
            int i = command.ExecuteNonQuery();
            if (i != 1)
                return DataBase.INT_NULL;
            return newId;
        }

        /// <summary>
        /// Runs a single-column UPDATE with the filter used as raw SQL, and leaves the cache
        /// untouched. OleDb errors reach the caller.
        /// </summary>
        [Obsolete("Use <Table>.UpdateRows", false)]
        public void Update(string TableName, string FilterExpr, string Field, object value)
        {
            if (value == null)
            {
                // A null value is written as the bare keyword Null.
                command.CommandText = string.Format("UPDATE {0} SET {1} = Null WHERE {2}",
                                                     TableName, Field, FilterExpr);
                command.ExecuteNonQuery();
                return;
            }
            object strVal = value;
            if (value is bool)
            {
                // A bool becomes 1 or 0, which then goes in quoted like every other value.
                strVal = (bool)value ? 1 : 0;
            }
            // Example: Update("T","ID=3","NAME","a'b") runs UPDATE T SET NAME = 'a''b' WHERE ID=3;
            // floats and dates use the ru culture.
            command.CommandText = string.Format(ru, "UPDATE {0} SET {1} = '{2}' WHERE {3}",
                                                     TableName, Field, Escape(strVal), FilterExpr);
            command.ExecuteNonQuery();
        }

        #region MakeXXX

        /// <summary>
        /// returns DBNull.Value if 'obj' == null. This function must be used with SQL ADO.NET INSERT and UPDATE commands
        /// </summary>
        /// <returns>obj if obj is not null</returns>
        public static object MakeObject(object obj)
        {
            // Lets a null C# value be stored in a DataRow or sent as a parameter; the builders'
            // Run methods use it to write recorded values into cached rows.
            if (obj == null)
                return DBNull.Value;
            return obj;
        }

        /// <summary>
        /// Convert and returns floating-point number if num is float
        /// </summary>
		public static float MakeFloat(object num, float defaultVal)
		{
            // Only an exactly boxed float converts; a double, DBNull or null gives defaultVal. The
            // same exact-type rule holds for each Make method below.
            if (!(num is float))
                return defaultVal;
			return (float)num;
		}

        /// <summary>
        /// Convert and returns floating-point number if num is double
        /// </summary>
		public static double MakeDouble(object num, double defaultVal)
		{
            if (!(num is double))
                return defaultVal;
			return (double)num;
		}

        /// <summary>
        /// Convert and returns integer number if num is int
        /// </summary>
		public static int MakeInt(object num, int defaultVal)
		{
            // Example: MakeInt(5L, 0) returns 0, because a boxed long is not an int.
            if (!(num is int))
                return defaultVal;
			return (int)num;
		}

        /// <summary>
        /// Convert and returns DateTime if val is DateTime
        /// </summary>
		public static DateTime MakeDateTime(object val, DateTime defaultVal)
		{
            if (!(val is DateTime))
                return defaultVal;
			return (DateTime)val;
		}

        /// <summary>
        /// Convert and returns DateTime if val is DateTime
        /// </summary>
        public static DateTime MakeDateTime(object val)
        {
            // Anything that is not a DateTime gives new DateTime(), which is DateTime.MinValue.
            if (!(val is DateTime))
                return new DateTime();
            return (DateTime)val;
        }

        /// <summary>
        /// Convert and returns integer number if num is int otherwise DataBase.INT_NULL
        /// </summary>
		public static int MakeInt(object num)
		{
            // Any non-int, including DBNull, maps to the sentinel.
            if (!(num is int))
				return DataBase.INT_NULL;
			return (int)num;
		}

        /// <summary>
        /// Convert and returns string if str is string
        /// </summary>
		public static string MakeString(object str, string defaultVal)
		{
			if (!(str is string))
				return defaultVal;
			return (string) str;
		}

        /// <summary>
        /// Convert and returns bool number if num is bool
        /// </summary>
		public static bool MakeBool(object num, bool defaultVal)
		{
			if (!(num is bool))
				return defaultVal;
			return (bool) num;
		}
        #endregion

        /// <summary>
        /// Only logs the miss, adding the file name when one is given.
        /// </summary>
        public void ObjectNotFound(string objType, string objName, string FileName)
        {
            if (FileName != null)
                Log.WriteLog(string.Format(
                                "{0} not found {1} \tFile: {2}",
                             objType, objName, FileName), "Error");
            else
                Log.WriteLog(string.Format(
                                "{0} not found {1}",
                             objType, objName), "Error");


        }

        /// <summary>
        /// Drops the success flag; failures are logged inside ExecuteCommand.
        /// </summary>
        public void RunCommand(string command)
        {
            ExecuteCommand(command);
        }

        /// <summary>
        /// Runs a command and reports whether the database accepted it
        /// </summary>
        private bool ExecuteCommand(string command)
        {
            // Only OleDbException is caught. The builders' Run methods rely on the false result to
            // leave the cache unchanged.
            try
            {
                this.command.CommandText = command;
                this.command.ExecuteNonQuery();
                return true;
            }
            catch (OleDbException myEx)
            {
                // Here command is the string parameter, which hides the field, so the logged text
                // is the SQL itself.
                string strErr = string.Format("{0}\nCommand {1} failed", myEx, command);
                Log.WriteLog(strErr, "Error", true);
                return false;
            }
        }

        [Obsolete("Use <Table>.DeleteRows", false)]
        public void DeleteRows(string TableName, string WhereFilter)
        {
            // Jet accepts the DELETE * FROM form. An empty filter deletes every row.
            string cmd = "DELETE * FROM " + TableName;
            if (WhereFilter != "")
                cmd = cmd + " WHERE " + WhereFilter;
            RunCommand(cmd);
            // The cached table is reloaded even when the delete failed and was logged.
            cash.ReloadTable(TableName);
        }

        [Obsolete("Use <Table>.DeleteRows", false)]
        public void DeleteOneRow(string TableName, string WhereFilter)
        {
            // Deletes through a TOP 1 subquery, so at most one matching row is targeted. The cache
            // is then reloaded in full.
            string cmd = "DELETE * FROM (SELECT TOP 1 * FROM " + TableName;
            if (WhereFilter != "")
                cmd = cmd + " WHERE " + WhereFilter;

            cmd += ")";
            RunCommand(cmd);
            cash.ReloadTable(TableName);
        }


        /// <summary>
        /// Return list of table name in DataBase
        /// </summary>
        public string[] GetTableList()
        {

            // Closing at the end only when this call did the opening leaves an already-open
            // connection open for its owner.
            bool openedByGetList = Open();

            // The restriction array holds catalog, schema, table name and table type; the type
            // TABLE leaves out views and system tables. Column 2 of each result row is TABLE_NAME.
            DataTable tables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,
                new object[] { null, null, null, "TABLE" });

            string[] tableNames = new string[tables.Rows.Count];

            for (int row = 0; row < tables.Rows.Count; row++)
            {
                string tableName = tables.Rows[row].ItemArray[2].ToString();
                tableNames[row] = tableName;
            }

            if (openedByGetList) Close();

            return tableNames;
        }

        /// <summary>
        /// Return Primary key of Table in DataBase (For example table MESSAGES have PrimaryKey "MESSAGE_ID".
        /// returns null if can't be find table 
        /// </summary>
        public string GetTablePrimaryKey(string tableName)
        {
            string primaryKey = null;

            bool openedGetPrimaryKey = Open();
            // Restricts the primary-key rowset to the one table. Column 3 of each row is
            // COLUMN_NAME.
            DataTable schema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, null, tableName});

            if (schema.Rows.Count > 0)
            {
                // Only the first row is read, so a key over several columns gives just one column
                // name. An unknown table gives null.
                primaryKey = schema.Rows[0].ItemArray[3].ToString();
            }

            if (openedGetPrimaryKey) Close();
            
            return primaryKey;
        }

        #region UpdateCmd

        /// <summary>
        /// Builds an UPDATE in m_cmd and a matching DataTable filter in m_CashWhere, and records
        /// each Set value so Run can patch the cached rows. Example: Table("T"); Set("NAME","x");
        /// Where("ID",3) gives UPDATE T SET [NAME] = "x" WHERE [ID] = 3, with the cache filter [ID]
        /// = 3.
        /// </summary>
        public class UpdateCmd
        {
            StringBuilder m_cmd = new StringBuilder(1024);

            StringBuilder m_CashWhere = new StringBuilder(1024);

            /// <summary>
            /// Field and raw value for each Set, written into the matching cached rows by Run.
            /// </summary>
            ArrayList m_FieldValuePairs = new ArrayList(3);

            /// <summary>
            /// to avoid invalid command constraction
            /// </summary>
            enum st { NONE, TABLE, SET, WHERE }

            /// <summary>
            /// Records the last clause written, so a second Set adds a comma and a second Where
            /// adds AND.
            /// </summary>
            st m_state;

            string m_TableName;

            public
            void Table(string table)
            {
                // Resets the command text, the filter and the pair list, so one instance can be
                // reused for many updates.
                m_TableName = table;

                m_cmd.Length = 0;
                m_cmd.Append("UPDATE ");
                m_cmd.Append(table);

                m_CashWhere.Length = 0;
                m_FieldValuePairs.Clear();

                m_state = st.TABLE;
            }

            private
            void AddSet(string field, string val)
            { 

                if (st.SET == m_state)
                    m_cmd.Append(", ");
                else
                {
                    m_state = st.SET;

                    // The SET keyword is written on the first Set after Table.
                    m_cmd.Append(" SET ");
                }

                m_cmd.Append('[');
                m_cmd.Append(field);
                m_cmd.Append("] = ");

                // Null or empty text becomes the bare keyword Null.
                if (val != null && "" != val)
                {
                    m_cmd.Append(val);
                }
                else
                    m_cmd.Append("Null");
            }

            public
            void Set(string field, string val)
            {
                // The pair keeps the raw value rather than the quoted SQL text, so the cache
                // receives the plain string.
                m_FieldValuePairs.Add(new Pair(field, val));

                if (val != null && "" != val)
                {
                    AddSet(field, Quote(val));
                }
                else
                    AddSet(field, "Null");
            }

            public
            void Set(string field, int num)
            {
                m_FieldValuePairs.Add(new Pair(field, num));

                // Integers go in unquoted, in their default string form.
                AddSet(field, num.ToString());
            }

            public
            void Set(string field, bool val)
            {
                m_FieldValuePairs.Add(new Pair(field, val));

                // The database receives the text '1' or '0', while the cache receives the bool
                // itself.
                if (val)
                    AddSet(field, "'1'");
                else
                    AddSet(field, "'0'");
            }

            public
            void Set(string field, float num)
            {
                m_FieldValuePairs.Add(new Pair(field, num));

                // Example: 2.5f is written as '2,5' because of the ru culture.
                AddSet(field, string.Format(ru,"'{0}'", num));
            }

            public
            void Set(string field, DateTime dateTime)
            {
                m_FieldValuePairs.Add(new Pair(field, dateTime));

                AddSet(field, string.Format(ru, "'{0}'", dateTime));
            }

            private
            void AddWhere(string field, string val)
            { 
                // The cache filter gets AND only between conditions and never a WHERE keyword,
                // because DataTable.Select takes a bare expression.
                if (st.WHERE == m_state)
                {
                    m_cmd.Append(" AND ");
                    m_CashWhere.Append(" AND ");
                }
                else
                {
                    m_cmd.Append(" WHERE ");
                    m_state = st.WHERE;
                }

                m_cmd.Append('[');
                m_cmd.Append(field);
                m_cmd.Append("] = ");
                m_cmd.Append(val);

                m_CashWhere.Append('[');
                m_CashWhere.Append(field);
                m_CashWhere.Append("] = ");
                // String literals are rewritten into single-quoted filter syntax; numbers and the
                // other forms pass through unchanged.
                m_CashWhere.Append(CashLiteral(val));
            }

            public
            void Where(string field, string val)
            {

                if (val != null && "" != val)
                {
                    AddWhere(field, Quote(val));
                }
                else
                    AddWhere(field, "Null");
            }

            public
            void Where(string field, int num)
            {
                AddWhere(field, num.ToString());
            }

            public
            void Where(string field, bool val)
            {
                if (val)
                    AddWhere(field, "'1'");
                else
                    AddWhere(field, "'0'");
            }

            public
            void Where(string field, float num)
            {
                AddWhere(field, string.Format(ru,"'{0}'", num));
            }

            public
            void Where(string field, DateTime dateTime)
            {
                AddWhere(field, string.Format(ru,"'{0}'", dateTime));
            }

            public 
            void Run(DataBase db)
            {
                // The cache is updated only when the database accepted the command.
                string cmd = m_cmd.ToString();

                // If the database rejects the command, Run returns before touching the cache.
                if (!db.ExecuteCommand(cmd))
                    return;

                DataTable table = db.cash[m_TableName];

                // Selects the cached rows that match the same conditions; with no Where calls the
                // filter is empty and every cached row matches.
                DataRow[] row = table.Select(m_CashWhere.ToString());

                foreach (DataRow r in row)
                {
                    foreach (Pair val in m_FieldValuePairs)
                    {
                        // Every recorded field is written to every matching row, and null values
                        // become DBNull.
                        r[((string)(val.Obj1))] = DataBase.MakeObject(val.Obj2);
                    }
                }
            }

        }

        #endregion

        #region InsertCmd

        /// <summary>
        /// Builds an INSERT, with the column list in m_field and the value list in m_values, and
        /// records pairs for the cached row. Example: Table("T"); Field("NAME","a"); Field("ID",7)
        /// gives INSERT INTO T ( [NAME], [ID] ) VALUES  ( "a", 7 );.
        /// </summary>
        public class InsertCmd
        {
            StringBuilder m_field = new StringBuilder(1024);

            StringBuilder m_values = new StringBuilder(1024);

            ArrayList m_FieldValuePairs = new ArrayList(3);

            /// <summary>
            /// to avoid invalid command constraction
            /// </summary>
            enum st { NONE, TABLE, FIELD};

            /// <summary>
            /// Switches to FIELD after the first Field call, so each later field adds a comma to
            /// both lists.
            /// </summary>
            st m_state;

            string m_TableName;
            public 
            void Table(string table)
            {
                m_field.Length = 0;
                m_field.Append("INSERT INTO ");
                m_field.Append(table);
                m_field.Append(" ( ");

                m_values.Length = 0;
                m_values.Append("VALUES ");
                m_values.Append(" ( ");

                // The pair list is cleared here; DeleteRowsCmd never clears its own, so those
                // pairs pile up across reuse.
                m_FieldValuePairs.Clear();
                
                m_TableName = table;

                m_state = st.TABLE;
            }

            private
            void AddField(string field, string val)
            { 
                if (st.FIELD == m_state)
                {
                    m_field.Append(", ");
                    m_values.Append(", ");
                }
                else
                    m_state = st.FIELD;

                m_field.Append('[');
                m_field.Append(field);
                m_field.Append("]");
                m_values.Append(val);
            }

            public
            void Field(string field, string val)
            {
                m_FieldValuePairs.Add(new Pair(field, val));

                if (val != null && "" != val)
                {
                    AddField(field, Quote(val));
                }
                else
                    AddField(field, "Null");
            }

            public
            void Field(string field, int num)
            {
                m_FieldValuePairs.Add(new Pair(field, num));

                AddField(field, num.ToString());
            }

            public
            void Field(string field, bool val)
            {
                m_FieldValuePairs.Add(new Pair(field, val));

                if (val)
                    AddField(field, "'1'");
                else
                    AddField(field, "'0'");
            }

            public
            void Field(string field, float num)
            {
                m_FieldValuePairs.Add(new Pair(field, num));

                AddField(field, string.Format(ru,"'{0}'", num));
            }
            
            public
            void Field(string field, DateTime dateTime)
            {
                m_FieldValuePairs.Add(new Pair(field, dateTime));

                AddField(field, string.Format(ru,"'{0}'", dateTime));
            }

            public 
            void Run(DataBase db)
            {
                // Run closes both lists inside the builders themselves, so Table must be called
                // again before the instance builds another insert.
                m_field.Append(" ) ");
                m_values.Append(" );");

                string cmd = m_field.ToString() + m_values.ToString();

                if (!db.ExecuteCommand(cmd))
                    return;

                DataTable table = db.cash[m_TableName];

                // The new row gets only the recorded fields; its other columns keep the cached
                // table's defaults.
                DataRow row = table.NewRow();

                foreach (Pair val in m_FieldValuePairs)
                {
                    row[((string)(val.Obj1))] = DataBase.MakeObject(val.Obj2);
                }

                // The in-memory row is added only after the database accepted the insert.
                table.Rows.Add(row);

            }
        }

        #endregion

        #region SelectOneRowCmd

        /// <summary>
        /// Builds only the bare condition text for SelectOneRow, which adds SELECT TOP 1 * FROM
        /// table WHERE itself; at least one Where is needed for a valid query.
        /// </summary>
        public class SelectOneRowCmd
        {
            StringBuilder m_cmd = new StringBuilder(1024);

            /// <summary>
            /// to avoid invalid command constraction
            /// </summary>
            enum st { NONE, TABLE, WHERE };

            st m_state;

            string m_table;

            public 
            void Table(string table)
            {
                m_cmd.Length = 0;

                m_table = table;

                m_state = st.TABLE;
            }

            private
            void AddWhere(string field, string val)
            {
                if (st.WHERE == m_state)
                {
                    m_cmd.Append(" AND ");
                }
                else
                {
                    // The first condition only changes the state, with no keyword, because
                    // SelectOneRow writes WHERE itself.
                    m_state = st.WHERE;
                }

                m_cmd.Append('[');
                m_cmd.Append(field);
                m_cmd.Append("] = ");
                m_cmd.Append(val);
            }

            public
            void Where(string field, string val)
            {
                if (val != null && "" != val)
                {
                    AddWhere(field, Quote(val));
                }
                else
                    AddWhere(field, "Null");
            }

            public
            void Where(string field, int num)
            {
                AddWhere(field, num.ToString());
            }

            public
            void Where(string field, bool val)
            {
                if (val)
                    AddWhere(field, "'1'");
                else
                    AddWhere(field, "'0'");
            }

            public
            void Where(string field, float num)
            {
                AddWhere(field, string.Format(ru, "'{0}'", num));
            }

            public
            void Where(string field, double num)
            {
                // Doubles are formatted with the ru culture and single-quoted, like floats.
                AddWhere(field, string.Format(ru, "'{0}'", num));
            }

            public
            void Where(string field, DateTime dateTime)
            {
                AddWhere(field, string.Format(ru,"'{0}'", dateTime));
            }


            public 
            DataRow Run(DataBase db)
            {

                string cmd = m_cmd.ToString();
                // The result is the detached row from SelectOneRow, holding only the column
                // defaults when nothing matched.
                DataRow row = db.SelectOneRow(m_table, cmd);

                return row;
            }
        }

        #endregion

        #region SelectRowsCmd

        /// <summary>
        /// Builds a bare condition for Select, which adds WHERE only when the condition is
        /// non-empty, so Run with no Where calls returns every row of the table.
        /// </summary>
        public class SelectRowsCmd
        {
            StringBuilder m_cmd = new StringBuilder(1024);

            /// <summary>
            /// to avoid invalid command constraction
            /// </summary>
            enum st { NONE, TABLE, WHERE };

            st m_state;

            string m_table;

            public 
            void Table(string table)
            {
                m_cmd.Length = 0;

                m_table = table;

                m_state = st.TABLE;
            }

            private
            void AddWhere(string field, string val)
            {
                if (st.WHERE == m_state)
                {
                    m_cmd.Append(" AND ");
                }
                else
                {
                    m_state = st.WHERE;
                }

                m_cmd.Append('[');
                m_cmd.Append(field);
                m_cmd.Append("]=");
                m_cmd.Append(val);
            }

            public
            void Where(string field, string val)
            {
                if (val != null && "" != val)
                {
                    AddWhere(field, Quote(val));
                }
                else
                    AddWhere(field, "Null");
            }

            public
            void Where(string field, int num)
            {
                AddWhere(field, num.ToString());
            }

            public
            void Where(string field, bool val)
            {
                if (val)
                    AddWhere(field, "'1'");
                else
                    AddWhere(field, "'0'");
            }

            public
            void Where(string field, float num)
            {
                AddWhere(field, string.Format(ru, "'{0}'", num));
            }

            public
            void Where(string field, double num)
            {
                AddWhere(field, string.Format(ru, "'{0}'", num));
            }

            public
            void Where(string field, DateTime dateTime)
            {
                AddWhere(field, string.Format(ru,"'{0}'", dateTime));
            }


            public 
            DataRow[] Run(DataBase db)
            {

                string cmd = m_cmd.ToString();

                // Rows come back detached, shaped by the cached table, and are never added to it.
                DataRow[] row = db.Select(m_table, cmd);

                return row;
            }
        }

        #endregion

        #region DeleteRowsCmd

        /// <summary>
        /// Builds a DELETE in m_cmd and a matching cache filter in m_CashWhere. Run deletes in the
        /// database first and then marks the matching cached rows deleted.
        /// </summary>
        public class DeleteRowsCmd
        {
            StringBuilder m_cmd = new StringBuilder(1024);

            StringBuilder m_CashWhere = new StringBuilder(1024);

            ArrayList m_FieldValuePairs = new ArrayList(3);

            /// <summary>
            /// to avoid invalid command constraction
            /// </summary>
            enum st { NONE, TABLE, WHERE };

            st m_state;
            string m_TableName;
            public void Table(string table)
            {
                m_cmd.Length = 0;
                // Without any Where call, the command deletes every row of the table.
                m_cmd.Append("DELETE * FROM ");
                m_cmd.Append(table);

                m_CashWhere.Length = 0;

                m_TableName = table;
                m_state = st.TABLE;
            }

            private
            void AddWhere(string field, string val)
            {
                if (st.WHERE == m_state)
                {
                    m_cmd.Append(" AND ");
                    m_CashWhere.Append(" AND ");
                }
                else
                {
                    m_cmd.Append(" WHERE ");
                    m_state = st.WHERE;
                }

                m_cmd.Append('[');
                m_cmd.Append(field);
                m_cmd.Append("]=");
                m_cmd.Append(val);

                m_CashWhere.Append('[');
                m_CashWhere.Append(field);
                m_CashWhere.Append("] = ");
                // Same literal conversion as in UpdateCmd, so the SQL and the cache filter pick
                // out the same values.
                m_CashWhere.Append(CashLiteral(val));
            }

            public
            void Where(string field, string val)
            {
                m_FieldValuePairs.Add(new Pair(field, val));

                if (val != null && "" != val)
                {
                    AddWhere(field, Quote(val));
                }
                else
                    AddWhere(field, "Null");
            }

            public
            void Where(string field, int num)
            {
                m_FieldValuePairs.Add(new Pair(field, num));

                AddWhere(field, num.ToString());
            }

            public
            void Where(string field, bool val)
            {
                m_FieldValuePairs.Add(new Pair(field, val));

                if (val)
                    AddWhere(field, "'1'");
                else
                    AddWhere(field, "'0'");
            }

            public
            void Where(string field, float num)
            {
                m_FieldValuePairs.Add(new Pair(field, num));

                AddWhere(field, string.Format(ru, "'{0}'", num));
            }

            public
            void Where(string field, DateTime dateTime)
            {
                m_FieldValuePairs.Add(new Pair(field, dateTime));

                AddWhere(field, string.Format(ru,"'{0}'", dateTime));
            }


            public 
            void Run(DataBase db)
            {

                string cmd = m_cmd.ToString();
                // If the database rejects the delete, the cache is left unchanged.
                if (!db.ExecuteCommand(cmd))
                    return;

                // The filter is built from the Where clauses; with none, every cached row of the
                // table is deleted.
                DataRow[] row = db.cash[m_TableName].Select(m_CashWhere.ToString());
                foreach (DataRow r in row)
                {
                    // Delete removes a newly added row at once and marks any other row Deleted;
                    // marked rows stay in the table until changes are accepted.
                    r.Delete();
                }

            }
        }

        #endregion
    }
}
