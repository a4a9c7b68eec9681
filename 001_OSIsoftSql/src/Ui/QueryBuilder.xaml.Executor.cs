/*
 * Runs the designed query and keeps the status bar current while it runs. Execute refuses a second
 * run while the previous async result is incomplete, builds a CommandExecutor that fills the
 * result pane, resets the counters and starts the one-second clock. Clock_Tick advances a seconds
 * counter and shows it until the executor's callback, marshalled to the UI thread, records the
 * measured time. After that the ticking display no longer overwrites it. ThreadFinished stops the
 * clock and reports either the row count or a failure.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace OSIsoft.Sql.Ui
{
    public partial class QueryBuilder
    {
        private IAsyncResult iAsyncResult = null;               
                             private CommandExecutor commandExecutor;

        int elapsedSeconds;
        int rowCount;
        DateTime dtStartOfExecution;

        bool boolExecutionEnded;

        private DelegateThreadFinished delegateThreadFinished;
        private DelegateSetElapsedTime delegateSetElapsedTime;

        private System.Windows.Forms.Timer Clock = new System.Windows.Forms.Timer();

        private delegate int ExecuteQueryAsync(out int rowCount, out Exception ex);
        private delegate void DelegateThreadFinished(Int32 result);
        private delegate void DelegateSetElapsedTime(TimeSpan elapsedTime);


        /// <summary>
        /// Executes the query as per the query builder UI.
        /// </summary>
        /// <returns>True if query executed syntatically (successful or not)
        /// False if query not executed</returns>
        public bool Execute()
        {
            // The command is built before the busy check, even when the run is then refused.
            IDbCommand selectCommand = queryBuilderPane.CreateCommand(Connection);

            // A run counts as busy only while iAsyncResult is set and not yet completed.
            if ((iAsyncResult != null) && (!iAsyncResult.IsCompleted))
            {
                MessageBox.Show("Another execution is already performed! Please stop it first.", "Execution", MessageBoxButtons.OK, MessageBoxIcon.Error);
                selectCommand.Dispose();
                return false;
            }

            // A result row collapsed to zero height is reopened to one star of height so the rows
            // become visible.
            if (resultPaneGridRow.ActualHeight == 0)
            {
                resultPaneGridRow.Height = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
            }

            sbQueryEditor.ResetSettings();

            AsyncCallback SetElapsedTimeCallback_do = new AsyncCallback(SetElapsedTimeCallback);
            // The executor writes its rows into the result pane and calls SetElapsedTimeCallback
            // when it finishes; the command timeout is fixed at 30.
            commandExecutor = new CommandExecutor(selectCommand, new CommandResultOptions { CommandTimeout = 30 }, this.ResultPane, SetElapsedTimeCallback_do);
            ExecuteQueryAsync executeQueryAsync = commandExecutor.Execute;
            elapsedSeconds = 0;
            dtStartOfExecution = DateTime.Now;
            boolExecutionEnded = false;
            sbQueryEditor.SetConnectionStatus(ConnectionStatus.csExecution);
            resultPane.Clear();

            Clock.Start();
            Exception ex;
            iAsyncResult = executeQueryAsync.BeginInvoke(out rowCount, out ex, ExecuteQueryCallback, executeQueryAsync);
            return true;
        }

        public void SetElapsedTimeCallback(IAsyncResult result)
        {
            // Called from the executor rather than the UI thread, so Dispatcher.Invoke moves the
            // update onto the UI thread; the elapsed span is measured from dtStartOfExecution at
            // the moment of the callback.
            this.Dispatcher.Invoke(delegateSetElapsedTime, DateTime.Now.Subtract(dtStartOfExecution));
        }

        private void SetElapsedTime(TimeSpan elapsedTime)
        {
            // Setting this flag stops Clock_Tick from overwriting the measured time, although the
            // clock keeps ticking until ThreadFinished stops it.
            boolExecutionEnded = true;
            sbQueryEditor.SetConnectionStatus(ConnectionStatus.csLoadingData);
            sbQueryEditor.SetElapsedTime(elapsedTime);
            resultPane.RefreshData();
        }   


        internal void ExecuteQueryCallback(IAsyncResult ar)
        {
            ExecuteQueryAsync executeQueryAsync = (ExecuteQueryAsync)ar.AsyncState;
            Exception ex;
            int result = executeQueryAsync.EndInvoke(out rowCount, out ex, ar);
            this.Dispatcher.BeginInvoke(delegateThreadFinished, result);
        }



        private void ThreadFinished(Int32 result)
        {
            Clock.Stop();
            // no errors
            if (result == 0)
            {
                sbQueryEditor.SetRowCount(resultPane.GetRowCount());
                resultPane.SetAffectedRowCount(resultPane.GetRowCount());
                sbQueryEditor.SetConnectionStatus(ConnectionStatus.csSuccessful);
            }
            else
            {
                sbQueryEditor.ResetSettings();
                sbQueryEditor.SetConnectionStatus(ConnectionStatus.csUnsuccessful);
            }
            resultPane.RefreshData();
        }

        private void Clock_Tick(object sender, EventArgs e)
        {
            elapsedSeconds++;
            if (!boolExecutionEnded)
            {
                // Splits the counter into hours, minutes and seconds; for example, 3725 gives 1
                // hour, 2 minutes and 5 seconds.
                sbQueryEditor.SetElapsedTime(new TimeSpan(elapsedSeconds / 3600, (elapsedSeconds / 60) % 60, (elapsedSeconds % 60)));
          }
            resultPane.RefreshData();
        }
    }
}
