using System;

namespace OSIsoft.Sql
{
    public enum ConnectionStatus
    {
        csDisconnected,
        csConnected,
        csExecution,
        csLoadingData,
        csSuccessful,
        csUnsuccessful,
        csCancelled,
        csConnecting,
        csConnectingFailed,
        csRestoring
    }

    public enum ConnectionSourceType
    {
        cstObjectExplorer,
        cstSolutionExplorer
    }

    public delegate void ConnectionStatusChangedEventHandler(System.Object sender, ConnectionStatusChangedEventArgs e);

    public delegate void ExecutionStatusChangedEventHandler(System.Object sender, ExecutionStatusChangedEventArgs e);
}
