/*
 * Creates transpose functions, and optionally one table per function, by sending SQL statements
 * over a shared connection, and shows progress in a label, a progress bar and a status grid.
 * Prepare wraps the model collection in a view model and sets it as DataContext. Execute sizes the
 * progress bar and starts CreateTVFs on a worker thread through the delegate's BeginInvoke. The
 * worker sends every status change to the UI thread with Dispatcher.Invoke into RefreshUIThread.
 * When the worker ends, ExportCallback ends the call and sets IsExecuted on the UI thread.
 * transposeFunctionModelCollection and NamePattern are read without checks, so they must be
 * assigned first, and the collection must hold at least one item.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Interaction logic for CreateElementTransposeFunctions.xaml
    /// </summary>
    public partial class CreateElementTransposeFunctions : WizardPaneBase
    {
        // Asynchronous delegate signature
        delegate int CreateTVFAsynchronously();
        /// <summary>
        /// Holds CreateTVFs so it can run on another thread through BeginInvoke, and so
        /// ExportCallback can call EndInvoke on this same delegate instance.
        /// </summary>
        CreateTVFAsynchronously createTVFAsynchronously;

        delegate void DelegateThreadFinished();
        DelegateThreadFinished delegateThreadFinished;

        /// <summary>
        /// Parameters: the caption for the label, the amount added to the progress bar, the grid
        /// row to update (null for status-only messages), the status text "True" or "False", and
        /// whether the table column or the function column is meant.
        /// </summary>
        delegate void DelegateRefreshUIThread(string caption, int increment, TransposeFunctionModel transposeFunctionModel, string imageValue, bool isTable);
        DelegateRefreshUIThread delegateRefreshUIThread;

        public List<TransposeFunctionModel> transposeFunctionModelCollection
        {
            get;
            set;
        }

        DbConnection connection;
        string catalog;

        public string NamePattern;
        public CreateElementTransposeFunctions(DbConnection connection, string catalog)
            : base()
        {
            InitializeComponent();
            this.connection = connection;
            this.catalog = catalog;
            createTVFAsynchronously = CreateTVFs;
            delegateRefreshUIThread = RefreshUIThread;
            delegateThreadFinished = ThreadFinished;
        }

        #region WizardPaneBase
        public override string GetCaption()
        {
            return "Execution";
        }
        public override bool Prepare()
        {
            TransposeFunctionViewModel transposeFunctionViewModel = new TransposeFunctionViewModel();
            transposeFunctionViewModel.SetData(transposeFunctionModelCollection);
            this.DataContext = transposeFunctionViewModel;
            return true;
        }

        public override bool Execute()
        {
            // Counts one step per function, or two when the first item asks for tables, because
            // that item's flag stands for all rows. For example, 3 functions with tables give a
            // maximum of 6. Each success or failure later adds 1.
            this.progressbarExport.Maximum = this.transposeFunctionModelCollection.Count * (this.transposeFunctionModelCollection[0].CreateTVFTable ? 2 : 1);
            // Passes the delegate as the async state so that ExportCallback can get it back and
            // call EndInvoke.
            createTVFAsynchronously.BeginInvoke(new AsyncCallback(ExportCallback), createTVFAsynchronously);
            return true;
        }

        int CreateTVFs()
        {
            bool isError = false;
            // Runs on the worker thread. Dispatcher.Invoke blocks until the UI thread has applied
            // each update, so messages appear in order.
            Dispatcher.Invoke(delegateRefreshUIThread, string.Concat(this.transposeFunctionModelCollection.Count == 1 ? "Creating Transpose Function" : "Creating Transpose Functions"), 0, null, null, false);
            foreach (TransposeFunctionModel transposeFunction in this.transposeFunctionModelCollection)
            {
                Exception exception = null;
                // Fills the name pattern's placeholders. For example,
                // "%ElementTemplate%_%TransposeFunction%" with template Pump and function
                // TransposeSnapshot gives Pump_TransposeSnapshot.
                string tvf = (this.NamePattern.Replace("%TransposeFunction%", transposeFunction.TransposeFunction).Replace("%ElementTemplate%",transposeFunction.TemplateName));
                Dispatcher.Invoke(delegateRefreshUIThread, string.Format("Creating {0}...", tvf), 0, null, null, false);

                // Builds CREATE FUNCTION in the catalog's [DataT] schema from the transpose
                // function, the template and path literals, and the two flags. bool.ToString gives
                // True or False. A null result from CreateDatabaseObject means success.
                if ((exception = CreateDatabaseObject(string.Format(@"CREATE FUNCTION [{0}].{1}.[{2}] AS [{0}]..[{3}]<'{4}', '{5}', {6}, {7}>", EscapeIdentifier(catalog), "[DataT]", EscapeIdentifier(tvf), EscapeIdentifier(transposeFunction.TransposeFunction), EscapeLiteral(transposeFunction.TemplateName), EscapeLiteral(transposeFunction.Path), transposeFunction.IncludeSubtree.ToString(), transposeFunction.ValueAsVariant.ToString()))) == null)
                {
                    this.Dispatcher.Invoke(this.delegateRefreshUIThread, new object[] { string.Format("{0} was succesfully created", tvf), 1, transposeFunction, "True", false });
                }
                else
                {
                    // A failure does not stop the loop, so the remaining functions are still
                    // tried. isError only chooses the final message.
                    isError = true;
                    this.Dispatcher.Invoke(this.delegateRefreshUIThread, new object[] { string.Format("{0}", exception.Message), 1, transposeFunction, "False", false });
                }
                // This message is posted even when CreateTVFTable is false and no table follows.
                Dispatcher.Invoke(delegateRefreshUIThread, String.Format("Creating ft_{0}...", tvf), 0, null, null, false);
                if (transposeFunction.CreateTVFTable)
                {
                    // Creates ft_<name> in the same schema, defined from the function just named.
                    // It is tried even if creating the function failed.
                    exception = CreateDatabaseObject(String.Format("CREATE TABLE [{0}].{1}.[ft_{2}]\r\nAS\r\n[{3}].{1}.[{4}]", EscapeIdentifier(catalog), "[DataT]", EscapeIdentifier(tvf), EscapeIdentifier(catalog), EscapeIdentifier(tvf)));
                    if (exception == null)
                    {
                        Dispatcher.Invoke(delegateRefreshUIThread, String.Format("ft_{0} was succesfully created", tvf), 1, transposeFunction, "True", true);
                    }
                    else
                    {
                        isError = true;
                        Dispatcher.Invoke(this.delegateRefreshUIThread, new object[] { string.Format("{0}", exception.Message), 1, transposeFunction, "False", true });
                    }
                }
            }
            if (isError)
            {
                Dispatcher.Invoke(delegateRefreshUIThread, String.Format("Execution finished with error(s)"), 0, null, null, false);
            }
            else
            {
                Dispatcher.Invoke(delegateRefreshUIThread, String.Format("Execution completed succesfully"), 0, null, null, false);
            }
            return 0;
        }

        // New WorkerThread finished
        internal void ExportCallback(IAsyncResult asyncResult)
        {
            // Retrieve delegate
            CreateTVFAsynchronously worker = (CreateTVFAsynchronously)asyncResult.AsyncState;

            // Finalize asynchronous call
            worker.EndInvoke(asyncResult);

            // The callback runs on the worker thread, so setting IsExecuted is sent to the UI
            // thread.
            Dispatcher.Invoke(delegateThreadFinished);
        }

        void ThreadFinished()
        {
            // Runs on the UI thread after every statement has been tried, whatever the outcome.
            IsExecuted = true;
        }

        /// <summary>
        /// Status-only messages pass a null model and an increment of 0, so only the label changes.
        /// Row messages add 1 to the progress bar and store the status in the function or table
        /// column.
        /// </summary>
        void RefreshUIThread(string caption, int increment, TransposeFunctionModel transposeFunctionModel, string imageValue, bool isTable)
        {
            this.labelProgress.Content = caption;
            this.progressbarExport.Value += increment;
            if (transposeFunctionModel != null)
            {
                // Only failures store the caption, which is the exception message, as the tooltip.
                // On success the tooltip stays empty, and the template selectors use it to choose
                // their template.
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
                // Refreshes the view over the grid's items so the grid re-reads the changed model
                // values.
                CollectionViewSource.GetDefaultView(this.datagridExport.ItemsSource).Refresh();
            }

        }

        #endregion

        /// <summary>
        /// Removes every column after the first, so loading the grid again doesn't duplicate
        /// columns. It then adds a Function column and, when the first model asks for tables, a
        /// Table column. Each column uses a selector to pick its cell template.
        /// </summary>
        private void datagridExport_Loaded(object sender, RoutedEventArgs e)
        {
            while (this.datagridExport.Columns.Count > 1)
            {
                this.datagridExport.Columns.RemoveAt(this.datagridExport.Columns.Count - 1);
            }
            // Create the DataGridTemplateColumn
            var tvfDataGridTemplateColumn = new DataGridTemplateColumn();
            tvfDataGridTemplateColumn.CanUserReorder = false;
            tvfDataGridTemplateColumn.Width = 60;
            tvfDataGridTemplateColumn.CanUserSort = false;
            tvfDataGridTemplateColumn.Header = "Function";
            tvfDataGridTemplateColumn.CellTemplateSelector = new DataTemplateSelectorElementTVFBase();           
             
            this.datagridExport.Columns.Add(tvfDataGridTemplateColumn);

            if (this.transposeFunctionModelCollection[0].CreateTVFTable)
            {
                var tableDataGridTemplateColumn = new DataGridTemplateColumn();
                tableDataGridTemplateColumn.CanUserReorder = false;
                tableDataGridTemplateColumn.Width = 60;
                tableDataGridTemplateColumn.CanUserSort = false;
                tableDataGridTemplateColumn.Header = "Table";
                tableDataGridTemplateColumn.CellTemplateSelector = new DataTemplateSelectorElementTableBase();

                this.datagridExport.Columns.Add(tableDataGridTemplateColumn);
            }
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so the caller can show each failure on its
        /// own row and go on. Null means the statement ran.
        /// </summary>
        private Exception CreateDatabaseObject(string stmt)
        {
            try
            {
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = stmt;
                    command.ExecuteNonQuery();
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        /// <summary>
        /// Doubles ']' so the name stays one bracketed identifier: a]b becomes a]]b. Null passes
        /// through unchanged.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return name == null ? name : name.Replace("]", "]]");
        }

        /// <summary>
        /// Doubles single quotes for use inside '...': O'Neil becomes O''Neil. Null passes through
        /// unchanged.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        
    }
}
