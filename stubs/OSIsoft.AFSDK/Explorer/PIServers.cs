// Stand-in for the OSIsoft.AF.PI server list as the explorer uses it: the PI servers named in the
// AF stand-in's store (AFStore.cs), a prompt to connect, and the connect-failure event.
using System;
using System.Collections.Generic;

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
