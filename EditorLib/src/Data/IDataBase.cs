/*
 * Database contract: Open returns a bool, tables are built or reloaded from SQL text, and Update
 * writes one field's value.
 */
using System.Data;

namespace Editor.Data
{
	/// <summary>
	/// Summary description for IDataBase.
	/// </summary>
	public interface IDataBase
	{
		bool Open();
		void Close();

		DataTable CreateTable( string SQLCommand );
		DataTable ReloadTable( DataTable table, string SQLCommand );

		void Update( string TableName, string FilterExpr, string Field, object value );
	}
}
