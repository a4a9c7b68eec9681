// Stand-in for the OSIsoft.AF.PI server list as the explorer uses it: the PI servers named in the
// AF stand-in's store (AFStore.cs) with their PI points, a prompt to connect, and the connect-failure event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.PI
{
    public partial class PIServers : List<PIServer>
    {
        public PIServers()
        {
            foreach (StoreServer server in AFStore.LoadIndex().Servers)
                Add(new PIServer(server.Name));
        }

        /// <summary>Raised when a connection to a PI server fails; the store's servers always accept one.</summary>
        public event EventHandler<PIConnectFailedEventArgs> ConnectFailed;
    }

    public partial class PIServer
    {
        internal PIServer(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public bool IsConnected { get; private set; }

        /// <summary>The store asks for no credentials: the connection is made at once.</summary>
        public void ConnectWithPrompt(object owner)
        {
            IsConnected = true;
        }

        public override string ToString() { return Name; }
    }

    /// <summary>A PI point of a PI server in the store.</summary>
    public partial class PIPoint
    {
        internal PIPoint(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The server's points whose names match the filter (wildcards * and ?), in name order.</summary>
        public static PIPointList FindPIPoints(PIServer server, string nameFilter)
        {
            StoreServer stored = AFStore.LoadIndex().FindServer(server.Name);
            var found = new PIPointList();
            if (stored != null)
                found.AddRange(stored.Points.Where(p => AFSearch.Matches(nameFilter, p)).OrderBy(p => p, StringComparer.OrdinalIgnoreCase).Select(p => new PIPoint(p)));
            return found;
        }

        public override string ToString() { return Name; }
    }

    public partial class PIPointList : List<PIPoint>, IAFList
    {
        object IAFList.this[int index] { get { return this[index]; } }
    }

    public partial class PIConnectionException : Exception
    {
        public PIConnectionException(string message, bool isSecurityException) : base(message)
        {
            IsSecurityException = isSecurityException;
        }

        public bool IsSecurityException { get; private set; }
    }

    public partial class PIConnectFailedEventArgs : EventArgs
    {
        public PIConnectFailedEventArgs(PIServer server, PIConnectionException exception, bool allowAutoPrompt)
        {
            PIServer = server;
            Exception = exception;
            AllowAutoPrompt = allowAutoPrompt;
        }

        public PIServer PIServer { get; private set; }
        public PIConnectionException Exception { get; private set; }
        public bool AllowAutoPrompt { get; private set; }
    }
}
