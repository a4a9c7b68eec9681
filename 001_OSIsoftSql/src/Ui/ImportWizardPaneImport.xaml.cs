/*
 * Wizard pane that creates the selected objects in the target catalog and reports progress per
 * object. Prepare binds the selected items to a grid. Execute starts Import on a background thread
 * through an asynchronous delegate call. Import builds one CREATE statement per item and runs it.
 * Each UI update is marshalled back through Dispatcher.Invoke to RefreshUIThread, which moves the
 * progress bar and sets the item's status and tooltip. When the work ends, ImportCallback sets
 * IsExecuted on the UI thread, which lets the wizard finish.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Serialization;
using System.Data.Common;
using System.Windows.Threading;
using System.Windows.Data;

namespace OSIsoft.Sql.Ui
{
    public partial class ImportWizardPaneImport : WizardPaneBase
    {
        private String caption = "Import";
        private string catalog;
        private DbConnection connection;
        /// <summary>
        /// The items to import, in the order they will be created. It must be set before Prepare
        /// and Execute, which both read it.
        /// </summary>
        public List<TreeViewModel> treeViewModelCollection { get; set; }

        //Asynchronous process
        private delegate int ImportAsynchronously();
        /// <summary>
        /// Wraps Import so Execute can run it with BeginInvoke and return while the work continues.
        /// </summary>
        private ImportAsynchronously importAsynchronously;
        private delegate void DelegateThreadFinished();
        private DelegateThreadFinished delegateThreadFinished;
        private delegate void DelegateRefreshUIThread(String caption, int position, TreeViewModel treeViewModel, string imageValue);
        /// <summary>
        /// Marshals a status caption, a progress increment, an optional item and its "True"/"False"
        /// result onto the UI thread.
        /// </summary>
        private DelegateRefreshUIThread delegateRefreshUIThread;

        /// <summary>
        /// The connection is used as given. Nothing here opens it, so it must already be open
        /// before Execute.
        /// </summary>
        public ImportWizardPaneImport(DbConnection connection, string catalog)
        {
            InitializeComponent();

            this.connection = connection;
            this.catalog = catalog;

            //Parallel implementation
            importAsynchronously = new ImportAsynchronously(Import);
            delegateRefreshUIThread = new DelegateRefreshUIThread(RefreshUIThread);
            delegateThreadFinished = new DelegateThreadFinished(ThreadFinished);
        }

        public override String GetCaption()
        {
            return caption;
        }

        public override bool Prepare()
        {
            CustomDatabaseObjectViewModel viewModel = new CustomDatabaseObjectViewModel();
            viewModel.SetData(treeViewModelCollection);
            this.DataContext = viewModel;

            return true;
        }

        public override bool Execute()
        {
            // Each item advances the bar twice: once when it starts and once when its result is
            // known. Three items therefore give a Maximum of 6, while the opening and closing
            // messages pass an increment of 0.
            progressbarImport.Maximum = (double)treeViewModelCollection.Count * 2;

            //Call the master thread of the import process.
            importAsynchronously.BeginInvoke(new AsyncCallback(ImportCallback), importAsynchronously);

            return true;
        }

        private int Import()
        {
            // Holds the error from the latest statement only. bHasErrors records whether any item
            // failed.
            Exception exStm = null;
            bool bHasErrors = false;

            //Update status message
            this.Dispatcher.Invoke(delegateRefreshUIThread, "Importing XML file...", 0, null, null);

            // A failed item does not stop the loop, so every remaining object is still attempted.
            foreach (TreeViewModel treeView in treeViewModelCollection)
            {
                //Update status message
                this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("Importing {0}...", treeView.FullName), 1, null, null);

                if (treeView.ObjectType == "Views")
                {
                    // An empty schema falls back to [DataT]. With catalog "Db", no schema and name
                    // "V1", the header becomes CREATE VIEW [Db].[DataT].[V1] followed by the
                    // stored definition text.
                    string statement = string.Format(
@"CREATE VIEW [{0}].{1}.[{2}]
AS
{3}", EscapeName(catalog), (string.IsNullOrEmpty(treeView.Schema)) ? "[DataT]" : "[" + EscapeName(treeView.Schema) + "]", EscapeName(treeView.Name), treeView.Parameters.Definition);

                    // CreateDatabaseObject returns the exception instead of throwing, so the error
                    // text can become the item's tooltip.
                    exStm = CreateDatabaseObject(statement);
                    if (exStm == null)
                    {
                        this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("{0} was succesfully imported", treeView.FullName), 1, treeView, "True");
                    }
                    else
                    {
                        bHasErrors = true;
                        this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("{0}", exStm.Message), 1, treeView, "False");
                    }
                }
                else if (treeView.ObjectType == "Transpose Functions")
                {
                    string statement = string.Format(
@"CREATE FUNCTION [{0}].{1}.[{2}]
AS
[{0}]..[{3}] <'{4}', '{5}', {6}, {7}>", EscapeName(catalog), (string.IsNullOrEmpty(treeView.Schema)) ? "[DataT]" : "[" + EscapeName(treeView.Schema) + "]", EscapeName(treeView.Name), EscapeName(treeView.Parameters.TransposeFunctionType), EscapeLiteral(treeView.Parameters.ElementTemplate), EscapeLiteral(treeView.Parameters.AttributePath), treeView.Parameters.IncludeSubtree, treeView.Parameters.ValuesAsVariant);

                    exStm = CreateDatabaseObject(statement);
                    if (exStm == null)
                    {
                        this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("{0} was succesfully imported", treeView.FullName), 1, treeView, "True");
                    }
                    else
                    {
                        bHasErrors = true;
                        this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("{0}", exStm.Message), 1, treeView, "False");
                    }
                }
                else if (treeView.ObjectType == "Transpose Function Tables")
                {
                    // The table is defined from a transpose function in the same catalog, named by
                    // the item's SchemaName and TransposeFunctionName, with the same [DataT]
                    // fallback for an empty schema.
                    string statement = string.Format(
@"CREATE TABLE [{0}].{1}.[{2}]
AS
[{3}].{4}.[{5}]", EscapeName(catalog), (string.IsNullOrEmpty(treeView.Schema)) ? "[DataT]" : "[" + EscapeName(treeView.Schema) + "]", EscapeName(treeView.Name), EscapeName(catalog), (string.IsNullOrEmpty(treeView.Parameters.SchemaName)) ? "[DataT]" : "[" + EscapeName(treeView.Parameters.SchemaName) + "]", EscapeName(treeView.Parameters.TransposeFunctionName));

                    exStm = CreateDatabaseObject(statement);
                    if (exStm == null)
                    {
                        this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("{0} was succesfully imported", treeView.FullName), 1, treeView, "True");
                    }
                    else
                    {
                        bHasErrors = true;
                        this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("{0}", exStm.Message), 1, treeView, "False");
                    }
                }
            }

            // The final message only reports whether any item failed. Per-item details stay in
            // each row's tooltip.
            if (bHasErrors)
            {
                this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("Import finished with error(s)"), 0, null, null);
            }
            else
            {
                this.Dispatcher.Invoke(delegateRefreshUIThread, string.Format("Import completed succesfully"), 0, null, null);
            }

            // The return value is not read. ImportCallback calls EndInvoke only to surface an
            // exception.
            return 0;
        }

        //Function to finish the master thread execution.
        internal void ImportCallback(IAsyncResult asyncResult)
        {
            ImportAsynchronously exec = (ImportAsynchronously)asyncResult.AsyncState;

            //Collects the value(s) of the delegated function
            try
            {
                // EndInvoke rethrows anything Import threw, so the message is shown in the
                // progress label before the pane is marked executed.
                exec.EndInvoke(asyncResult);
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(delegateRefreshUIThread, ex.Message, 0, null, null);
            }

            //Notify the main thread that the work is done...
            this.Dispatcher.Invoke(delegateThreadFinished);
        }

        //Changes the flag IsExecuted to true. This will change the status of the button in the import wizard and the user
        //can finish the wiard execution.
        private void ThreadFinished()
        {
            this.IsExecuted = true;
        }

        private void RefreshUIThread(String caption, int increment, TreeViewModel treeViewModel, string imageValue)
        {
            this.labelProgress.Content = caption;
            progressbarImport.Value += increment;

            if (treeViewModel != null)
            {
                // Only failed items get a tooltip, holding the error message. That non-empty
                // ToolTip is what makes the template selector choose the tooltip variant.
                if (!string.IsNullOrEmpty(imageValue) && imageValue == "False")
                    treeViewModel.ToolTip = caption;

                treeViewModel.Status = imageValue;

                // Refreshing the default view rebuilds the grid's rows, so the new Status and
                // ToolTip are shown and the image column's selector picks its template again.
                CollectionViewSource.GetDefaultView(datagridExport.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Each statement gets its own command, which is disposed after execution. Any exception is
        /// handed back to the caller rather than propagated.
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
            catch (Exception e)
            {
                return e;
            }
        }

        private static string EscapeName(object value)
        {
            // Doubles every closing bracket so the value can sit inside [...]. For example, a]b
            // becomes a]]b.
            return Convert.ToString(value).Replace("]", "]]");
        }

        private static string EscapeLiteral(object value)
        {
            // Doubles single quotes so the value can sit inside '...'. For example, O'Neil becomes
            // O''Neil.
            return Convert.ToString(value).Replace("'", "''");
        }

        private void datagridImport_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once. Once the grid holds more than one column, the
            // handler returns, so the image column is not added again.
            if (datagridExport.Columns.Count > 1)
                return;

            OSIsoft.Sql.Ui.DataTemplateSelectorImportBase templateSelector = new DataTemplateSelectorImportBase();

            // Add image column to datagrid
            DataGridTemplateColumn templateColumn = new DataGridTemplateColumn()
            {
                CanUserReorder = false,
                Width = 60,
                CanUserSort = false
            };

            // Add the DataTemplate to 'CellTemplateSelector' of the image column
            templateColumn.Header = "Image"; // change the header text as desired
            templateColumn.CellTemplateSelector = templateSelector;

            // Style the header, could have done in on the template declaration too
            Style templateColumnHeaderStyle = new Style(typeof(DataGridColumnHeader));
            // TryFindResource returns null when "baseStyle" is missing, and the header then uses
            // only the setter added below.
            templateColumnHeaderStyle.BasedOn = this.TryFindResource("baseStyle") as Style;
            templateColumnHeaderStyle.Setters.Add(new Setter(ToolTipService.ToolTipProperty, "my tooltip"));
            templateColumn.HeaderStyle = templateColumnHeaderStyle;

            datagridExport.Columns.Add(templateColumn);
        }
    }
}
