using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI.AFExplorer;

namespace AFPlugInAssets
{
    /// <summary>
    /// The navigators of this plug-in: each shows an AssetsDesignerForm's tree and viewer in the
    /// explorer and merges its menu and toolbar while selected.
    /// </summary>
    internal abstract class BaseNavigatorPlugIn : AFNavigatorPlugIn
    {
        protected bool resetDatabase = true;
        protected bool readOnly;
        protected AssetsDesignerForm designerForm;

        protected BaseNavigatorPlugIn(AFExplorerPlugIn parent, string name, string title, Image image, int order)
            : base(parent, name, title, image, order)
        {
        }

        /// <summary>
        /// Fills the tree from the database once it has changed.
        /// </summary>
        protected virtual void Load()
        {
        }

        protected virtual AssetsDesignerForm DesignerForm
        {
            get
            {
                if (designerForm == null)
                    designerForm = new AssetsDesignerForm(this);
                return designerForm;
            }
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
            return DesignerForm.Controls["menuStrip1"] as MenuStrip;
        }

        public override ToolStrip GetMergeToolStrip()
        {
            return DesignerForm.Controls["toolStrip1"] as ToolStrip;
        }

        /// <summary>
        /// The host's database; a new one makes the next Load read it.
        /// </summary>
        public override AFDatabase Database
        {
            set
            {
                base.Database = value;
                resetDatabase = true;
            }
        }

        public override AFHistoryItem AFCurrentState
        {
            get { return DesignerForm.AFCurrentState; }
            set
            {
                base.AFCurrentState = value;
                DesignerForm.AFCurrentState = value;
            }
        }
    }
}
