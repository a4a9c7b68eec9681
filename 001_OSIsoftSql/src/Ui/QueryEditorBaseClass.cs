/*
 * Generic query editor pairing an editor pane of type T1, which builds a command from its text,
 * with a result pane of type T2, which receives the rows. Execute hands the command to a
 * CommandExecutor on a thread-pool thread. The executor is given SetElapsedTimeCallback to report
 * csLoadingData, and ExecuteQueryCallback collects the outcome. ThreadFinished then sets the final
 * status and queues result updates to the dispatcher. SetElapsedTime, queued through the
 * dispatcher, closes or re-creates the editor's connection to match the master connection before
 * recording the status and elapsed time.
 */
namespace OSIsoft.Sql.Ui
{
    using System;
    using System.Data.Common;
    using System.Drawing;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Data;

    public partial class QueryEditorBaseClass<T1, T2> : QueryEditorBase where T1 : UserControl, ICommandSource where T2 : UserControl, ICommandResult
    {
        #region Constants

            private const uint DB_E_CANCELED = 0x80040E4EU;

        #endregion

        #region Delegate

            /// <summary>
            /// Matches CommandExecutor.Execute so it can run through BeginInvoke; ThreadFinished
            /// treats a return of 0 as success.
            /// </summary>
            private delegate int ExecuteQueryAsync(out int rowCount, out Exception ex);
            private delegate void DelegateRefreshData();
            private delegate void DelegateThreadFinished(int result);
            private delegate void DelegateSetElapsedTime(TimeSpan elapsedTime, ConnectionStatus connectionStatus);
            private delegate void DelegateCancelExecution();

        #endregion

        #region Field

            internal T1 editorPane;
            internal T2 resultPane;
            /// <summary>
            /// Moment Execute started; elapsed times are measured from it.
            /// </summary>
            private DateTime dtStartOfExecution;
            /// <summary>
            /// Filled by EndInvoke; a value below 0 is taken as a command that returned no rows,
            /// and ThreadFinished then hides the grid tab.
            /// </summary>
            private int rowCount;
            /// <summary>
            /// Exception from the last run, filled by EndInvoke; ThreadFinished reads it only when
            /// the result is not 0.
            /// </summary>
            private Exception ex;
            private DelegateSetElapsedTime delegateSetElapsedTime;
            private DelegateThreadFinished delegateThreadFinished;
            private DelegateRefreshData delegateRefreshData;
            /// <summary>
            /// Executor of the current run, used by CancelExecution.
            /// </summary>
            private CommandExecutor commandExecutor;
            /// <summary>
            /// Folder offered when saving results to a file, set by SetQueryOptions.
            /// </summary>
            private string defaultLocation;
        #endregion

        #region Member Function

            /// <summary>
            /// Builds both panes with their parameterless constructors and places the editor in row
            /// 0 and the results in row 1 of the base grid. A QueryEditorPane gets a back reference
            /// and follows ResultType changes. The result pane must be a ResultPane, because its
            /// RefreshData is bound here.
            /// </summary>
            public QueryEditorBaseClass() : base()
            {
                this.editorPane = Activator.CreateInstance<T1>();
                this.gridQueryEditorBase.Children.Add(this.editorPane);
                Grid.SetColumn(this.editorPane, 0);
                Grid.SetRow(this.editorPane, 0);

                if (this.editorPane is QueryEditorPane)
                { 
                    (this.editorPane as QueryEditorPane).queryEditorBase = this;
                    this.ResultTypeChanged += new ResultTypeChangedEventHandler((this.editorPane as QueryEditorPane).QueryEditorBaseClass_ResultTypeChanged);
                }

                this.resultPane = Activator.CreateInstance<T2>();
                this.resultPane.Margin = new Thickness(0, 4, 0, 0);
                this.gridQueryEditorBase.Children.Add(this.resultPane);
                Grid.SetColumn(this.resultPane, 0);
                Grid.SetRow(this.resultPane, 1);

                this.delegateThreadFinished = new DelegateThreadFinished(this.ThreadFinished);
                this.delegateSetElapsedTime = new DelegateSetElapsedTime(this.SetElapsedTime);
                this.delegateRefreshData = new DelegateRefreshData((this.resultPane as ResultPane).RefreshData);
            }

            public void Execute(ConnectionWrapper connectionWrapper)
            {
                // Binds to the master connection, which opens the editor's own connection if the
                // master is already open, before running.
                this.SetConnectionWrapper(connectionWrapper);
                this.Execute();
            }

