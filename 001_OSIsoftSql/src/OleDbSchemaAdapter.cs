/*
 * Maps each NodeType to an OLE DB schema rowset request on a connection and returns the resulting
 * DataTable. Tables for columns, procedure columns and parameters also gain a DATA_TYPE_STRING
 * column, filled by looking up each row's numeric DATA_TYPE in the provider's type table. Every
 * result passes through ReloadDataTable, which is given empty name lists, so columns keep the
 * provider's names. Error handling differs by kind: catalogs give null on any error, schemata give
 * an empty table, and the other kinds let exceptions reach the caller.
 */
using System;
using System.Linq;
using System.Data.OleDb;
using System.Data;
using System.Data.SqlClient;

namespace OSIsoft.Sql
{
    class OleDbSchemaAdapter
    {
        /// <summary>
        /// Views and View both read the Views rowset, Functions reads Procedures, and Keys reads
        /// Primary_Keys. A NodeType not listed in the switch returns null.
        /// </summary>
        public static DataTable GetSchema(OleDbConnection dbConnection, NodeType nodeType, string[] restrictions)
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

                case NodeType.View:
                    return GetView(dbConnection, restrictions);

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
            }

            return null;
        }
        

        /// <summary>
        /// Any exception from the provider is swallowed and turned into a null result.
        /// </summary>
        private static DataTable GetCatalogs(OleDbConnection dbConnection, string[] restrictions)
        {
            try
            {
                return ReloadDataTable(dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, restrictions), new string[] { }, new string[] { });
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// On any exception an empty DataTable with no columns is returned instead of null.
        /// </summary>
        private static DataTable GetSchemata(OleDbConnection dbConnection, string[] restrictions)
        {
            try
            {
                return ReloadDataTable(dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Schemata, restrictions), new string[] { }, new string[] { });
            }
            catch
            {
                return new DataTable();
            }
        }

        private static DataTable GetTables(OleDbConnection dbConnection, string[] restrictions)
        {
            return ReloadDataTable(dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions), new string[] { }, new string[] { });
        }

        private static DataTable GetViews(OleDbConnection dbConnection, string[] restrictions)
        {
            return ReloadDataTable(dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Views, restrictions), new string[] { }, new string[] { });
        }

        private static DataTable GetView(OleDbConnection dbConnection, string[] restrictions)
        {
            return ReloadDataTable(dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Views, restrictions), new string[] { }, new string[] { });
        }

        private static DataTable GetFunctions(OleDbConnection dbConnection, string[] restrictions)
        {
            return ReloadDataTable(dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Procedures, restrictions), new string[] { }, new string[] { });
        }

        /// <summary>
        /// The provider type table is fetched once per call and reused for every row. For example,
        /// a row whose DATA_TYPE is 3 gets the TYPE_NAME of the first provider type row whose
        /// DATA_TYPE is 3.
        /// </summary>
        private static DataTable GetColumns(OleDbConnection dbConnection, string[] restrictions)
        {
            var getColumnsOleDbDataTable = ReloadDataTable(dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions), new string[] { }, new string[] { });

            var mDataTypeStringColum = new DataColumn("DATA_TYPE_STRING", typeof(string));
            getColumnsOleDbDataTable.Columns.Add(mDataTypeStringColum);

            // An empty restriction array asks for all provider types.
            var dtDataTypes = dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, new object[] { });

            foreach (DataRow row in getColumnsOleDbDataTable.Rows)
            {
                row["DATA_TYPE_STRING"] = GetDataType(dtDataTypes, Convert.ToInt32(row["DATA_TYPE"]));
            }

            return getColumnsOleDbDataTable;
        }

        /// <summary>
        /// Same enrichment as GetColumns, applied to the Procedure_Columns rowset.
        /// </summary>
        private static DataTable GetProcedureColumns(OleDbConnection dbConnection, string[] restrictions)
        {
            var getColumnsOleDbDataTable = ReloadDataTable(dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Procedure_Columns, restrictions), new string[] { }, new string[] { });

            var mDataTypeStringColum = new DataColumn("DATA_TYPE_STRING", typeof(string));
            getColumnsOleDbDataTable.Columns.Add(mDataTypeStringColum);

            var dtDataTypes = dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, new object[] { });

            foreach (DataRow row in getColumnsOleDbDataTable.Rows)
            {
                row["DATA_TYPE_STRING"] = GetDataType(dtDataTypes, Convert.ToInt32(row["DATA_TYPE"]));
            }

            return getColumnsOleDbDataTable;
        }

        /// <summary>
        /// Same enrichment as GetColumns, applied to the Procedure_Parameters rowset.
        /// </summary>
        private static DataTable GetParameters(OleDbConnection dbConnection, string[] restrictions)
        {
            var getColumnsOleDbDataTable = ReloadDataTable(dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Procedure_Parameters, restrictions), new string[] { }, new string[] { });

            var mDataTypeStringColum = new DataColumn("DATA_TYPE_STRING", typeof(string));
            getColumnsOleDbDataTable.Columns.Add(mDataTypeStringColum);

            var dtDataTypes = dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Provider_Types, new object[] { });

            foreach (DataRow row in getColumnsOleDbDataTable.Rows)
            {
                row["DATA_TYPE_STRING"] = GetDataType(dtDataTypes, Convert.ToInt32(row["DATA_TYPE"]));
            }

            return getColumnsOleDbDataTable;
        }

        private static DataTable GetKeys(OleDbConnection dbConnection, string[] restrictions)
        {
            return ReloadDataTable(dbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, restrictions), new string[] { }, new string[] { });
        }

        /// <summary>
        /// Renames column inputColumnNames[i] to outputColumnNames[i] in the same table instance.
        /// The loop runs over the output list, so the input list must be at least as long. With the
        /// empty arrays used throughout this class, the table is returned unchanged.
        /// </summary>
        private static DataTable ReloadDataTable(DataTable dataTable, string[] inputColumnNames, string[] outputColumnNames)
        {
            for (var i = 0; i < outputColumnNames.Length; i++)
            {
                dataTable.Columns[inputColumnNames[i]].ColumnName = outputColumnNames[i];
            }

            return dataTable;
        }

        /// <summary>
        /// Uses a DataTable.Select filter such as "DATA_TYPE = 3". When several rows match, the
        /// first one's TYPE_NAME wins. When none match, the exception from reading rows[0]
        /// propagates to the caller.
        /// </summary>
        private static string GetDataType(DataTable dtDataTypes, int dataType)
        {
            DataRow[] rows = dtDataTypes.Select(string.Format("DATA_TYPE = {0}", dataType));
            return rows[0]["TYPE_NAME"].ToString();
        }
    }
}
