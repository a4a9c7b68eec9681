using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace OSIsoft.Sql
{
    /// <summary>
    /// Defines relational data source that is used to query data.
    /// </summary>
    public interface IRelationalDataSource
    {
        /// <summary>
        /// Returns the string representation (ProgId) of the relational data source.
        /// </summary>
        string GetProgId();

        /// <summary>
        /// Returns a short display name (e.g. "OLE DB Provider for OSIsoft PI") of the relational data source.
        /// </summary>
        string GetName();

        /// <summary>
        /// Returns a long name that includes the display name as well as the provider of
        /// the current relational data source e.g. "OLE DB Provider for OSIsoft PI 
        /// (OSIsoft.PIOLEDB.4)".
        /// </summary>
        string GetNames();

        /// <summary>
        /// Returns the server registry for the relational data source.
        /// </summary>
        /// <returns>Returns already defined server registry if it set before.</returns>
        IServerRegistry GetServerRegistry();

        /// <summary>
        /// Returns a string made up of name/value pairs separated by semicolons used to connect a specific database. 
        /// </summary>
        /// <param name="owner">A Win32 window that wants to be the owner for this object.</param>
        /// <param name="serverName">The string used to connect a data source.</param>
        /// <returns>A string made up of name/value pairs separated by semicolons used to connect a specific database.</returns> 
        string CreateConnectionString(IWin32Window owner, string serverName);

        /// <summary>
        /// Creates database connection object.
        /// </summary>
        /// <param name="handle">A handle used to create the connection.</param>
        /// <param name="serverName">The server name to connect to if specified.</param>
        /// <returns>A database connection object.</returns>
        DbConnection CreateConnection(int handle, string serverName);

        DbConnection CreateConnection(string serverName);

        /// <summary>
        /// Opens a database connection with the property settings specified by the connection string 
        /// given.
        /// </summary>
        /// <param name="owner">Indicates the owner window for the connection.</param>
        /// <param name="connection">A connection that needs to be opened.</param>
        /// <param name="exception">Returns error information if the connection fails.</param>
        /// <returns>True if the connection is open; otherwise false.</returns>
        bool OpenConnection(IWin32Window owner, DbConnection connection, out Exception exception);

        DataTable GetSchema2(DbConnection connection, NodeType nodeType, string[] restrictions);

        bool EnabledCustomObjects();
    }
}
