/*
 * Answers schema-browsing requests against SQL Server by mapping a node kind to one metadata
 * lookup on an open connection. Most lookups read an ADO.NET GetSchema collection and pass the
 * result through ReloadDataTable, which renames chosen columns in place so callers see shared
 * names such as CATALOG_NAME. Primary keys come from an INFORMATION_SCHEMA query instead. Two
 * lookups change the caller's state: the schemata lookup switches the connection's current
 * database, and the tables lookup overwrites an entry in the restrictions array.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace OSIsoft.Sql
{
	internal class SqlSchemaAdapter
	{
		#region Public Methods

		public static DataTable GetSchema(SqlConnection dbConnection, NodeType nodeType, string[] restrictions)
		{
			switch (nodeType)
			{
				case NodeType.Catalogs:
					return GetCatalogs(dbConnection, restrictions);
				case NodeType.Schemata:
					return GetSchemata(dbConnection, restrictions);
				case NodeType.Tables:
					return GetTables(dbConnection, restrictions);
				case NodeType.Views:
					return GetViews(dbConnection, restrictions);
				case NodeType.Functions:
					return GetFunctions(dbConnection, restrictions);
				case NodeType.Columns:
					return GetColumns(dbConnection, restrictions);
				case NodeType.Parameters:
					return GetParameters(dbConnection, restrictions);
				case NodeType.ProcedureColumns:
					return GetProcedureColumns(dbConnection, restrictions);
				case NodeType.Keys:
					return GetKeys(dbConnection, restrictions);
				// Node kinds without a lookup here return null, not an exception.
				default:
					return null;
			}
		}

		#endregion

		#region Private Methods

		private static DataTable GetCatalogs(SqlConnection dbConnection, string[] restrictions)
		{
			DataTable dataTable = dbConnection.GetSchema(SqlClientMetaDataCollectionNames.Databases, restrictions);
			string[] inputColumnNames = new string[] { "database_name" };
			return ReloadDataTable(dataTable, inputColumnNames, "CATALOG_NAME");
		}

		private static DataTable GetSchemata(SqlConnection dbConnection, string[] restrictions)
		{
			// Switches the connection to the catalog in restrictions[0] first, and this change
			// stays on the caller's connection after the call.
			dbConnection.ChangeDatabase(restrictions[0]);
			DataTable dataTable = dbConnection.GetSchema(SqlClientMetaDataCollectionNames.Tables, restrictions);
			string[] inputColumnNames = new string[] { "TABLE_CATALOG", "TABLE_SCHEMA" };
			// The Tables collection has one row per table, so only distinct catalog and schema
			// pairs are kept; a schema holding three tables appears once.
			return ReloadDataTable(dataTable, inputColumnNames, "CATALOG_NAME", "SCHEMA_NAME").DefaultView.ToTable(true, "CATALOG_NAME", "SCHEMA_NAME");
		}

		private static DataTable GetTables(SqlConnection dbConnection, string[] restrictions)
		{
			// Writes the table-type restriction into the caller's array, so the array needs at
			// least four entries and only base tables are returned.
			restrictions[3] = "BASE TABLE";
			DataTable dataTable = dbConnection.GetSchema(SqlClientMetaDataCollectionNames.Tables, restrictions);
			return ReloadDataTable(dataTable, new string[0]);
		}

		private static DataTable GetViews(SqlConnection dbConnection, string[] restrictions)
		{
			// No table type is forced here, so the result depends on what the caller put in the
			// restrictions array.
			DataTable dataTable = dbConnection.GetSchema(SqlClientMetaDataCollectionNames.Tables, restrictions);
			return ReloadDataTable(dataTable, new string[0]);
		}

		private static DataTable GetFunctions(SqlConnection dbConnection, string[] restrictions)
		{
			DataTable dataSourceTable = dbConnection.GetSchema(SqlClientMetaDataCollectionNames.Procedures, restrictions);
			DataTable dataTable = ReloadDataTable(dataSourceTable, new string[0]);
			DataColumn descriptionColumn = new DataColumn("DESCRIPTION", typeof(string));
			dataTable.Columns.Add(descriptionColumn);
			return dataTable;
		}

		private static DataTable GetColumns(SqlConnection dbConnection, string[] restrictions)
		{
			DataTable dataSourceTable = dbConnection.GetSchema(SqlClientMetaDataCollectionNames.Columns, restrictions);
			string[] inputColumnNames = new string[] { "DATA_TYPE", "IS_NULLABLE" };
			// The text columns are renamed first so that the name IS_NULLABLE can be reused for
			// the boolean column added below.
			DataTable dataTable = ReloadDataTable(dataSourceTable, inputColumnNames, "DATA_TYPE_STRING", "IS_NULLABLE_STRING");
			DataColumn isNullableColumn = new DataColumn("IS_NULLABLE", System.Type.GetType("System.Boolean"));
			dataTable.Columns.Add(isNullableColumn);
			foreach (DataRow dataRow in dataTable.Rows)
			{
				// Only the exact text "YES" maps to true; anything else, including DBNull, maps to
				// false.
				dataRow["IS_NULLABLE"] = dataRow["IS_NULLABLE_STRING"].ToString() == "YES";
				// Lengths below 0 or above 8000 are cleared to DBNull; for example, -1 becomes
				// DBNull while 50 stays 50.
				if (dataRow["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value && (Convert.ToInt32(dataRow["CHARACTER_MAXIMUM_LENGTH"]) < 0 || Convert.ToInt32(dataRow["CHARACTER_MAXIMUM_LENGTH"]) > 8000))
					dataRow["CHARACTER_MAXIMUM_LENGTH"] = DBNull.Value;
			}
			return dataTable;
		}

		private static DataTable GetProcedureColumns(SqlConnection dbConnection, string[] restrictions)
		{
			DataTable dataTable = dbConnection.GetSchema(SqlClientMetaDataCollectionNames.ProcedureColumns, restrictions);
			dataTable = ReloadDataTable(dataTable, new string[0]);
			return dataTable;
		}

		private static DataTable GetParameters(SqlConnection dbConnection, string[] restrictions)
		{
			DataTable dataTable = dbConnection.GetSchema(SqlClientMetaDataCollectionNames.Parameters, restrictions);
			dataTable = ReloadDataTable(dataTable, new string[0]);
			return dataTable;
		}

		private static DataTable GetKeys(SqlConnection dbConnection, string[] restrictions)
		{
			// The left join keeps a key constraint even when no column row matches its name, and
			// COLUMN_NAME is then null.
			SqlCommand command = new SqlCommand(@"SELECT tc.CONSTRAINT_CATALOG TABLE_CATALOG, tc.CONSTRAINT_SCHEMA TABLE_SCHEMA, tc.TABLE_NAME, tc.CONSTRAINT_NAME PK_NAME, COLUMN_NAME 
FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc 
LEFT OUTER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE cu ON tc.CONSTRAINT_NAME = cu.CONSTRAINT_NAME
WHERE CONSTRAINT_TYPE = 'PRIMARY KEY'  AND tc.TABLE_SCHEMA = @schema AND tc.TABLE_NAME = @table", dbConnection);
			// Schema and table come from restrictions[1] and restrictions[2]. A null becomes
			// DBNull, and because = NULL matches nothing in SQL, the result is then empty.
			command.Parameters.AddWithValue("@schema", (object)restrictions[1] ?? DBNull.Value);
			command.Parameters.AddWithValue("@table", (object)restrictions[2] ?? DBNull.Value);
			DataTable dataTable = new DataTable();
			SqlDataAdapter dataAdapter = new SqlDataAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(dataTable);
			return dataTable;
		}

		private static DataTable ReloadDataTable(DataTable dataTable, string[] inputColumnNames, params string[] outputColumnNames)
		{
			// The loop is bounded by the output names, so empty arrays rename nothing and the
			// table is returned unchanged. Each output name needs an input name at the same index.
			for (int i = 0; i < outputColumnNames.Length; ++i)
			{
				dataTable.Columns[inputColumnNames[i]].ColumnName = outputColumnNames[i];
			}
			return dataTable;
		}

		#endregion
	}
}
