/*
 * Lets the user choose which export files to write (XML, SQL script or both) and where. The file
 * box starts with a default name built from the default folder, catalog and optional schema. That
 * name is rebuilt whenever a format checkbox changes. IsValid is recalculated both when the
 * checkboxes change and when the path text changes, so whichever event fired last decides its
 * value. Execute asks before existing target files are overwritten.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Forms;
using System.IO;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Interaction logic for ExportWizardPaneOutputLocation.xaml
    /// </summary>
    public partial class ExportWizardPaneOutputLocation : WizardPaneBase
    {
        private String defaultFileLocation;
        private String catalog;
        private String schema;
        public String Filename
        {
            get
            {
                return this.textboxFileLocation.Text;
            }
        }
        private String Caption = "Output Location";

        public ExportWizardPaneOutputLocation(String defaultFileLocation, String catalog, String schema)
        {
            this.InitializeComponent();
            this.catalog = catalog;
            this.schema = schema;
            this.defaultFileLocation = defaultFileLocation;
            // E.g. folder C:\Exp, catalog Cat and schema S give
            // C:\Exp\Cat_S_PISqlExportedObjects.xml. With no schema, the _S part is dropped.
            this.textboxFileLocation.Text = String.Format("{0}\\{1}{2}_PISqlExportedObjects.xml", defaultFileLocation, catalog, String.IsNullOrEmpty(schema) ? "" : "_" + schema);
        }

        #region Wizard Methods
        public override string GetCaption()
        {
            return Caption;
        }

        public override bool Prepare()
        {
            this.CheckAvailability();
            return true;
        }

        public override bool Execute()
        {
            // With both formats, the script path is the XML path with .sql swapped in. One prompt
            // covers both files when both exist, and another names whichever one exists. Answering
            // No returns false, and the wizard then stays on this pane.
            if (this.checkboxSQL.IsChecked.Value && this.checkboxXML.IsChecked.Value)
            {
                if (File.Exists(this.textboxFileLocation.Text) && File.Exists(System.IO.Path.ChangeExtension(this.textboxFileLocation.Text, ".sql")))
                {
                    if (System.Windows.MessageBox.Show(String.Format("{0} and {1} already exist.\r\nDo you want to replace them?", this.textboxFileLocation.Text, System.IO.Path.ChangeExtension(this.textboxFileLocation.Text, ".sql")), "Confirm file name", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes) == MessageBoxResult.No)
                    {
                        return false;
                    }
                }
                else if ((File.Exists(this.textboxFileLocation.Text) || File.Exists(System.IO.Path.ChangeExtension(this.textboxFileLocation.Text, ".sql"))) && System.Windows.MessageBox.Show(String.Format("{0} already exists.\r\nDo you want to replace it?", File.Exists(this.textboxFileLocation.Text) ? this.textboxFileLocation.Text : System.IO.Path.ChangeExtension(this.textboxFileLocation.Text, ".sql")), "Confirm file name", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes) == MessageBoxResult.No)
                {
                    return false;
                }
            }
            else if (this.checkboxXML.IsChecked.Value || this.checkboxSQL.IsChecked.Value)
            {
                // With one format only, just the typed path itself is checked.
                if (File.Exists(this.textboxFileLocation.Text) && System.Windows.MessageBox.Show(String.Format("{0} already exists.\r\nDo you want to replace it?", this.textboxFileLocation.Text), "Confirm file name", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes) == MessageBoxResult.No)
                {
                    return false;
                }
            }
            else
            {
                // With neither format chosen, the pane does not advance.
                return false;
            }

            return true;
        }
        #endregion

        private void buttonFileLocation_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            HwndSource hwndSource = (PresentationSource.FromVisual(this) as HwndSource);
            // The window handle is passed to OldWindow, and the result is used as the owner in
            // ShowDialog below.
            System.Windows.Forms.IWin32Window OldWinInformationObject = new OldWindow(hwndSource.Handle);

            if (Directory.Exists(this.defaultFileLocation))
            {
                saveFileDialog.InitialDirectory = this.defaultFileLocation;
            }
            // XML is offered unless only SQL is ticked, and the suggested name follows the same
            // pattern as the constructor's default.
            if (this.checkboxXML.IsChecked.Value || !this.checkboxSQL.IsChecked.Value)
            {
                saveFileDialog.FileName = String.Format("{0}\\{1}{2}_PISqlExportedObjects.xml", this.defaultFileLocation, this.catalog, String.IsNullOrEmpty(this.schema) ? "" : "_" + this.schema);
                saveFileDialog.Filter = "Xml Files|*.xml|SQL files|*.sql";
            }
            else
            {
                saveFileDialog.FileName = String.Format("{0}\\{1}{2}_PISqlExportedObjects.sql", this.defaultFileLocation, this.catalog, String.IsNullOrEmpty(this.schema) ? "" : "_" + this.schema);
                saveFileDialog.DefaultExt = "sql";
                saveFileDialog.Filter = "SQL files|*.sql";
                    
            }
            
                saveFileDialog.Title = "Save Custom Database Objects";
            DialogResult saveFileDialogResult = saveFileDialog.ShowDialog(OldWinInformationObject);

            // Cancel leaves the current path as it is. Accepting changes the text, which fires
            // TextChanged and rechecks that the folder exists.
            if (saveFileDialogResult == System.Windows.Forms.DialogResult.OK)
            {
                this.textboxFileLocation.Text = saveFileDialog.FileName;
            }
        }

        private void checkbox_Status(object sender, RoutedEventArgs e)
        {
            this.CheckAvailability();
        }

        private void CheckAvailability()
        {
            // Does nothing until all three controls exist.
            if (this.textboxFileLocation != null && this.checkboxXML != null && this.checkboxSQL != null)
            {
                // Valid only if at least one format is ticked. With neither ticked, the path
                // controls are disabled as well.
                base.IsValid = (this.checkboxXML.IsChecked.HasValue && this.checkboxXML.IsChecked.Value) || (this.checkboxSQL.IsChecked.HasValue && this.checkboxSQL.IsChecked.Value);

                this.textboxFileLocation.IsEnabled = base.IsValid;
                this.buttonFileLocation.IsEnabled = base.IsValid;
                
                // XML takes precedence when both are ticked, so the box shows the .xml name and
                // the export derives the .sql name from it. Each checkbox change replaces any path
                // chosen earlier.
                if (this.checkboxXML.IsChecked.Value)
                {
                    this.textboxFileLocation.Text = String.Format("{0}\\{1}{2}_PISqlExportedObjects.xml", this.defaultFileLocation, this.catalog, String.IsNullOrEmpty(this.schema) ? "" : "_" + this.schema);
                }
                else if(this.checkboxSQL.IsChecked.Value)
                {
                    this.textboxFileLocation.Text = String.Format("{0}\\{1}{2}_PISqlExportedObjects.sql", this.defaultFileLocation, this.catalog, String.IsNullOrEmpty(this.schema) ? "" : "_" + this.schema);
                }
            }
        }

        private void WizardPaneBase_Initialized(object sender, EventArgs e)
        {
            // Every tick or untick of either box reruns CheckAvailability.
            this.checkboxXML.Checked += new RoutedEventHandler(this.checkbox_Status);
            this.checkboxSQL.Checked += new RoutedEventHandler(this.checkbox_Status);
            this.checkboxXML.Unchecked += new RoutedEventHandler(this.checkbox_Status);
            this.checkboxSQL.Unchecked += new RoutedEventHandler(this.checkbox_Status);
        }

        private void textboxFileLocation_TextChanged(object sender, TextChangedEventArgs e)
        {
            // consider valid only if path is ok
            base.IsValid = !String.IsNullOrEmpty(this.textboxFileLocation.Text) && Directory.Exists(Path.GetDirectoryName(this.textboxFileLocation.Text));
        }
    }
}
