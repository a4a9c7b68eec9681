/*
 * Describes the PI server kind of data source for the PIOLEDB provider, built in the same shape as
 * the AF source. A dialog builds connection strings, CreateConnection builds an OleDbConnection
 * without opening it, and OpenConnection tells a cancelled open apart from an error. Schema reads
 * go through OleDbSchemaAdapter. Unlike AF, catalog tables get an empty CATALOG_TYPE column and
 * custom objects are reported as disabled. Equality and hashing rest on provider id and display
 * name.
 */
using System;
using System.Linq;
using OSIsoft.Sql.Ui;
using System.Data.Common;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Data;

namespace OSIsoft.Sql
{
    public class PiDatasource : IRelationalDataSource
    {
        /// <summary>
        /// Written as the Provider entry of connection strings and used in Equals and GetHashCode.
        /// </summary>
        private string progId = "PIOLEDB";

        #region IRelationalDataSource Members
        public string GetProgId()
        {
            return progId;
        }

        public string GetName()
        {
            return "PI Server";
        }

        public string GetNames()
        {
            return "PI Servers";
        }

        public IServerRegistry GetServerRegistry()
        {
            return new PIServerRegistry();
        }

        /// <summary>
        /// A trailing semicolon is appended to the dialog's string on OK; any other dialog result
        /// returns null.
        /// </summary>
        public string CreateConnectionString(IWin32Window owner, string serverName)
        {
            var dlg = new PIConnectionDialog(!string.IsNullOrEmpty(serverName), this, serverName);
            if (dlg.ShowDialog(owner) == DialogResult.OK)
            {
                return dlg.GetConnectionString() + ";";
            }
            return null;
        }

        /// <summary>
        /// DB_E_CANCELED error
        /// </summary>
        /// <remarks> 
        /// Used when a connection is aborted by a sql command. 
        /// </remarks> 
        private const uint DB_E_CANCELED = 0x80040E4E;

        /// <summary>
        /// Unlike the AF source, Data Source is always written, so a null or empty name gives "Data
        /// Source=;". For example, server "pi1" with handle 0 gives "Provider=PIOLEDB;Data
        /// Source=pi1;Connect Timeout=…;Prompt=1;Session ID=-1;Disable Server Selection=True;Window
        /// handle=0;Unique ID=&lt;guid&gt;". Exceptions are shown in a message box and null is
        /// returned.
        /// </summary>
        public DbConnection CreateConnection(int windowHandle, string serverName)
        {
            try
            {
                bool disableServerNameSelection = !string.IsNullOrEmpty(serverName);
                var oleDbConnection = new OleDbConnection(
                    string.Format("Provider={0};Data Source={1};Connect Timeout={2};Prompt=1;Session ID=-1;Disable Server Selection={3};Window handle={4};Unique ID={5}", progId, serverName, Constants.CONST_CONNECTION_TIMEOUT, disableServerNameSelection.ToString(), windowHandle, Guid.NewGuid()));
                return oleDbConnection;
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
        /// Returns true on success. A DB_E_CANCELED provider error returns false with a null
        /// exception; any other error returns false with that exception.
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
                // The unchecked cast turns the signed HRESULT into uint so it can match the
                // constant.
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

        /// <summary>
        /// A CATALOG_TYPE column added here is left without values, so every catalog row reads
        /// DBNull for it.
        /// </summary>
        public DataTable GetSchema2(DbConnection connection, NodeType nodeType, string[] restrictions)
        {
            var dataTable = OleDbSchemaAdapter.GetSchema(connection as OleDbConnection, nodeType, restrictions);

            //Imparcial check because AFSDK was not returning the type of database
            //This check will be usefull when or if this issue will be fixed
            if ((nodeType == NodeType.Catalogs) && (!dataTable.Columns.Contains("CATALOG_TYPE")))
            {
                DataColumn customColumn = new DataColumn("CATALOG_TYPE", typeof(string));
                dataTable.Columns.Add(customColumn);

            }
            return dataTable;
        }

        /// <summary>
        /// Returns false, whereas the AF source returns true.
        /// </summary>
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
        /// Requires the exact same runtime type, then compares provider id and display name.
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
            return (progId == other.GetProgId() && GetName() == other.GetName());
        }
        /// <summary>
        /// Hashes the same pair that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return (GetProgId() + @"\" + GetName()).GetHashCode();
        }
    }
}
