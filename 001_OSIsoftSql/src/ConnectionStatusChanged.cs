/*
 * Defines the connection and execution states shown for a connection, the two places a connection
 * can be opened from, and the event handler signatures for connection and execution status
 * changes.
 */
using System;

namespace OSIsoft.Sql
{
    public enum ConnectionStatus
    {
        csInitial,
        csDisconnected,
        csConnected,
        csExecution,
        csLoadingData,
        csSuccessful,
        csUnsuccessful,
        csCancelled,
        csConnecting,
        csConnectingFailed,
        csRestoring,
        csUnknown
    }

    public enum ConnectionSourceType
    {
        cstObjectExplorer,
        cstSolutionExplorer
    }

    public delegate void ConnectionStatusChangedEventHandler(System.Object sender, ConnectionStatusChangedEventArgs e);

    public delegate void ExecutionStatusChangedEventHandler(System.Object sender, ExecutionStatusChangedEventArgs e);
}
