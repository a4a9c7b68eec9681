/*
 * Holds three query settings on a Visual Studio options page: the result destination index, the
 * save folder and the time-out in seconds. Window builds a QueryOptionsControl bound to this
 * instance, and that control's handlers write each edit straight into these properties. On apply,
 * the base class runs first and then the package is told that the options changed.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.VisualStudio.Shell;

namespace OSIsoft.PISQLPackage
{
    public class QueryOptions : DialogPage
    {
        /// <summary>
        /// Starts as the user's Personal (Documents) folder.
        /// </summary>
        string defaultLocation = GetDocumentDirectory();
        int commandTimeout = 60;
        /// <summary>
        /// This is an index into the destination combo box, where 0 is "Results to grid".
        /// </summary>
        int outputType = 0;
        internal PISQLPackagePackage package;

        public static string GetDocumentDirectory()
        {
            return (System.Environment.GetFolderPath(
            System.Environment.SpecialFolder.Personal));
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int OutputType { get { return outputType; } set { outputType = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string DefaultLocation { get { return defaultLocation; } set { defaultLocation = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int CommandTimeout { get { return commandTimeout; } set { commandTimeout = value; } }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // Every read of Window creates a new control instance.
                QueryOptionsControl page = new QueryOptionsControl(this);
                return page;
            }
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            // package must be assigned before apply, or this call throws a NullReferenceException.
            base.OnApply(e);
            package.QueryOptionsChanged();
        }
    }
}
