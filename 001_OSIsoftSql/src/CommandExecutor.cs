/*
 * Runs one IDbCommand and streams its outcome into an ICommandResult: an affected-row count for
 * statements without columns, or a schema followed by each record. The callback is invoked with
 * null once a result is known to be coming, and Cancel, called while Execute runs, sets a flag
 * checked between rows and asks the provider to cancel. Execute returns S_OK or S_False, reports
 * the row count and any exception through out parameters, and disposes the command in its finally
 * block.
 */
using System;
using System.Data;
using System.Data.Common;

namespace OSIsoft.Sql
{
    public class CommandExecutor
    {
        private IDbCommand command;
        private bool cancelExecution = false;
        private CommandResultOptions commandResultOptions;
        private ICommandResult result;
        private AsyncCallback asyncCallback;

        public CommandExecutor(IDbCommand command, CommandResultOptions commandResultOptions, ICommandResult result, AsyncCallback asyncCallback)
        {
            this.commandResultOptions = commandResultOptions;
            this.result = result;
            this.command = command;
            this.asyncCallback = asyncCallback;
        }

        public void Cancel()
        {
            try
            {
                // The flag is set before the provider call, so the read loop still stops if
                // command.Cancel throws; that exception is swallowed.
                this.cancelExecution = true;
                command.Cancel();
            }
            catch
            {}        
        }

        public int Execute(out int rowCount, out Exception ex)
        {
            rowCount = 0;
            ex = null;
            
            IDataReader reader = null;

            // IDbCommand.CommandTimeout is in seconds.
            command.CommandTimeout = this.commandResultOptions.CommandTimeout;

            try
            {
                reader = command.ExecuteReader();

                if (reader.FieldCount == 0)
                {
                    // RecordsAffected is -1 for statements that change no rows; the callback then
                    // does not fire, yet -1 is still passed on as the count.
                    if (reader.RecordsAffected > -1)
                    { asyncCallback(null); }

                    rowCount = reader.RecordsAffected;
                    result.SetAffectedRowCount(rowCount);
                }
                else
                {
                    // The callback fires before the schema and rows are added.
                    asyncCallback(null);

                    result.SetDataSchema(reader.GetSchemaTable());

                    while (reader.Read())
                    {
                        // Checked once per row before it is added, so rows already added stay in
                        // the result and the skipped row is not counted.
                        if (cancelExecution)
                        {
                            ex = new Exception("Query was cancelled by user.");
                            result.SetException(ex);
                            return Constants.S_False;
                        }                     

                        result.AddDataRecord(reader);

                        rowCount++;
                    }

                    result.SetAffectedRowCount(rowCount);                    
                }

                return Constants.S_OK;
            }
            catch (Exception objException)
            {
                ex = objException;
                result.SetException(ex);
                return Constants.S_False;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();                   
                    reader = null;
                }
                
                // The command is disposed and cleared on every path, so a second Execute on the
                // same instance fails at the timeout assignment.
                command.Dispose();
                command = null;

                GC.Collect();
            }
        }
    }
}
