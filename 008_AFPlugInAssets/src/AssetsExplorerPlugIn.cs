/*
 * Hosts the asset modules inside the AF Explorer window. Initialize creates each navigator and
 * palette whose type is not hidden, and it keeps references to the two palettes. Navigators reach
 * those palettes through the internal properties, for example when the element navigator activates
 * the template palette on selection.
 */
using System.Windows.Forms;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AF.UI.PlugIn;
using OSIsoft.AF.UI;

namespace AFPlugInAssets
{
    public class AssetsExplorerPlugIn : AFExplorerPlugIn
    {
        /// <summary>
        /// Set only by Initialize; stays null when the palette type is hidden or Initialize has not
        /// run.
        /// </summary>
        private ElementTemplatePalettePlugIn etPalette;
        private DataReferencePalettePlugIn drPalette;

        /// <summary>
        /// Create the Assets Explorer plugin
        /// </summary>
        public AssetsExplorerPlugIn()
            : base()
        {
        }

        /// <summary>
        /// Initialize the plugin.
        /// </summary>
        /// <param name="parentForm">Parent form, namely Main Window.</param>
        override public void Initialize(Form parentForm)
        {
            // Initialize the base class.
            base.Initialize(parentForm);

            // Create whichever modules will be active
            if (!this.IsTypeHidden(typeof(ElementNavigatorPlugIn)))
                new ElementNavigatorPlugIn(this);
            // The navigator instances are not kept in fields; the constructor only receives this
            // host.
            if (!this.IsTypeHidden(typeof(TransfersNavigatorPlugIn)))
                new TransfersNavigatorPlugIn(this);
            if (!this.IsTypeHidden(typeof(ModelingNavigatorPlugIn)))
                new ModelingNavigatorPlugIn(this);
            if (!this.IsTypeHidden(typeof(LibraryNavigatorPlugIn)))
                new LibraryNavigatorPlugIn(this);

            if (!this.IsTypeHidden(typeof(ElementTemplatePalettePlugIn)))
            {
                // A palette of this type that the host already has is reused, and a new one is
                // created only when the lookup finds none or returns another type.
                etPalette = this.GetPalettePlugIn(typeof(ElementTemplatePalettePlugIn)) as ElementTemplatePalettePlugIn;
                if (etPalette == null)
                    etPalette = new ElementTemplatePalettePlugIn(this);
            }

            if (!this.IsTypeHidden(typeof(DataReferencePalettePlugIn)))
            {
                drPalette = this.GetPalettePlugIn(typeof(DataReferencePalettePlugIn)) as DataReferencePalettePlugIn;
                if (drPalette == null)
                    drPalette = new DataReferencePalettePlugIn(this);
            }
        }

        internal ElementTemplatePalettePlugIn ElementTemplatePalette
        {
            get { return etPalette; }
        }

        internal DataReferencePalettePlugIn DataReferencePalette
        {
            get { return drPalette; }
        }

    }
}
