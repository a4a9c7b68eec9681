/*
 * Holds the four fonts the package uses for the query editor, object explorer, grid results and
 * text results as a Visual Studio options page, and defines FontEx, a font family paired with a
 * fixed-width flag that the page's control lists in its font box. The page supplies a
 * FontOptionsControl as its window, and that control edits these properties in place. Applying the
 * page notifies the owning package.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;

namespace OSIsoft.PISQLPackage
{
    /// <summary>
    /// FontEx is the item type of the font combo box; ItemValue and ToString both return the family
    /// name, so the combo can bind to entries and select them by name.
    /// </summary>
    internal class FontEx
    {
        private FontFamily fontFamily;
        private Boolean isFixedWidth;
        public FontFamily FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }
        public Boolean IsFixedWidth
        {
            get { return isFixedWidth; }
            set { isFixedWidth = value; }
        }
        public String ItemValue
        {
            get { return fontFamily.Name; }
        }

        public String DisplayValue= "";
        public FontEx(FontFamily fontFamily, Boolean isFixedWidth)
        {
            this.fontFamily = fontFamily;
            this.isFixedWidth = isFixedWidth;
        }

        public override string ToString()
        {
            return fontFamily.Name;
        }
    }

    [System.Runtime.InteropServices.Guid(GuidList.guidFontOptionsGuidString)]
    public class FontOptions : DialogPage
    {
        /// <summary>
        /// Dereferenced in OnApply, so it has to be assigned before the page is applied.
        /// </summary>
        internal PISQLPackagePackage package;

        /// <summary>
        /// Default fonts; btnUseDefaults_Click in the control recreates the same four fonts, so
        /// both places must change together.
        /// </summary>
        private Font queryEditorFont = new Font("Consolas", 10);
        private Font objectExplorerFont = new Font("Microsoft Sans Serif", 8);
        private Font gridResultFont = new Font("Microsoft Sans Serif", 8);
        private Font textResultFont = new Font("Courier New", 8);


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font QueryEditorFont
        {
            get { return queryEditorFont; }
            set { queryEditorFont = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font ObjectExplorerFont
        {
            get { return objectExplorerFont; }
            set { objectExplorerFont = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font GridResultFont
        {
            get { return gridResultFont; }
            set { gridResultFont = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font TextResultFont
        {
            get { return textResultFont; }
            set { textResultFont = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected override IWin32Window Window
        {
            // Each read builds a new control bound to this page, so edits made in it go straight
            // into the font properties above.
            get
            {
                FontOptionsControl fontOptionsControl =
                    new FontOptionsControl(this);
                return fontOptionsControl;
            }
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            // The base apply runs first, and only then is the package told the fonts changed.
            base.OnApply(e);
            package.FontOptionsChanged();
        }
    }
}
