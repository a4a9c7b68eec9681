using System.Windows.Forms;
using OSIsoft.AF.UI.AFExplorer;

namespace AFPlugInUOM
{
    public class UOMExplorerPlugIn : AFExplorerPlugIn
    {
        /// <summary>
        /// Initialize the plugin: create the units-of-measure navigator unless it is hidden.
        /// </summary>
        /// <param name="parentForm">Parent form, namely Main Window.</param>
        override public void Initialize(Form parentForm)
        {
            base.Initialize(parentForm);

            if (!this.IsTypeHidden(typeof(UOMNavigatorPlugIn)))
                new UOMNavigatorPlugIn(this);
        }
    }
}