            /// <summary>
            /// Runs the editor's command (the selection, or all the text) on a worker thread; the
            /// results stream into the result pane. Output to a file first asks for the file.
            /// </summary>
            public override bool Execute()
            {
                ResultPane pane = this.resultPane as ResultPane;
                pane.ResultType = this.ResultType;
                // Output to a file asks for a target first; cancelling that returns false and
                // nothing runs.
                if (this.ResultType == OutputType.otFile && !pane.SaveResultIntoFile(this.defaultLocation))
                {
                    return false;
                }
                pane.PrepareTabItems();

                // The command uses the editor's own connection, not the master's.
                IDbCommand command = this.editorPane.CreateCommand(this.Connection);
                this.dtStartOfExecution = DateTime.Now;
                this.ConnectionStatus = ConnectionStatus.csExecution;
                // Example: commandTimeout -1 with defaultCommandTimeout 30 gives 30, while
                // commandTimeout 0 stays 0.
                this.commandExecutor = new CommandExecutor(command,
                    new CommandResultOptions { CommandTimeout = this.commandTimeout == -1 ? this.defaultCommandTimeout : this.commandTimeout },
                    this.resultPane, this.SetElapsedTimeCallback);
                ExecuteQueryAsync executeQueryAsync = this.commandExecutor.Execute;
                // BeginInvoke does not write rowCount and ex; ExecuteQueryCallback fills them from
                // EndInvoke.
                executeQueryAsync.BeginInvoke(out this.rowCount, out this.ex, this.ExecuteQueryCallback, executeQueryAsync);
                return true;
            }

            /// <summary>
            /// Puts the text of a stored or generated query into the editor.
            /// </summary>
            public bool SetQuery(Query query)
            {
                QueryEditorPane pane = this.editorPane as QueryEditorPane;
                // Returns false, leaving the text unchanged, when the editor pane is not a
                // QueryEditorPane or no query is given.
                if (pane == null || query == null)
                {
                    return false;
                }
                pane.RtbQuery.Text = query.ToString();
                return true;
            }

            public bool Prepare()
            {
                (this.resultPane as ResultPane).gridTabItem.Clear();
                (this.resultPane as ResultPane).textTabItem.Clear();

                // Sets csConnected directly, without checking the connection's actual state.
                this.ConnectionStatus = ConnectionStatus.csConnected;

                return true;
            }

            public void Prepare(ConnectionWrapper connectionWrapper)
            {
                // Unlike SetConnectionWrapper, this stores the wrapper without subscribing to its
                // StateChange or opening a connection.
                this.connectionWrapper = connectionWrapper;
                this.RelationalDataSource = this.connectionWrapper.RelationalDataSource;
                this.Prepare();
            }

