/*
 * Describes the AF server kind of relational data source for the PIOLEDBEnt provider. It supplies
 * the provider id and display names, shows a dialog to build a connection string, builds OLE DB
 * connections without opening them, and opens them on request. Schema reads go through
 * OleDbSchemaAdapter; a catalog table without a CATALOG_TYPE column gets one here, filled in per
 * row. OpenConnection uses its out parameter to tell a cancelled open apart from a real failure.
 * Two instances count as equal when provider id and name match, and GetHashCode is built from the
 * same pair.
 */
using System;
using System.Linq;
using OSIsoft.Sql.Ui;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.Common;
using System.Data;
using System.Data.SqlClient;
namespace OSIsoft.Sql
{
    public class AfDatasource : IRelationalDataSource
    {
        /// <summary>
        /// DB_E_CANCELED error
        /// </summary>
        /// <remarks> 
        /// Used when a connection is aborted by a sql command. 
        /// </remarks> 
        private const uint DB_E_CANCELED = 0x80040E4E;

        /// <summary>
        /// Written as the Provider entry of every connection string built here, and compared in
        /// Equals and hashed in GetHashCode.
        /// </summary>
        private string progId = "PIOLEDBEnt";

        #region IRelationalDataSource Members
        /// <summary>
        /// Holds the server name given to the most recent CreateConnection call, null included.
        /// </summary>
        private string serverName = null;
        public string GetProgId()
        {
            return progId;
        }

        public string GetName()
        {
            return "AF Server";
        }

        public string GetNames()
        {
            return "AF Servers";
        }

        public IServerRegistry GetServerRegistry()
        {
            return new AFServerRegistry();
        }

        /// <summary>
        /// The dialog's first argument is true whenever a non-empty server name is passed. An OK
        /// result returns the dialog's connection string as is; any other result returns null.
        /// </summary>
        public string CreateConnectionString(IWin32Window owner, string serverName)
        {

            var dlg = new AFConnectionDialog(!string.IsNullOrEmpty(serverName), this, serverName);
            if (dlg.ShowDialog(owner) == DialogResult.OK)
            {
                return dlg.GetConnectionString();
            }
            return null;
        }

        /// <summary>
        /// Builds the connection string by position: {0} provider, {4} optional Data Source, {1}
        /// timeout, {2} server-selection flag, {3} window handle, {5} a new Guid. For example,
        /// server "srv1" and handle 0 give "Provider=PIOLEDBEnt;Data Source=srv1;Connect
        /// Timeout=…;Prompt=1;Session ID=-1;Disable Server Selection=True;Window handle=0;Unique
        /// ID=&lt;guid&gt;". Any exception is shown in a message box and null is returned.
        /// </summary>
        public DbConnection CreateConnection(int windowHandle, string serverName)
        {
            try
            {
                this.serverName = serverName;
                bool disableServerNameSelection = !string.IsNullOrEmpty(serverName);
                // A null name leaves out the Data Source entry entirely, while an empty name
                // yields "Data Source=;" together with Disable Server Selection=False.
                string dataSource = (serverName == null ? "" : "Data Source=" + serverName + ";");

                var oleDbConnection = new OleDbConnection(
                    string.Format("Provider={0};{4}Connect Timeout={1};Prompt=1;Session ID=-1;" +
                                "Disable Server Selection={2};Window handle={3};Unique ID={5}", progId, Constants.CONST_CONNECTION_TIMEOUT,
                                                                disableServerNameSelection.ToString(),
                                                                windowHandle, dataSource, Guid.NewGuid()));
                return oleDbConnection;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Same as the two-argument overload with window handle 0.
        /// </summary>
        public DbConnection CreateConnection(string serverName)
        {
            return CreateConnection(0, serverName);
        }

        /// <summary>
        /// Outcomes: true with exception null on success; false with exception null when the
        /// provider reports DB_E_CANCELED; false with the caught exception for any other error.
        /// </summary>
        public bool OpenConnection(IWin32Window owner, DbConnection connection, out Exception exception)
        {
            exception = null;
            try
            {
                connection.Open();

                return true;
            }
            catch (OleDbException ex)
            {
                // ErrorCode is a signed int, so the unchecked cast reinterprets its bits as uint
                // before comparing with the constant.
                if (unchecked((uint)ex.ErrorCode) != DB_E_CANCELED)
                {
                    exception = ex;
                }
                else
                {
                    exception = null;
                }
                return false;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public DataTable GetSchema2(DbConnection connection, NodeType nodeType, string[] restrictions)
        {
            var dataTable = OleDbSchemaAdapter.GetSchema(connection as OleDbConnection, nodeType, restrictions);

            //Imparcial check because AFSDK was not returning the type of database
            //This check will be usefull when or if this issue will be fixed
            if ((nodeType == NodeType.Catalogs) && (!dataTable.Columns.Contains("CATALOG_TYPE")))
            {
                DataColumn customColumn = new DataColumn("CATALOG_TYPE", typeof(string));
                dataTable.Columns.Add(customColumn);

                // Rows named UnitOfMeasure or System keep a DBNull CATALOG_TYPE; every other
                // catalog row is marked "AFDatabase".
                foreach (DataRow row in dataTable.Rows)
                {
                    var catalogName = System.Convert.ToString(row["CATALOG_NAME"]);
                    if ((catalogName != "UnitOfMeasure") && (catalogName != "System"))
                        row["CATALOG_TYPE"] = "AFDatabase";
                }

            }
            return dataTable;
        }

        public bool EnabledCustomObjects()
        {
            return true;
        }
        #endregion
        public override string ToString()
        {
            return GetName();
        }
        /// <summary>
        /// The exact runtime type must match before provider id and display name are compared.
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
        /// Combines the same two values that Equals compares, so equal instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (progId + @"\" + GetName()).GetHashCode();
        }

    }
}
