/*
 * Describes a SQL Server kind of data source in the same shape as the OLE DB sources, but most
 * members return fixed values. It has no server registry and gives an empty connection string. It
 * returns a new SqlConnection with no connection string, and OpenConnection reports false without
 * opening anything. Schema reads go through SqlSchemaAdapter, and catalog tables get an empty
 * CATALOG_TYPE column. Equality and hashing rest on provider id and display name.
 */
using System;
using System.Linq;
using OSIsoft.Sql.Ui;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace OSIsoft.Sql
{
    public class SqlServerDatasource : IRelationalDataSource
    {
        private string progId = "SQLServer";

        #region IRelationalDataSource Members
        public string GetProgId()
        {
            return progId;
        }

        public string GetName()
        {
            return "SQL Server";
        }

        public string GetNames()
        {
            return "SQL Servers";
        }

        public IServerRegistry GetServerRegistry()
        {
            return null;
        }

        public string CreateConnectionString(IWin32Window owner, string serverName)
        {
            return "";
        }

        /// <summary>
        /// Both arguments are ignored; the returned connection has no connection string set.
        /// </summary>
        public DbConnection CreateConnection(int windowHandle, string serverName)
        {
            try
            {
                SqlConnection sqlConnection = new SqlConnection();
                return sqlConnection;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        public DbConnection CreateConnection(string serverName)
        {
            return CreateConnection(0, serverName);
        }

        /// <summary>
        /// Always returns false with a null exception, the same signal the OLE DB sources give for
        /// a cancelled open.
        /// </summary>
        public bool OpenConnection(IWin32Window owner, DbConnection connection, out Exception exception)
        {
            exception = null;
            return false;
        }

        /// <summary>
        /// The "as" cast hands a null connection to the adapter when the connection is not a
        /// SqlConnection.
        /// </summary>
        public DataTable GetSchema2(DbConnection connection, NodeType nodeType, string[] restrictions)
        {
            var dataTable = SqlSchemaAdapter.GetSchema(connection as SqlConnection, nodeType, restrictions);

            if ((nodeType == NodeType.Catalogs) && (!dataTable.Columns.Contains("CATALOG_TYPE")))
            {
                DataColumn customColumn = new DataColumn("CATALOG_TYPE", typeof(string));
                dataTable.Columns.Add(customColumn);
            }
            return dataTable;
        }

        public bool EnabledCustomObjects()
        {
            return false;
        }
        #endregion
        public override string ToString()
        {
            return GetName();
        }
        /// <summary>
        /// Requires the exact same runtime type, then compares the "SQLServer" provider id and
        /// display name.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If the reference is null return false
            if (obj == null || GetType() != obj.GetType())
                return false;
         
            // then cast and perform necessary operations
            if (ReferenceEquals(obj, null) && ReferenceEquals(this, null))
            {
                // Both are null
                return true;
            }
         
            IRelationalDataSource other = obj as IRelationalDataSource;
         
            // Perform comparison on relevant properties
            return  (progId == other.GetProgId() && GetName() == other.GetName());
        }
        /// <summary>
        /// Hashes the same pair that Equals compares, so equal instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (GetProgId() + @"\" + GetName()).GetHashCode();
        }
    }
}
