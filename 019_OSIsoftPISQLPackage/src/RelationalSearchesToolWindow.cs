using System;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using System.Runtime.InteropServices;

namespace OSIsoft.PISQLPackage
{
    /// <summary>
    /// This class implements the tool window exposed by this package and hosts a user control.
    ///
    /// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
    /// usually implemented by the package implementer.
    ///
    /// This class derives from the ToolWindowPane class provided from the MPF in order to use its
    /// implementation of the IVsWindowPane interface.
    /// </summary>
    [Guid(GuidList.guidRelationalSearchesToolWindowPersistanceString)]
    internal class RelationalSearchesToolWindow : ToolWindowPane
    {
        OSIsoft.Sql.Ui.RelationalSearchList relationalSearchList;
        /// <summary>
        /// Standard constructor for the tool window.
        /// </summary>
        public RelationalSearchesToolWindow() :
            base(null)
        {
            // Set the window title reading it from the resources.
            this.Caption = Resources.RelationalSearchesToolWindowTitle;
            // Set the image that will appear on the tab of the window frame
            // when docked with an other window
            // The resource ID correspond to the one defined in the resx file
            // while the Index is the offset in the bitmap strip. Each image in
            // the strip being 16x16.
            this.BitmapResourceID = 301;
            this.BitmapIndex = 1;
            this.relationalSearchList = new OSIsoft.Sql.Ui.RelationalSearchList();
            this.Content = this.relationalSearchList;
        }

        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();
            try
            {
                this.relationalSearchList.InitializeRelationalSearchList((this.Package as PISQLPackagePackage).searchFactory);
            }
            catch (Exception e) { System.Windows.Forms.MessageBox.Show(e.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); }
        }
    }
}
