/*
 * Runs the final wizard step. It creates one table-valued function per transpose-function model
 * and, where asked, a matching function table, by sending SQL statements over the shared
 * connection. Execute sizes the progress bar and starts CreateTVFs on a background thread through
 * the delegate's BeginInvoke. Each step of the worker is sent to the UI thread with
 * Dispatcher.Invoke, which calls RefreshUIThread to update the label, the progress bar and the
 * model's status. When the worker ends, ExportCallback calls EndInvoke and then marks the pane
 * executed on the UI thread. Prepare must run before Execute, and transposeFunctionModelCollection
 * and NamePattern must be set by the caller beforehand.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace OSIsoft.Sql.Ui
{
    public partial class CreateEventFrameTransposeFunctions : WizardPaneBase
    {
        /// <summary>
        /// The worker runs through this delegate so that BeginInvoke can call CreateTVFs off the UI
        /// thread; ExportCallback reads the delegate back from AsyncState to call EndInvoke.
        /// </summary>
        private delegate int CreateTVFAsynchronously();
        private CreateTVFAsynchronously createTVFAsynchronously;

        /// <summary>
        /// isTable picks which status and tooltip to update: the function's or the function
        /// table's. imageValue is the string "True" or "False" for a finished object, and null for
        /// messages that only change the label.
        /// </summary>
        private delegate void DelegateRefreshUIThread(string caption, int increment, TransposeFunctionModel transposeFunctionModel, string imageValue, bool isTable);
        private delegate void DelegateThreadFinished();
        private DelegateThreadFinished delegateThreadFinished;
        private DelegateRefreshUIThread delegateRefreshUIThread;
        private DbConnection connection;
        private string catalog;
        public List<TransposeFunctionModel> transposeFunctionModelCollection { get; set; }
        /// <summary>
        /// Template for each function name; %TransposeFunction% and %EventFrameTemplate% are
        /// replaced per model in CreateTVFs.
        /// </summary>
        public string NamePattern;
        
        public CreateEventFrameTransposeFunctions(DbConnection connection, string catalog)
        {
            InitializeComponent();

            this.connection = connection;
            this.catalog = catalog;

            createTVFAsynchronously = new CreateTVFAsynchronously(CreateTVFs);
            delegateRefreshUIThread = RefreshUIThread;
            delegateThreadFinished = ThreadFinished;

        }

        public override string GetCaption()
        {
            return "Execution";
        }

        public override bool Prepare()
        {
            TransposeFunctionViewModel transposeFunctionViewModel = new TransposeFunctionViewModel();
            transposeFunctionViewModel.SetData(transposeFunctionModelCollection);
            DataContext = transposeFunctionViewModel;
            return true;
        }

        public override bool Execute()
        {
            // Expects at least one model. The first model's CreateTVFTable decides whether each
            // model counts one step or two. For example, 3 models with tables give a maximum of 6,
            // and each object, created or failed, adds 1.
            progressbarExport.Maximum = transposeFunctionModelCollection.Count * (transposeFunctionModelCollection[0].CreateTVFTable ? 2 : 1);
            // The worker runs on a thread-pool thread, and ExportCallback is called on that thread
            // when it ends. Execute returns at once, before any object exists; IsExecuted only
            // turns true later, in ThreadFinished.
            createTVFAsynchronously.BeginInvoke(ExportCallback, createTVFAsynchronously);
            return true;
        }


        private int CreateTVFs()
        {
            bool someProblemEncountered = false;

            // Every UI update from the worker goes through Dispatcher.Invoke. Controls belong to
            // the UI thread, and Invoke blocks until the update is done, so updates appear in
            // order.
            this.Dispatcher.Invoke(delegateRefreshUIThread, transposeFunctionModelCollection.Count == 1 ? "Creating Transpose Function" : "Creating Transpose Functions", 0, null, null, false);

            foreach (TransposeFunctionModel transposeFunctionModel in transposeFunctionModelCollection)
            {
                Exception exception = null;
                // For example, pattern "%TransposeFunction%_%EventFrameTemplate%" with function
                // "Fn" and template "Batch" gives "Fn_Batch".
                string viewName = NamePattern.Replace("%TransposeFunction%", transposeFunctionModel.TransposeFunction).Replace("%EventFrameTemplate%", transposeFunctionModel.TemplateName);

                this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("Creating {0}...", viewName), 0, null, null, false);
                // Builds e.g. CREATE FUNCTION [Cat].[DataT].[Fn_Batch] AS [Cat]..[Fn]<'Batch',
                // '\', False, False>. Identifiers get "]" doubled and literals get "'" doubled, so
                // a name containing these characters still produces a valid statement. The
                // booleans are written as True/False by ToString.
                if ((exception = CreateDatabaseObject(string.Format("CREATE FUNCTION [{0}].{1}.[{2}] AS [{0}]..[{3}]<'{4}', '{5}', {6}, {7}>",
                    QuoteIdentifier(catalog), "[DataT]", QuoteIdentifier(viewName),
                    QuoteIdentifier(transposeFunctionModel.TransposeFunction),
                    QuoteLiteral(transposeFunctionModel.TemplateName),
                    QuoteLiteral(transposeFunctionModel.Path),
                    transposeFunctionModel.IncludeSubtree.ToString(),
                    transposeFunctionModel.ValueAsVariant.ToString()
                    ))) == null)
                {
                    this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("{0} was succesfully created", viewName), 1, transposeFunctionModel, "True", false);
                }
                else
                {
                    // A failure does not stop the loop; the remaining models are still processed,
                    // and only the final message reflects the error.
                    someProblemEncountered = true;
                    // The exception message becomes the label and, in RefreshUIThread, the tooltip
                    // of the failed cell.
                    this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("{0}", exception.Message), 1, transposeFunctionModel, "False", false);
                }

                // Decided per model here, while the progress maximum and the extra grid column use
                // the first model's flag.
                if (transposeFunctionModel.CreateTVFTable)
                {
                    this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("Creating ft_{0}...", viewName), 0, null, null, false);
                    // The function table is named ft_ plus the function name and is defined on the
                    // function just created. It is attempted even if creating that function
                    // failed.
                    if ((exception = CreateDatabaseObject(string.Format("CREATE TABLE [{0}].{1}.[ft_{2}]\r\nAS\r\n[{3}].{1}.[{4}]", 
                        QuoteIdentifier(catalog), "[DataT]", QuoteIdentifier(viewName), QuoteIdentifier(catalog), QuoteIdentifier(viewName)))) == null)
                    {
                        this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("ft_{0} was succesfully created", viewName), 1, transposeFunctionModel, "True", true);
                    }
                    else
                    {
                        someProblemEncountered = true;
                        this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("{0}", exception.Message), 1, transposeFunctionModel, "False", true);
                    }
                }
            }

            if (someProblemEncountered)
                this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("Execution finished with error(s)"), 0, null, null, false);
            else
                this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("Execution completed succesfully"), 0, null, null, false);

            return 0;
        }

        /// <summary>
        /// Called on the worker thread. EndInvoke ends the async call and rethrows any exception
        /// that escaped CreateTVFs. Only after it returns is the finished flag set on the UI
        /// thread.
        /// </summary>
        internal void ExportCallback(IAsyncResult asyncResult)
        {
            // Retrieve the delegate
            CreateTVFAsynchronously d = (CreateTVFAsynchronously)asyncResult.AsyncState;

            // Call EndInvoke to retrieve the return value
            d.EndInvoke(asyncResult);

            this.Dispatcher.Invoke(delegateThreadFinished);
        }

        private void ThreadFinished() 
        {
            this.IsExecuted = true;
        }

        private void RefreshUIThread(string caption, int increment, TransposeFunctionModel transposeFunctionModel, string imageValue, bool isTable)
        {
            labelProgress.Content = caption;
            progressbarExport.Value += increment;
            if (transposeFunctionModel != null)
            {
                // Tooltips are set only on failure, so they carry the error message. A successful
                // object keeps whatever tooltip it had.
                if (!string.IsNullOrEmpty(imageValue) && imageValue == "False")
                {
                    if (isTable)
                    {
                        transposeFunctionModel.TableToolTip = caption;
                    }
                    else
                    {
                        transposeFunctionModel.TVFToolTip = caption;
                    }
                }

                if (isTable)
                {
                    transposeFunctionModel.TableStatus = imageValue;
                }
                else
                {
                    transposeFunctionModel.TVFStatus = imageValue;
                }
                // Refreshes the grid's default view so that its cells re-read the changed status
                // and tooltip values.
                CollectionViewSource.GetDefaultView(datagridExport.ItemsSource).Refresh();
            }
        }

        private void datagridExport_Loaded(object sender, RoutedEventArgs e)
        {
            DataGridTemplateColumn dataGridLoading;
            // Removes every column except the first. The pane can be loaded more than once, and
            // this keeps the added columns from piling up.
            while (datagridExport.Columns.Count > 1)
                datagridExport.Columns.RemoveAt(datagridExport.Columns.Count - 1);

            dataGridLoading = new DataGridTemplateColumn() { CanUserReorder = false, Width = 60.0, CanUserSort = false };
            dataGridLoading.Header = "Function";
            dataGridLoading.CellTemplateSelector = new DataTemplateSelectorEventFrameTVFBase();
            this.datagridExport.Columns.Add(dataGridLoading);

            // The extra Table column follows the first model's CreateTVFTable, matching the
            // progress bar sizing in Execute.
            if (transposeFunctionModelCollection[0].CreateTVFTable)
            {
                dataGridLoading = new DataGridTemplateColumn() { CanUserReorder = false, Width = 60.0, CanUserSort = false };
                dataGridLoading.Header = "Table";
                dataGridLoading.CellTemplateSelector = new DataTemplateSelectorEventFrameTableBase();
                this.datagridExport.Columns.Add(dataGridLoading);
            }
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so CreateTVFs can record the failure and
        /// move on. A null result means the statement ran.
        /// </summary>
        private Exception CreateDatabaseObject(string stmt)
        {
            try
            {
                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = stmt;
                    cmd.ExecuteNonQuery();
                }
                return null;
            }
            catch (Exception excp)
            {
                return excp;
            }
        }

        private static string QuoteIdentifier(string value)
        {
            return value == null ? null : value.Replace("]", "]]");
        }

        private static string QuoteLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
