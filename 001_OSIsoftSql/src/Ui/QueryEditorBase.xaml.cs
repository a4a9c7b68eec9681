/*
 * Base control for a query editor that owns one OLE DB connection, tracks its ConnectionStatus,
 * and raises events when the status or the result type changes. SetConnectionWrapper makes the
 * editor follow a shared master connection: whenever the master opens, the editor reopens its own
 * connection from the master's connection string. Connect instead opens a user-chosen connection
 * through a background delegate and swaps it in from the callback. The Connection setter moves the
 * StateChange subscription to each new connection, so that connection's state changes keep
 * ConnectionStatus current. Derived classes supply Execute and CancelExecution.
 */
namespace OSIsoft.Sql.Ui
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Interop;
    using System.Threading;

    /// <summary>
    /// Interaction logic for QueryEditorBase.xaml
    /// </summary>
    public abstract partial class QueryEditorBase : System.Windows.Controls.UserControl
    {
        #region Constants

            /// <summary>
            /// Error code carried by an OLE DB exception for a cancelled operation; errors with
            /// this code are not shown in a message box.
            /// </summary>
            private const uint DB_E_CANCELED = 0x80040E4EU;

        #endregion

        #region Field

            /// <summary>
            /// Backing delegate for ResultTypeChanged, updated without a lock by the custom
            /// accessors below.
            /// </summary>
            private ResultTypeChangedEventHandler ResultTypeChangedEvent;
            private ConnectionStatusChangedEventHandler ConnectionStatusChangedEvent;
            protected DbConnection connection;
            protected IRelationalDataSource relationalDataSource;
            /// <summary>
            /// Wrapper for the shared master connection the editor follows; null once Connect has
            /// detached it.
            /// </summary>
            internal ConnectionWrapper connectionWrapper;
            private OutputType resultType;
            private ConnectionStatus connectionStatus;
            /// <summary>
            /// Data source and connection from a pending Connect call; they replace the current
            /// ones only if the asynchronous open succeeds.
            /// </summary>
            private IRelationalDataSource newRelationalDataSource;
            private DbConnection newConnection;
            /// <summary>
            /// Status captured when Connect starts, restored by the callback when the open fails.
            /// </summary>
            private ConnectionStatus originalConnectionStatus;
            /// <summary>
            /// True while an open started by Connect is outstanding; the callback clears it
            /// whatever the outcome.
            /// </summary>
            private bool showConnecting;

            /// <summary>
            /// The value -1 means no per-editor timeout has been set, and Execute in the derived
            /// class then falls back to defaultCommandTimeout.
            /// </summary>
            internal int commandTimeout = -1;
            internal int defaultCommandTimeout;
            internal System.Windows.Forms.UserControl parentUserControl;
            private bool isDirty;

            /// <summary>
            /// Set when the master connection reports Open while this editor is executing or
            /// loading data. The editor's connection is then re-created after the run instead of in
            /// the middle of it.
            /// </summary>
            protected bool boolReconnect = false;
            /// <summary>
            /// Status bar found in the constructor and subscribed to ConnectionStatusChanged;
            /// derived classes use it to show elapsed time and row count.
            /// </summary>
            public QueryEditorStatusBar sbQueryEditor;

        #endregion

        #region Event

            public event ResultTypeChangedEventHandler ResultTypeChanged
            {
                // Lock-free add: combines the handler with a snapshot and publishes the result
                // only if the field still holds that snapshot. If another thread changed the field
                // in the meantime, CompareExchange returns the newer value and the loop retries
                // with it.
                add
                {
                    ResultTypeChangedEventHandler handler = ResultTypeChangedEvent;
                    ResultTypeChangedEventHandler handler2;
                    do
                    {
                        handler2 = handler;
                        ResultTypeChangedEventHandler value2 = (ResultTypeChangedEventHandler)Delegate.Combine(handler2, value);
                        handler = Interlocked.CompareExchange(ref ResultTypeChangedEvent, value2, handler2);
                    }
                    while (handler != handler2);
                }
                // Uses the same compare-and-retry loop as add, but with Delegate.Remove; removing
                // a handler that is not in the list leaves the list unchanged.
                remove
                {
                    ResultTypeChangedEventHandler handler = ResultTypeChangedEvent;
                    ResultTypeChangedEventHandler handler2;
                    do
                    {
                        handler2 = handler;
                        ResultTypeChangedEventHandler value2 = (ResultTypeChangedEventHandler)Delegate.Remove(handler2, value);
                        handler = Interlocked.CompareExchange(ref ResultTypeChangedEvent, value2, handler2);
                    }
                    while (handler != handler2);
                }
            }

            private void NotifyResultTypeChanged(string info)
            {
                // Listeners receive the current ResultType in the event args.
                if (ResultTypeChangedEvent != null)
                {
                    ResultTypeChangedEvent(this, new ResultTypeChangedEventArgs(this.ResultType));
                }
            }

            public event ConnectionStatusChangedEventHandler ConnectionStatusChanged
            {
                add
                {
                    ConnectionStatusChangedEventHandler handler = ConnectionStatusChangedEvent;
                    ConnectionStatusChangedEventHandler handler2;
                    do {
                        handler2 = handler;
                        ConnectionStatusChangedEventHandler name2 = (ConnectionStatusChangedEventHandler) Delegate.Combine(handler2, value);
                        handler = Interlocked.CompareExchange<ConnectionStatusChangedEventHandler>(ref ConnectionStatusChangedEvent, name2, handler2);
                    }
                    while (handler != handler2);
                }
                remove {
                    ConnectionStatusChangedEventHandler handler = ConnectionStatusChangedEvent;
                    ConnectionStatusChangedEventHandler handler2;
                    do {
                        handler2 = handler;
                        ConnectionStatusChangedEventHandler name2 = (ConnectionStatusChangedEventHandler) Delegate.Remove(handler2, value);
                        handler = Interlocked.CompareExchange<ConnectionStatusChangedEventHandler>(ref ConnectionStatusChangedEvent, name2, handler2);
                    }
                    while (handler != handler2);
                }
            }

            /// <summary>
            /// Public so callers can announce the current status again. The args carry the status,
            /// the connection's DataSource and the data source name, each replaced by an empty
            /// string when its object is null.
            /// </summary>
            public void NotifyConnectionStatusChanged(string info)
            {
                if (this.ConnectionStatusChangedEvent != null)
                {
                    this.ConnectionStatusChangedEvent(this, new ConnectionStatusChangedEventArgs(this.ConnectionStatus, this.connection == null ? "" : this.connection.DataSource, this.relationalDataSource == null ? "" : this.relationalDataSource.GetName()));
                }
            }

        #endregion

        #region Property

            public OutputType ResultType
            {
                get
                {
                    return resultType;
                }
                set
                {
                    // Assigning the value already held raises no event.
                    if (value != this.resultType)
                    {
                        this.resultType = value;
                        if (this.ResultTypeChangedEvent != null)
                        {
                            this.NotifyResultTypeChanged("ResultType");
                        }
                    }
                }
            }

            public DbConnection Connection
            {
                get
                {
                    return this.connection;
                }
                set
                {
                    // Swapping connections moves the StateChange subscription, so only the current
                    // connection updates ConnectionStatus.
                    if (this.connection != value)
                    {
                        if (this.connection != null)
                        {
                            this.connection.StateChange -= new StateChangeEventHandler(this.Connection_StateChange);
                        }
                        if (value != null)
                        {
                            value.StateChange += new StateChangeEventHandler(this.Connection_StateChange);
                        }
                        this.connection = value;
                        // Status is derived from the new connection's state: null or Closed means
                        // disconnected, and any other state, Connecting included, means connected.
                        if ((this.connection == null) || (this.connection.State == ConnectionState.Closed))
                        {
                            this.ConnectionStatus = ConnectionStatus.csDisconnected;
                        }
                        else if (this.ConnectionStatus == ConnectionStatus.csConnected)
                        {
                            // The status is unchanged, so the ConnectionStatus setter would stay
                            // silent; notifying here lets listeners such as the status bar pick up
                            // the new connection's DataSource.
                            if (this.ConnectionStatusChangedEvent != null)
                            {
                                NotifyConnectionStatusChanged("ConnectionStatus");
                            }
                        }
                        else
                        {
                            this.ConnectionStatus = ConnectionStatus.csConnected;
                        }
                    }
                }
            }

            public IRelationalDataSource RelationalDataSource
            {
                get
                {
                    return relationalDataSource;
                }
                set
                {
                    relationalDataSource = value;
                }
            }

            public ConnectionStatus ConnectionStatus
            {
                get
                {
                    return this.connectionStatus;
                }
                set
                {
                    // Only a real change raises the event, which is why CallbackMethod passes
                    // through an intermediate value to force a notification.
                    if (this.connectionStatus != value)
                    {
                        this.connectionStatus = value;
                        if (this.ConnectionStatusChangedEvent != null)
                        {
                            NotifyConnectionStatusChanged("ConnectionStatus");
                        }
                    }
                }
            }

            public bool ShowConnecting
            {
                get
                {
                    return showConnecting;
                }
            }

            public bool IsDirty
            {
                get
                {
                    return this.isDirty;
                }
                set
                {
                    if (value != this.isDirty)
                    {
                        this.isDirty = value;
                    }
                }
            }

            public List<ConnectionWrapper> ConnectionList { get; set; }
        #endregion

        #region Member Function

            /// <summary>
            /// The new OleDbConnection is Closed, so the Connection setter first sets
            /// csDisconnected and csInitial then overrides it. Both changes happen before the
            /// status bar subscribes, so the status bar receives neither.
            /// </summary>
            public QueryEditorBase()
            {
                InitializeComponent();

                this.Connection = new System.Data.OleDb.OleDbConnection();
                this.ConnectionStatus = ConnectionStatus.csInitial;

                // Only the first QueryEditorStatusBar among the grid's children is used and
                // subscribed.
                foreach (UIElement element in gridQueryEditorBase.Children)
                {
                    if (element is QueryEditorStatusBar)
                    {
                        sbQueryEditor = element as QueryEditorStatusBar;
                        ConnectionStatusChanged += new ConnectionStatusChangedEventHandler(sbQueryEditor.QueryEditorBase_ConnectionStatusChanged);
                        break;
                    }
                }
            }

            public void SetConnectionList(List<ConnectionWrapper> connectionList)
            {
                this.ConnectionList = connectionList;
            }

            /// <summary>
            /// Follows a shared master connection by moving the StateChange handler from the
            /// previous wrapper's connection to the new one. If the new master is already open, the
            /// editor's own connection opens right away. Passing the same wrapper again does
            /// nothing, and passing null only detaches.
            /// </summary>
            public void SetConnectionWrapper(ConnectionWrapper connectionWrapper)
            {
                if (this.connectionWrapper != connectionWrapper)
                {
                    if (this.connectionWrapper != null)
                    {
                        this.connectionWrapper.Connection.StateChange -= new StateChangeEventHandler(MasterConnection_StateChange);
                    }

                    this.connectionWrapper = connectionWrapper;

                    if (this.connectionWrapper != null)
                    {
                        this.connectionWrapper.Connection.StateChange += new StateChangeEventHandler(MasterConnection_StateChange);

                        if (this.connectionWrapper.Connection.State == ConnectionState.Open)
                        {
                            InitConnection();
                        }
                    }
                }
            }

            /// <summary>
            /// Replaces the editor's connection with a fresh OleDbConnection built from the
            /// wrapper's connection string, so the editor shares the string but not the connection
            /// object with the master. Opening raises StateChange, which updates ConnectionStatus
            /// through Connection_StateChange. connectionWrapper must be set beforehand. Errors are
            /// shown in a message box, except cancellation.
            /// </summary>
            protected void InitConnection()
            {
                try
                {
                    if (this.Connection != null)
                    {
                        // The old connection is closed before it is replaced; the setter then
                        // detaches its handler.
                        this.Connection.Close();
                    }

                    this.Connection = new System.Data.OleDb.OleDbConnection(this.connectionWrapper.ConnectionString);
                    this.relationalDataSource = connectionWrapper.RelationalDataSource;
                    this.Connection.Open();
                }
                catch (System.Data.OleDb.OleDbException ex)
                {
                    if (unchecked((uint)ex.ErrorCode) != DB_E_CANCELED)
                    {
                        System.Windows.MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
                catch (System.Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            /// <summary>
            /// Mirrors the master connection. When the master opens and the editor's connection is
            /// missing or closed, the editor reconnects. When the master closes, the editor's
            /// connection is closed unless a query is executing or loading. When the master reports
            /// Open while the editor is busy, the reconnect is deferred through boolReconnect.
            /// </summary>
            private void MasterConnection_StateChange(object sender, System.Data.StateChangeEventArgs e)
            {
                if (connectionWrapper.Connection.State == ConnectionState.Open)
                {
                    if (this.Connection == null || this.Connection.State == ConnectionState.Closed)
                    {
                        this.InitConnection();
                        return;
                    }
                }

                if (connectionWrapper.Connection.State == ConnectionState.Closed && this.Connection.State == ConnectionState.Open)
                {
                    // Example: the master closes during csExecution. This branch leaves the
                    // editor's connection open, and SetElapsedTime in the derived class closes it
                    // when the run reports back.
                    if (this.ConnectionStatus != ConnectionStatus.csExecution && this.ConnectionStatus != ConnectionStatus.csLoadingData)
                    {
                        this.Connection.Close();
                    }
                } 
                else if (connectionWrapper.Connection.State == ConnectionState.Open && this.Connection.State == ConnectionState.Open)
                {
                    if (this.ConnectionStatus == ConnectionStatus.csExecution || this.ConnectionStatus == ConnectionStatus.csLoadingData)
                    {
                        boolReconnect = true;
                    }
                }
            }

            protected void Connection_StateChange(object sender, System.Data.StateChangeEventArgs e)
            {
                // Maps connection state to editor status; states such as Executing, Fetching or
                // Broken leave the status as it was.
                if (e.CurrentState == ConnectionState.Closed)
                {
                    this.ConnectionStatus = ConnectionStatus.csDisconnected;
                } 
                else if (e.CurrentState == ConnectionState.Open)
                {
                    this.ConnectionStatus = ConnectionStatus.csConnected;
                }
                else if (e.CurrentState == ConnectionState.Connecting)
                {
                    this.ConnectionStatus = ConnectionStatus.csConnecting;
                }
            }

            /// <summary>
            /// Starts opening a user-chosen connection without blocking the UI. The data source
            /// builds a connection and a connection string, with this control's window as owner. An
            /// empty string ends the call before any swap, detach or background open takes place.
            /// </summary>
            public void Connect(IRelationalDataSource relationalDataSource)
            {
                this.newRelationalDataSource = relationalDataSource;

                System.Windows.Forms.IWin32Window window = null;
                // The window lookup throws when the control has no hosting HwndSource, and that
                // exception is swallowed here.
                try
                {
                    HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
                    window = new OldWindow(source.Handle);
                }
                catch
                {
                }

                this.newConnection = relationalDataSource.CreateConnection(window.Handle.ToInt32(), null);
                this.newConnection.ConnectionString = relationalDataSource.CreateConnectionString(window, null);

                if (!string.IsNullOrEmpty(this.newConnection.ConnectionString))
                {
                    
                    // Saved so a failed open can restore the prior status.
                    this.originalConnectionStatus = this.ConnectionStatus;

                    // Detaching from the master means its state changes no longer close or reopen
                    // the editor's connection.
                    if (this.connectionWrapper != null)
                    {
                        this.connectionWrapper.Connection.StateChange -= new StateChangeEventHandler(MasterConnection_StateChange);
                        this.connectionWrapper = null;
                    }

                    DelegateOpenConnection delegateOpenConnection = new DelegateOpenConnection(relationalDataSource.OpenConnection);
                    Exception exception;
                    // The open runs on a thread-pool thread through the delegate's BeginInvoke,
                    // with the delegate passed as state so CallbackMethod can call EndInvoke on
                    // it. BeginInvoke does not fill the exception argument; the real exception
                    // comes back from EndInvoke.
                    delegateOpenConnection.BeginInvoke(window, this.newConnection, out exception, CallbackMethod, delegateOpenConnection);
                    this.showConnecting = true;
                }
            }

            /// <summary>
            /// Completes the asynchronous open on the worker thread. On success, the new data
            /// source and connection replace the current ones, and the Connection setter derives
            /// the status from the opened connection. On failure with an exception,
            /// csConnectingFailed is set and the message shown. Every failure ends by restoring the
            /// status saved in Connect.
            /// </summary>
            private void CallbackMethod(IAsyncResult result)
            {
                Exception ex;
                DelegateOpenConnection del = (DelegateOpenConnection)result.AsyncState;

                bool success = del.EndInvoke(out ex, result);
                this.showConnecting = false;

                if (success)
                {
                    // Clearing the wrapper keeps the editor from following a master while it uses
                    // the user-chosen connection.
                    this.connectionWrapper = null;
                    this.relationalDataSource = this.newRelationalDataSource;
                    this.Connection = this.newConnection;
                }
                else
                {
                    if (ex != null)
                    {
                        this.ConnectionStatus = ConnectionStatus.csConnectingFailed;
                        System.Windows.Forms.MessageBox.Show(new WindowWrapper(Process.GetCurrentProcess().MainWindowHandle), ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }

                    // change and then change back to trigger ConnectionStatusChangedEvent
                    this.ConnectionStatus = ConnectionStatus.csRestoring;
                    // Example: starting from csConnected, the status goes to csRestoring and then
                    // back to csConnected, producing two events even though the final value equals
                    // the starting one.
                    System.Threading.Thread.Sleep(100);
                    this.ConnectionStatus = this.originalConnectionStatus;
                }
            }

            internal void SetResultType(OutputType resultType)
            {
                this.ResultType = resultType;
            }

            /// <summary>
            /// Sets the timeout for later Execute calls; -1 returns to the default.
            /// </summary>
            internal void SetCommandTimeout(int commandTimeout)
            {
                this.commandTimeout = commandTimeout;
            }
        #endregion

        /// <summary>
        /// Matches IRelationalDataSource.OpenConnection so Connect can run it asynchronously; the
        /// bool reports success and the out parameter carries the failure.
        /// </summary>
        private delegate bool DelegateOpenConnection(System.Windows.Forms.IWin32Window owner, DbConnection connection, out Exception exception);
        /// <summary>
        /// Derived editors run the current command; the bool reports whether a run was started.
        /// </summary>
        public abstract bool Execute();
        public abstract void CancelExecution();
    }
}
