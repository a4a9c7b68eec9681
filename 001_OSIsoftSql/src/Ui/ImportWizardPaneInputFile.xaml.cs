/*
 * Lets the user pick the XML file to import, either by typing a path or through a Windows Forms
 * open-file dialog. The pane's IsValid flag tracks whether that path names an existing file.
 * IsValid is recomputed on Prepare, after the dialog closes with OK, and on every text change, so
 * the wizard's ability to continue follows the textbox. The nested window class wraps the WPF
 * window handle so the Windows Forms dialog can be shown as owned by this window.
 */
namespace OSIsoft.Sql.Ui
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml;
    using System.Windows.Forms;
    using System.Windows.Interop;

    /// <summary>
    /// Interaction logic for ImportWizardPaneInputFile.xaml
    /// </summary>
    public partial class ImportWizardPaneInputFile : WizardPaneBase
    {
        /// <summary>
        /// Folder the dialog opens in; used only if it exists when the button is clicked.
        /// </summary>
        private string defaultFileLocation;
        private string catalog;
        private string Caption = "Input File";

        public string Filename
        {
            get
            {
                return this.textboxFileLocation.Text;
            }
        }

        public ImportWizardPaneInputFile(string defaultFileLocation, string catalog) : base()
        {
            InitializeComponent();

            this.catalog = catalog;
            this.defaultFileLocation = defaultFileLocation;
        }

        public override string GetCaption()
        {
            return Caption;
        }

        public override bool Prepare()
        {
            // Prepare always reports success and conveys validity through IsValid, so an empty or
            // missing path leaves the pane shown but not valid.
            this.IsValid = File.Exists(textboxFileLocation.Text);
            return true;
        }

        public override bool Execute()
        {
            // Nothing happens on leaving the pane; the wizard reads the textbox directly.
            return true;
        }

        private void buttonFileLocation_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            // The Windows Forms dialog needs an IWin32Window owner, taken from the HwndSource that
            // hosts this pane once it is displayed.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            System.Windows.Forms.IWin32Window window = new OldWindow(source.Handle);

            // A missing or null default location leaves the dialog at its own starting folder.
            if (Directory.Exists(defaultFileLocation))
            {
                fileDialog.InitialDirectory = defaultFileLocation;
            }
            fileDialog.Filter = "Xml Files|*.xml";
            fileDialog.Title = "Import Custom Database Objects";

            DialogResult result = fileDialog.ShowDialog(window);

            // Cancelling the dialog leaves both the path and IsValid as they were.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                this.textboxFileLocation.Text = fileDialog.FileName;
                this.IsValid = File.Exists(textboxFileLocation.Text);
            }
        }

        private void textboxFileLocation_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on each edit, so a partial path is invalid until the text names an existing
            // file.
            this.IsValid = File.Exists(textboxFileLocation.Text);
        }

        /// <summary>
        /// Minimal IWin32Window that returns the handle it was built with; it neither owns nor
        /// releases that handle.
        /// </summary>
        public class OldWindow : System.Windows.Forms.IWin32Window
        {
            private IntPtr _handle;

            public OldWindow(IntPtr handle)
            {
                _handle = handle;
            }
            #region IWin32Window Members
            IntPtr System.Windows.Forms.IWin32Window.Handle
            {
                get { return _handle; }
            }
            #endregion
        }
    }
}
