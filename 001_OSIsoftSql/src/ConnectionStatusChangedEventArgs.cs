/*
 * Event data carrying a connection's new status together with the server and relational data
 * source names it concerns. All three are set by the constructor and exposed read-only. Unlike
 * most of the event-argument classes here, it does not derive from EventArgs.
 */
namespace OSIsoft.Sql
{
    public class ConnectionStatusChangedEventArgs
    {
        private ConnectionStatus connectionStatus;
        private string serverName;
        private string relationalDataSourceName;

        public ConnectionStatus ConnectionStatus
        {
            get { return connectionStatus; }
        }

        public string ServerName
        {
            get { return serverName; }            
        }

        public string RelationalDataSourceName
        {
            get { return relationalDataSourceName; }
        }

        public ConnectionStatusChangedEventArgs(ConnectionStatus connectionStatus, string serverName, string relationalDataSourceName)
        {
            this.connectionStatus = connectionStatus;

            this.serverName = serverName;
            this.relationalDataSourceName = relationalDataSourceName;
        }
    }
}