            public override void CancelExecution()
            {
                // Cancel is queued to the UI thread behind pending work; it needs a prior Execute,
                // since commandExecutor is set only there.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new DelegateCancelExecution(delegate {
                    this.commandExecutor.Cancel();
                }));
            }

            /// <summary>
            /// OLE DB internal thread to prevent application blocking
            /// </summary>
            internal void ExecuteQueryCallback(IAsyncResult asyncResult)
            {
                ExecuteQueryAsync del = (ExecuteQueryAsync)asyncResult.AsyncState;
                // EndInvoke returns the executor's result and rewrites rowCount and ex.
                // ThreadFinished is then called directly on this worker thread and uses the
                // dispatcher for its UI work.
                int result = del.EndInvoke(out this.rowCount, out this.ex, asyncResult);
                delegateThreadFinished(result);
            }

            public void SetElapsedTimeCallback(IAsyncResult result)
            {
                // Reports csLoadingData together with the time since Execute began; the update is
                // queued to the UI thread.
                this.Dispatcher.BeginInvoke(this.delegateSetElapsedTime, new object[] { DateTime.Now.Subtract(this.dtStartOfExecution), ConnectionStatus.csLoadingData });
            }

            /// <summary>
            /// Chooses the final status. A result of 0 is success; otherwise an OleDbException with
            /// the cancel code counts as cancelled, and anything else as unsuccessful. After a
            /// success with rows, the result pane is refreshed and the row count posted. With
            /// rowCount below 0, the elapsed time is posted as zero and the grid tab is hidden.
            /// </summary>
            private void ThreadFinished(int result)
            {
                if (result == 0)
                {
                    this.ConnectionStatus = ConnectionStatus.csSuccessful;
                    System.Threading.Thread.Sleep(100);

                    if (rowCount > -1)
                    {
                        this.Dispatcher.BeginInvoke(this.delegateRefreshData, new object[] { });
                        // Text output is filled directly on this thread rather than through the
                        // dispatcher, and the row count is read here when the BeginInvoke
                        // arguments are built.
                        if (this.ResultType == OutputType.otText)
                        {
                            (this.resultPane as ResultPane).FillData();
                        }
                        this.Dispatcher.BeginInvoke(this.sbQueryEditor.delegateSetRowCount, new object[] { (this.resultPane as ResultPane).GetRowCount() });
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(this.delegateSetElapsedTime, new object[] { TimeSpan.Zero, ConnectionStatus.csSuccessful });
                        this.Dispatcher.BeginInvoke((this.resultPane as ResultPane).delegateHideGridTabItem, null);
                    }
                }
                else if (this.ex is System.Data.OleDb.OleDbException && unchecked((uint)(this.ex as System.Data.OleDb.OleDbException).ErrorCode) == DB_E_CANCELED)
                {
                    this.Dispatcher.BeginInvoke(this.delegateSetElapsedTime, new object[] { DateTime.Now.Subtract(this.dtStartOfExecution), ConnectionStatus.csCancelled });
                }
                else
                {
                    this.Dispatcher.BeginInvoke(this.delegateSetElapsedTime, new object[] { DateTime.Now.Subtract(this.dtStartOfExecution), ConnectionStatus.csUnsuccessful });
                }
            }

            /// <summary>
            /// Runs on the UI thread at the loading stage and the final stage. If the master has
            /// closed while the editor's connection is open, that connection is closed, and its
            /// StateChange sets csDisconnected instead of the given status. If both connections are
            /// open and a reconnect was deferred, the connection is rebuilt. boolReconnect is
            /// cleared at the end, so a deferred reconnect is applied at most once.
            /// </summary>
            private void SetElapsedTime(TimeSpan elapsedTime, ConnectionStatus connectionStatus)
            {
                if (this.connectionWrapper != null && this.connectionWrapper.Connection != null && this.connectionWrapper.Connection.State == ConnectionState.Closed && this.Connection.State == ConnectionState.Open)
                {
                    this.Connection.Close();
                } else if (this.connectionWrapper != null && this.connectionWrapper.Connection != null &&  this.connectionWrapper.Connection.State == ConnectionState.Open && this.Connection.State == ConnectionState.Open && this.boolReconnect)
                {
                    try
                    {
                        // The field is used instead of the Connection property to bypass the
                        // setter's status logic. With the handler detached, closing the old
                        // connection and opening the new one raise no status changes; finally
                        // reattaches it.
                        if (this.connection != null)
                        {
                            this.connection.StateChange -= new StateChangeEventHandler(Connection_StateChange);
                            this.connection.Close();
                        }

                        this.connection = new System.Data.OleDb.OleDbConnection(this.connectionWrapper.ConnectionString);
                        this.relationalDataSource = this.connectionWrapper.RelationalDataSource;
                        this.connection.Open();
                        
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
                    finally
                    {
                        if (this.connection != null)
                        {
                            this.connection.StateChange += new StateChangeEventHandler(this.Connection_StateChange);
                        }

                        // The requested status is applied whether or not the reconnect succeeded.
                        this.ConnectionStatus = connectionStatus;
                    }
                }
                else
                {
                    this.ConnectionStatus = connectionStatus;
                }
                this.sbQueryEditor.SetElapsedTime(elapsedTime);
                boolReconnect = false;
            }

            /// <summary>
            /// Each font size is multiplied by 1.333333, so a 9-point font gives 11.999997 and a
            /// 12-point font gives 15.999996. Grid column headers are twice the grid font size, so
            /// a 9-point grid font gives headers about 24 high.
            /// </summary>
            public void SetFontOptions(Font queryTextEditorFont, Font gridResultFont, Font textResultFont)
            {
                (this.editorPane as QueryEditorPane).wpfQuery.FontFamily = new System.Windows.Media.FontFamily(queryTextEditorFont.Name);
                (this.editorPane as QueryEditorPane).wpfQuery.FontSize = ((double)queryTextEditorFont.Size) * 1.333333;

                (this.resultPane as ResultPane).gridTabItem.resultDataGrid.FontFamily = new System.Windows.Media.FontFamily(gridResultFont.Name);
                (this.resultPane as ResultPane).gridTabItem.resultDataGrid.FontSize = ((double)gridResultFont.Size) * 1.333333;
                (this.resultPane as ResultPane).gridTabItem.resultDataGrid.dataGrid1.ColumnHeaderHeight = (this.resultPane as ResultPane).gridTabItem.resultDataGrid.FontSize*2;

                (this.resultPane as ResultPane).textTabItem.RtbText.FontFamily = new System.Windows.Media.FontFamily(textResultFont.Name);
                (this.resultPane as ResultPane).textTabItem.RtbText.FontSize = ((double)textResultFont.Size) * 1.333333;
            }

            public void SetQueryOptions(int resultType, string defaultLocation, int commandTimeout)
            {
                // Maps the option index to an output type: 0 is grid, 1 is text and 2 is file; any
                // other value leaves ResultType unchanged.
                switch (resultType)
                {
                    case 0:
                        this.ResultType = OutputType.otGrid;
                        break;
                    case 1:
                        this.ResultType = OutputType.otText;
                        break;
                    case 2:
                        this.ResultType = OutputType.otFile;
                        break;
                }
                // This becomes the timeout used while no per-editor timeout has been set.
                this.defaultCommandTimeout = commandTimeout;
                this.defaultLocation = defaultLocation;
            }
        #endregion
    }
}
