/*
 * Runs the final export step on a worker thread and shows its progress on the UI. Prepare binds
 * the selected tree nodes to the grid. Execute sizes the progress bar and starts Export through
 * the delegate's BeginInvoke, so the click handler returns at once. Export writes the XML file
 * when the chosen name ends in .xml, and writes a .sql file built by GetSqlScript when a script
 * was requested. Every UI update goes through Dispatcher.Invoke to RefreshUIThread. ExportCallback
 * collects the outcome with EndInvoke, shows any exception's message, and then marks the pane
 * executed through ThreadFinished.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Windows.Threading;
using System.IO;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Interaction logic for ExportWizardPaneExport.xaml
    /// </summary>
    public partial class ExportWizardPaneExport : WizardPaneBase
    {
        /// <summary>
        /// All three delegates are created once in the constructor. exportAsynchronously is both
        /// started and passed as the async state, so the callback can call EndInvoke on it.
        /// </summary>
        ExportAsynchronously exportAsynchronously;
        DelegateThreadFinished delegateThreadFinished;
        DelegateRefreshUIThread delegateRefreshUIThread;
        /// <summary>
        /// The wizard sets this before Prepare, and its extension decides which files Export
        /// writes.
        /// </summary>
        public String FileName { get; internal set; }
        public Boolean CreateSqlFile { get; set; }
        /// <summary>
        /// The wizard sets this list of chosen nodes, and Prepare, Execute, Export and GetSqlScript
        /// all read it.
        /// </summary>
        public List<TreeViewModel> treeViewModelCollection { get; set; }
        private String Caption = "Export";

        public ExportWizardPaneExport(Boolean createSqlFile)
        {
            InitializeComponent();

            this.CreateSqlFile = createSqlFile;

            exportAsynchronously = new ExportAsynchronously(this.Export);
            delegateRefreshUIThread = new DelegateRefreshUIThread(this.RefreshUIThread);
            delegateThreadFinished = new DelegateThreadFinished(this.ThreadFinished);
        }

        #region Wizard Methods
        public override string GetCaption()
        {
            return Caption;
        }

        /// <summary>
        /// Executed just before the wizard pane is shown
        /// </summary>
        /// <returns>True if preparation operation was successful</returns>
        public override bool Prepare()
        {
            // set properties
            CustomDatabaseObjectViewModel customDatabaseObjectViewModel = new CustomDatabaseObjectViewModel();
            customDatabaseObjectViewModel.SetData(treeViewModelCollection);
            base.DataContext = customDatabaseObjectViewModel;

            // return successful
            return true;
        }

        /// <summary>
        /// Executed when the export wizard has been completed
        /// </summary>
        /// <returns>True if execute operation was successful</returns>
        public override Boolean Execute()
        {
            // The progress maximum matches the increments Export will make: the XML step adds the
            // node count once, and the script adds 1 per node. E.g. 5 nodes with a .xml name and a
            // script give 10, and a .sql name with a script gives 5.
            if (Path.GetExtension(FileName) == ".xml")
            {
                if (this.CreateSqlFile)
                {
                    this.progressbarExport.Maximum = this.treeViewModelCollection.Count * 2;
                }
                else
                {
                    this.progressbarExport.Maximum = this.treeViewModelCollection.Count;
                }
            }
            else
            {
                this.progressbarExport.Maximum = this.treeViewModelCollection.Count;
            }

            // call the export asynchronously, and wait for callback event when finished
            exportAsynchronously.BeginInvoke(ExportCallback, exportAsynchronously);                
            
            // This returns before the export has run. Completion is signalled later when
            // ThreadFinished sets IsExecuted, and failures appear only in the progress label.
            return true;
        }

        /// <summary>
        /// Exports and saves the exported objects.
        /// </summary>
        /// <returns></returns>
        private int Export()
        {
            // create xml if filename is xml
            if (Path.GetExtension(FileName) == ".xml")
            {
                // Export runs on a worker thread, so the label and progress bar change only
                // through Dispatcher.Invoke, which blocks until the UI thread has applied the
                // update.
                this.Dispatcher.Invoke(this.delegateRefreshUIThread, "Exporting to XML file...", 0, null);

                if (Path.GetExtension(FileName) == ".xml")
                {
                    // GetEntityXml builds the whole document in memory, and then Save writes it,
                    // overwriting any existing file.
                    XmlDocument xmlDocument = this.GetEntityXml<CustomDatabaseObject>();
                    xmlDocument.Save(FileName);
                }

                // A single jump of the node count covers the whole XML step, which matches the
                // share Execute reserved for it.
                this.Dispatcher.Invoke(this.delegateRefreshUIThread, "Export to XML file completed successfully", this.treeViewModelCollection.Count, null);
            }

            // save sql file only if checkbox for this has been checked
            if (this.CreateSqlFile)
            {
                // The script goes beside the XML file, so a.xml becomes a.sql. A name without .xml
                // is used as given.
                String sqlFileName = FileName;
                if (Path.GetExtension(sqlFileName) == ".xml")
                {
                    sqlFileName = Path.ChangeExtension(sqlFileName, ".sql");
                }

                // StreamWriter(path) creates or overwrites the file. GetSqlScript's per-node
                // progress updates run inside this block, before the text is written.
                using (TextWriter writer = new StreamWriter(sqlFileName))
                {
                    writer.Write(this.GetSqlScript().ToString());
                    writer.Flush();
                    writer.Close();
                }
            }

            // An increment of 0 only replaces the caption. If any step above throws, this line is
            // skipped and ExportCallback shows the failure instead.
            this.Dispatcher.Invoke(this.delegateRefreshUIThread, "Export completed successfully", 0, null);
            return 0;
        }

        /// <summary>
        /// This runs on a thread-pool thread when Export ends. EndInvoke rethrows any exception
        /// Export raised, and that exception is turned into a caption rather than escaping the
        /// callback.
        /// </summary>
        internal void ExportCallback(IAsyncResult asyncResult)
        {
            ExportAsynchronously my = (ExportAsynchronously)asyncResult.AsyncState;
            try
            {
                my.EndInvoke(asyncResult);
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(this.delegateRefreshUIThread, "Export failed: " + ex.Message, 0, null);
            }

            // This runs after both success and failure, so IsExecuted is set in both cases.
            this.Dispatcher.Invoke(this.delegateThreadFinished);
        }

        private void ThreadFinished()
        {
            this.IsExecuted = true;
        }
        #endregion

        private void datagridExport_Loaded(object sender, RoutedEventArgs e)
        {
            // Adds a non-sortable, fixed-position template column whose cell template is chosen
            // per row by DataTemplateSelectorExportBase.
            DataGridTemplateColumn column = new DataGridTemplateColumn()
            {
                CanUserReorder = false,
                Width = 60,
                CanUserSort = false
            };
            column.Header = "Image";
            column.CellTemplateSelector = new DataTemplateSelectorExportBase() as DataTemplateSelector;

            datagridExport.Columns.Add(column);
        }
        /// <summary>
        /// Get Xml Document from custom database object list
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <returns>XmlDocument</returns>
        public XmlDocument GetEntityXml<T>()
        {
            // Copies each node's persistent fields into a CustomDatabaseObject, so only type,
            // catalog, schema, name and parameters are serialized, not UI state such as IsChecked
            // or Status. An empty collection yields a root list with no items.
            List<CustomDatabaseObject> temp = new List<CustomDatabaseObject>();
            if (treeViewModelCollection.Count > 0)
            {
                foreach (TreeViewModel viewModel in treeViewModelCollection)
                {
                    temp.Add(new CustomDatabaseObject()
                        {
                            ObjectType = viewModel.ObjectType, 
                            Catalog = viewModel.Catalog,
                            Schema = viewModel.Schema,
                            Name = viewModel.Name,
                            Parameters = viewModel.Parameters
                        });
                }
            }

            // The empty overrides keep the serializer's default names, so the root element is
            // ArrayOfCustomDatabaseObject.
            XmlAttributeOverrides overrides = new XmlAttributeOverrides();
            XmlDocument xmlDocument = new XmlDocument();

            // The writer appends the serialized nodes straight into xmlDocument. Returning inside
            // the using disposes the writer first, which completes the content before the caller
            // uses the document.
            using (XmlWriter writer = xmlDocument.CreateNavigator().AppendChild())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<CustomDatabaseObject>), overrides);
                serializer.Serialize(writer, temp);
                return xmlDocument;
            }
        }

        private StringBuilder GetSqlScript()
        {
            // Builds a fixed header and then one CREATE statement per node, choosing the form by
            // ObjectType. A node with any other ObjectType adds no text but still advances the
            // progress by 1.
            StringBuilder sqlScript = new StringBuilder();

            sqlScript.Append(
@"-- This file was generated by the ""Export Custom Database Objects"" wizard in PI SQL Commander
-- version 2012. Please note that OSIsoft reserves the right to change the syntax of the queries
-- and the data type of the parameters in future versions, so export and import operations
-- using this file are only supported when used with the same version of PI SQL Commander.
-- To export and import custom database objects across versions of PI OLEDB Enterprise,
-- it is recommended to use the default XML file created by the wizard, since compatibility
-- will be ensured across versions.
");

            foreach (TreeViewModel viewModel in treeViewModelCollection)
            {
                if (viewModel.ObjectType == "Views")
                {
                    // An empty schema falls back to [DataT]. E.g. catalog Cat, no schema and name
                    // V give CREATE VIEW [Cat].[DataT].[V] followed by AS and the stored
                    // definition text.
                    sqlScript.Append(String.Format(@"


CREATE VIEW [{0}].{1}.[{2}]
AS
{3}",
                        viewModel.Catalog,
                        String.IsNullOrEmpty(viewModel.Schema) ? "[DataT]" : "[" + viewModel.Schema + "]",
                        viewModel.Name,
                        viewModel.Parameters.Definition));
                }
                else if (viewModel.ObjectType == "Transpose Functions")
                {
                    // The target schema defaults to [DataT], but an empty source SchemaName is
                    // left out entirely, which gives [Cat]..[Type] with two dots.
                    sqlScript.Append(String.Format(@"


CREATE FUNCTION [{0}].{1}.[{2}]
AS
[{3}].{4}.[{5}] <'{6}', '{7}', {8}, {9}>",
                        viewModel.Catalog,
                        String.IsNullOrEmpty(viewModel.Schema) ? "[DataT]" : "[" + viewModel.Schema + "]",
                        viewModel.Name,
                        viewModel.Parameters.CatalogName,
                        String.IsNullOrEmpty(viewModel.Parameters.SchemaName) ? "" : "[" + viewModel.Parameters.SchemaName + "]",
                        viewModel.Parameters.TransposeFunctionType,
                        viewModel.Parameters.ElementTemplate,
                        viewModel.Parameters.AttributePath,
                        viewModel.Parameters.IncludeSubtree,
                        viewModel.Parameters.ValuesAsVariant));
                }
                else if (viewModel.ObjectType == "Transpose Function Tables")
                {
                    // Unlike the function case, an empty source schema here also falls back to
                    // [DataT].
                    sqlScript.Append(String.Format(@"


CREATE TABLE [{0}].{1}.[{2}]
AS
[{3}].{4}.[{5}]",
                        viewModel.Catalog,
                        String.IsNullOrEmpty(viewModel.Schema) ? "[DataT]" : "[" + viewModel.Schema + "]",
                        viewModel.Name,
                        viewModel.Parameters.CatalogName,
                        String.IsNullOrEmpty(viewModel.Parameters.SchemaName) ? "[DataT]" : "[" + viewModel.Parameters.SchemaName + "]",
                        viewModel.Parameters.TransposeFunctionName));
                }
                // Passing the node marks it done in the grid, and the increment of 1 per node
                // fills the script's share of the progress bar.
                this.Dispatcher.Invoke(this.delegateRefreshUIThread, String.Format("Exporting {0} to SQL file...", viewModel.FullName), 1, viewModel);
            }

            return sqlScript;
        }

        private void RefreshUIThread(string caption, int increment, TreeViewModel treeViewModel)
        {
            this.labelProgress.Content = caption;

            this.progressbarExport.Value += increment;
            if (treeViewModel != null)
            {
                treeViewModel.Status = "True";
                // Setting Status raises no PropertyChanged, so the grid's default view is
                // refreshed to redraw the row.
                CollectionViewSource.GetDefaultView(this.datagridExport.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// This delegate supplies the BeginInvoke and EndInvoke pair used to run Export off the UI
        /// thread.
        /// </summary>
        private delegate int ExportAsynchronously();
        private delegate void DelegateThreadFinished();
        private delegate void DelegateRefreshUIThread(string caption, int position, TreeViewModel treeViewModel);
    }
}
