using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AF.UnitsOfMeasure;

namespace AFPlugInUOM
{
    /// <summary>
    /// Shows the units-of-measure database of the current database's PI system: the classes in the
    /// browser, the units of the selected class in the viewer.
    /// </summary>
    internal class UOMNavigatorPlugIn : AFNavigatorPlugIn
    {
        private UOMDesignerForm designerForm;
        private bool resetDatabase = true;

        public UOMNavigatorPlugIn(AFExplorerPlugIn parent)
            : base(parent, "UOM", AFHelper.GetIdentityString(AFIdentity.UnitsOfMeasure), Properties.Resources.IMAGE_uom, NavigationMergeIndexUOMs)
        {
        }

        internal UOMDesignerForm DesignerForm
        {
            get
            {
                if (designerForm == null)
                {
                    designerForm = new UOMDesignerForm(this);
                    // Mono lays a tool-strip text box out at its text box's preferred width, which is 0
                    ToolStripControlHost search = (ToolStripControlHost)designerForm.UOMToolStrip.Items["txtSearch"];
                    search.Control.MinimumSize = new System.Drawing.Size(150, 0);
                }
                return designerForm;
            }
        }

        public UOMDatabase UomDatabase
        {
            get { return Database == null || Database.PISystem == null ? null : Database.PISystem.UOMDatabase; }
        }

        public override Control GetBrowserControl()
        {
            return DesignerForm.AFBrowser;
        }

        public override Control GetViewerControl()
        {
            return DesignerForm.AFViewer;
        }

        public override MenuStrip GetMergeMenu()
        {
            return DesignerForm.MainMenuStrip;
        }

        public override ToolStrip GetMergeToolStrip()
        {
            return DesignerForm.UOMToolStrip;
        }

        private void Load()
        {
            if (!resetDatabase)
                return;
            resetDatabase = false;
            UOMDatabase uomDatabase = UomDatabase;
            DesignerForm.ReadOnly = uomDatabase == null || !uomDatabase.Security.CanWrite;
            DesignerForm.AFBrowser.AFSetObject(uomDatabase);
            DesignerForm.AFViewer.AFSetObject(uomDatabase);
            DesignerForm.UpdateStatusSoon();
        }

        /// <summary>
        /// Lists the units whose names match the text in the viewer.
        /// </summary>
        public void TextSearch(string text, SearchOptions searchOptions)
        {
            if (UomDatabase == null)
                return;
            DesignerForm.AFViewer.AFSetObject(UomDatabase.FindUOMs(searchOptions.ApplySearchOption(text), searchOptions.MaxCount));
            DesignerForm.UpdateStatusSoon();
            RaiseHistoryAdded();
        }

        public override AFDatabase Database
        {
            set
            {
                resetDatabase = true;
                if (IsActive)
                    Load();
            }
        }

        public override void OnSelected(object sender, EventArgs e)
        {
            base.OnSelected(sender, e);
            if (IsActive)
                Load();
            DesignerForm.UpdateStatusSoon();   // the base set the header to the navigator's name
        }
    }
}
