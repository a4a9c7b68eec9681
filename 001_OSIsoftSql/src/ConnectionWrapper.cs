/*
 * Bundles what identifies one connection, its source type, identifier and relational data source,
 * with its connection string and DbConnection. Get builds a lookup key with an empty string and no
 * connection. Equals ignores both of those fields, so such a key matches a fully populated wrapper
 * with the same source type, identifier and data source. GetHashCode draws on the data source name
 * and identifier only.
 */
using System;

namespace OSIsoft.Sql
{
  public class ConnectionWrapper
  {
    private ConnectionSourceType connectionSourceType;
    private string connectionIdentifier;
    private IRelationalDataSource relationalDataSource;
    private string connectionString;
    private System.Data.Common.DbConnection connection;

    public ConnectionSourceType ConnectionType
    {
      get { return connectionSourceType; }
      set
      {
        connectionSourceType = value;
      }
    }

    public string ConnectionIdentifier
    {
      get { return connectionIdentifier; }
      set
      {
        connectionIdentifier = value;
      }
    }

    public IRelationalDataSource RelationalDataSource
    {
      get { return relationalDataSource; }
      set
      {
        relationalDataSource = value;
      }
    }

    public string ConnectionString
    {
      get { return connectionString; }
      set
      {
        connectionString = value;
      }
    }

    public System.Data.Common.DbConnection Connection
    {
      get { return connection; }
      set
      {
        connection = value;
      }
    }

    public ConnectionWrapper(ConnectionSourceType connectionSourceType, string connectionIdentifier,
      IRelationalDataSource relationalDataSource, string connectionString, System.Data.Common.DbConnection connection)
    {
      this.connectionSourceType = connectionSourceType;
      this.connectionIdentifier = connectionIdentifier;
      this.relationalDataSource = relationalDataSource;
      this.connectionString = connectionString;
      this.connection = connection;
    }

    public static ConnectionWrapper Get(ConnectionSourceType connectionSourceType, string connectionIdentifier,
      IRelationalDataSource relationalDataSource)
    {
      // Lookup key: connection string empty and connection null, neither of which Equals compares.
      return new ConnectionWrapper(connectionSourceType, connectionIdentifier, relationalDataSource, "", null);
    }

    public override bool Equals(object obj)
    {
      if ((obj == null) || (GetType() != obj.GetType()))
      {
        return false;
      }

      if (obj == null && this == null)
      {
        return true;
      }

      ConnectionWrapper compareObj = obj as ConnectionWrapper;

      // Both identifiers must be non-empty, so a wrapper with an empty or null identifier is never
      // equal to anything, itself included. Example: identifiers "A" and "A" with equal data
      // sources but different source types are not equal.
      if(!string.IsNullOrEmpty(connectionIdentifier) && !string.IsNullOrEmpty(compareObj.connectionIdentifier) &&
        connectionIdentifier == compareObj.connectionIdentifier && connectionSourceType == compareObj.connectionSourceType &&
        relationalDataSource != null && compareObj.relationalDataSource != null && relationalDataSource.Equals(compareObj.relationalDataSource))
      { return true; }

      return false;
    }

    public override int GetHashCode()
    {
      // Example: data source name "Src" and identifier "A" hash the string "\Src\A". Source type
      // is left out, so wrappers that differ only in type share a hash yet stay unequal. GetName
      // is called, so relationalDataSource must be set.
      return String.Concat(@"\", relationalDataSource.GetName(), @"\", connectionIdentifier).GetHashCode();
    }   
  }
}
