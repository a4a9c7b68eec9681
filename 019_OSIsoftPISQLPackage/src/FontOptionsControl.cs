/*
 * Builds the font options page UI. On load it lists every installed family that has a regular
 * style, tests each one for fixed pitch through GDI, and binds the list to the font box. Choosing
 * a component copies that component's stored font into the font box, the size box and the sample.
 * Changing the font or size writes a new Font into the matching FontOptions property and the
 * sample. The itemIsChanging flag keeps those handlers quiet while the boxes are set from code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace OSIsoft.PISQLPackage
{
    public partial class FontOptionsControl : UserControl
    {
        /// <summary>
        /// The page whose font properties this control edits directly; there is no separate copy to
        /// commit.
        /// </summary>
        private FontOptions fontOptions;
        /// <summary>
        /// Set while the boxes are filled from code: setting cbFont.SelectedValue fires
        /// cbFont_SelectedIndexChanged while cbSize still shows the previous component's size,
        /// which would otherwise store a mixed font.
        /// </summary>
        private Boolean itemIsChanging = false;
        /// <summary>
        /// Created once in the constructor and used by cbFont_DrawItem for fixed-width entries.
        /// </summary>
        private Font boldFont;
        /// <summary>
        /// Cached between draw calls and replaced only when the item's foreground colour changes.
        /// </summary>
        private SolidBrush foreColorBrush;

        #region Native API definitions
        /// <summary>
        /// Mirrors the Win32 TEXTMETRICW layout field by field; the sequential, Unicode layout
        /// makes the char fields two bytes wide. Only tmPitchAndFamily is read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct TEXTMETRIC
        {
            public int tmHeight;
            public int tmAscent;
            public int tmDescent;
            public int tmInternalLeading;
            public int tmExternalLeading;
            public int tmAveCharWidth;
            public int tmMaxCharWidth;
            public int tmWeight;
            public int tmOverhang;
            public int tmDigitizedAspectX;
            public int tmDigitizedAspectY;
            public char tmFirstChar;
            public char tmLastChar;
            public char tmDefaultChar;
            public char tmBreakChar;
            public byte tmItalic;
            public byte tmUnderlined;
            public byte tmStruckOut;
            public byte tmPitchAndFamily;
            public byte tmCharSet;
        }

        // Used to determine whether a selected font is fixed width
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetTextMetrics(IntPtr hdc,
            out TEXTMETRIC lptm);

        // Used to determine whether a selected font is fixed width
        [DllImport("gdi32.dll")]
        private static extern  IntPtr SelectObject(IntPtr hdc, IntPtr hgdiObj);

        // Used to release the font handle created for the metrics check
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        #endregion

        public FontOptions FontOptions
        {
            get { return fontOptions; }
            set { fontOptions = value; }
        }

        /// <summary>
        /// Filled once in OnLoad with FontEx entries and then used as cbFont's DataSource.
        /// </summary>
        private System.Collections.ArrayList fontList = new System.Collections.ArrayList();
    
        public FontOptionsControl(FontOptions fontOptions)
        {
            // Must run before boldFont is built, because that reads cbFont.Font.
            InitializeComponent();
            this.fontOptions = fontOptions;

            // Create bold font for fixed-width fonts
            boldFont = new Font(cbFont.Font.Name, cbFont.Font.Size, FontStyle.Bold);

        }

        protected override void OnLoad(EventArgs e)
        {
            // Load the fonts
            InstalledFontCollection installedFonts =
                new InstalledFontCollection();
            for (int i = 0; i < installedFonts.Families.Length; i++)
            {
                // new Font(family, 10) uses the regular style and throws for a family without it,
                // so such families are skipped.
                if (installedFonts.Families[i].IsStyleAvailable(FontStyle.Regular))
                {
                    // Determine whether it is a fixed width font and add to
                    // the collection
                    using (Font tempFont = new Font(installedFonts.Families[i], 10))
                    {
                        // GetFixedFontName disposes the Graphics it is given, so a new one is
                        // created for each family.
                        fontList.Add(new FontEx(installedFonts.Families[i],
                           GetFixedFontName(CreateGraphics(), tempFont)));
                    }
                }
            }
            cbFont.DataSource = fontList;
            cbFont.DisplayMember = "ItemValue";
            // Using the family name as the value lets the component handlers select a font with
            // SelectedValue = family name.
            cbFont.ValueMember = "ItemValue";

            // Raises cbComponent_SelectedIndexChanged, which loads the query editor font into the
            // boxes; this has to come after the DataSource binding so that SelectedValue can find
            // a matching entry.
            cbComponent.SelectedIndex = 0;
            base.OnLoad(e);

            // Puts the button one pixel above the combo and makes it two pixels taller: with the
            // designer values Top 16 and Height 21, the button gets Top 15 and Height 23.
            btnUseDefaults.Top = cbComponent.Top - 1;
            btnUseDefaults.Height = cbComponent.Height + 2;
        }

        private void cbFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writes nothing while the boxes are being set from code, or while no font name or
            // size text is present.
            if (!itemIsChanging &&
                !String.IsNullOrEmpty(((FontEx)cbFont.SelectedItem).FontFamily.Name) &&
                !String.IsNullOrEmpty(cbSize.Text))
            {
                // The component name selects which property gets the new font; for example,
                // Consolas with size text "12" under "Query Editor" sets QueryEditorFont to
                // Consolas at 12 points.
                switch (cbComponent.Text)
                {
                    case "Object Explorer":
                        fontOptions.ObjectExplorerFont =
                            new Font(((FontEx)cbFont.SelectedItem).FontFamily,
                                Convert.ToInt32(cbSize.Text));
                        break;
                    case "Query Editor":
                        fontOptions.QueryEditorFont =
                            new Font(((FontEx)cbFont.SelectedItem).FontFamily,
                                Convert.ToInt32(cbSize.Text));
                        break;
                    case "Grid Results":
                        fontOptions.GridResultFont =
                            new Font(((FontEx)cbFont.SelectedItem).FontFamily,
                                Convert.ToInt32(cbSize.Text));
                        break;
                    case "Text Results/Messages":
                        fontOptions.TextResultFont =
                            new Font(((FontEx)cbFont.SelectedItem).FontFamily,
                                Convert.ToInt32(cbSize.Text));
                        break;
                }
                // The sample shows the same family and size that was just stored.
                lblSampleText.Font = new Font(((FontEx)cbFont.SelectedItem).FontFamily,
                    Convert.ToInt32(cbSize.Text));
            }
        }

        /// <summary>
        /// Same logic as cbFont_SelectedIndexChanged, so a change of either box stores family and
        /// size together; the two handlers must stay in step.
        /// </summary>
        private void cbSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!itemIsChanging &&
                !String.IsNullOrEmpty(((FontEx)cbFont.SelectedItem).FontFamily.Name) &&
                !String.IsNullOrEmpty(cbSize.Text))
            {
                switch (cbComponent.Text)
                {
                    case "Object Explorer":
                        fontOptions.ObjectExplorerFont =
                            new Font(((FontEx)cbFont.SelectedItem).FontFamily,
                                Convert.ToInt32(cbSize.Text));
                        break;
                    case "Query Editor":
                        fontOptions.QueryEditorFont =
                            new Font(((FontEx)cbFont.SelectedItem).FontFamily,
                                Convert.ToInt32(cbSize.Text));
                        break;
                    case "Grid Results":
                        fontOptions.GridResultFont =
                            new Font(((FontEx)cbFont.SelectedItem).FontFamily,
                                Convert.ToInt32(cbSize.Text));
                        break;
                    case "Text Results/Messages":
                        fontOptions.TextResultFont =
                            new Font(((FontEx)cbFont.SelectedItem).FontFamily,
                                Convert.ToInt32(cbSize.Text));
                        break;
                }
                lblSampleText.Font = new Font(((FontEx)cbFont.SelectedItem).FontFamily,
                    Convert.ToInt32(cbSize.Text));
            }
        }

        private void cbComponent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Suppresses the font and size handlers while the three controls are set one after
            // another below.
            itemIsChanging = true;
            switch (cbComponent.Text)
            {
                case "Object Explorer":
                    lblSampleText.Font = fontOptions.ObjectExplorerFont;
                    cbFont.SelectedValue = fontOptions.ObjectExplorerFont.FontFamily.Name;
                    // Font.Size is printed as text and matched against the string items "6" to
                    // "24"; the default 8-point font gives "8".
                    cbSize.SelectedItem = fontOptions.ObjectExplorerFont.Size.ToString();
                    break;
                case "Query Editor":
                    lblSampleText.Font = fontOptions.QueryEditorFont;
                    cbFont.SelectedValue = fontOptions.QueryEditorFont.FontFamily.Name;
                    cbSize.SelectedItem = fontOptions.QueryEditorFont.Size.ToString();
                    break;
                case "Grid Results":
                    lblSampleText.Font = fontOptions.GridResultFont;
                    cbFont.SelectedValue = fontOptions.GridResultFont.FontFamily.Name;
                    cbSize.SelectedItem = fontOptions.GridResultFont.Size.ToString();
                    break;
                case "Text Results/Messages":
                    lblSampleText.Font = fontOptions.TextResultFont;
                    cbFont.SelectedValue = fontOptions.TextResultFont.FontFamily.Name;
                    cbSize.SelectedItem = fontOptions.TextResultFont.Size.ToString();
                    break;
            }
            itemIsChanging = false;
        }

        private void cbFont_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // Set up a list brush programmatically
            if (foreColorBrush == null)
            {
                foreColorBrush = new SolidBrush(e.ForeColor);
            }
            else if (foreColorBrush.Color != e.ForeColor)
            {
                foreColorBrush.Dispose();
                foreColorBrush = new SolidBrush(e.ForeColor);
            }
            Brush textColorBrush;

            // Selected items use the highlight text colour so that they stay readable on the
            // highlight background.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                textColorBrush = SystemBrushes.HighlightText;
            }
            else
            {
                textColorBrush = foreColorBrush;
            }
            // Draw the background of the item
            e.DrawBackground();

            if (e.Index < 0)
            {
                return;
            }

            // Fixed-width families are drawn in boldFont, as the label above the box states; all
            // others use the combo's own font.
            if (((FontEx)cbFont.Items[e.Index]).IsFixedWidth)
            {
                e.Graphics.DrawString(((FontEx)cbFont.Items[e.Index]).ItemValue,
                    boldFont, textColorBrush, e.Bounds);
            }
            else
            {
                e.Graphics.DrawString(((FontEx)cbFont.Items[e.Index]).ItemValue,
                    cbFont.Font, textColorBrush, e.Bounds);
            }

            e.DrawFocusRectangle();
        }

        private void btnUseDefaults_Click(object sender, EventArgs e)
        {
            // Resets all four components, not only the one shown, and then refreshes the boxes for
            // the current component with the handlers suppressed.
            itemIsChanging = true;
            // These values mirror the field initialisers in FontOptions.
            fontOptions.ObjectExplorerFont = new Font("Microsoft Sans Serif", 8);
            fontOptions.QueryEditorFont = new Font("Consolas", 10);
            fontOptions.GridResultFont = new Font("Microsoft Sans Serif", 8);
            fontOptions.TextResultFont = new Font("Courier New", 8);

            switch (cbComponent.Text)
            {
                case "Object Explorer":
                    lblSampleText.Font = fontOptions.ObjectExplorerFont;
                    cbFont.SelectedValue = fontOptions.ObjectExplorerFont.FontFamily.Name;
                    cbSize.SelectedItem = fontOptions.ObjectExplorerFont.Size.ToString();
                    break;
                case "Query Editor":
                    lblSampleText.Font = fontOptions.QueryEditorFont;
                    cbFont.SelectedValue = fontOptions.QueryEditorFont.FontFamily.Name;
                    cbSize.SelectedItem = fontOptions.QueryEditorFont.Size.ToString();
                    break;
                case "Grid Results":
                    lblSampleText.Font = fontOptions.GridResultFont;
                    cbFont.SelectedValue = fontOptions.GridResultFont.FontFamily.Name;
                    cbSize.SelectedItem = fontOptions.GridResultFont.Size.ToString();
                    break;
                case "Text Results/Messages":
                    lblSampleText.Font = fontOptions.TextResultFont; 
                    cbFont.SelectedValue = fontOptions.TextResultFont.FontFamily.Name;
                    cbSize.SelectedItem = fontOptions.TextResultFont.Size.ToString();
                    break;
            }
            itemIsChanging = false;
        }

        // The GetTextMetrics and SelectObject functions used here are
        // exported from gdi32.dll.
        private Boolean GetFixedFontName(Graphics graphics, Font font)
        {
            TEXTMETRIC textMetric;

            Graphics gr = graphics;
            // The font is selected into the device context so that GetTextMetrics reports on it;
            // the previous font is put back and the created HFONT is deleted before the Graphics
            // is disposed.
            IntPtr hdc = gr.GetHdc();
            IntPtr hFont = font.ToHfont();
            IntPtr oldFont = SelectObject(hdc, hFont);
            GetTextMetrics(hdc, out textMetric);
            SelectObject(hdc, oldFont);
            DeleteObject(hFont);
            gr.Dispose();

            // In TEXTMETRIC, the FixedPitch bit being set marks a variable-pitch font, so the
            // result is negated: a tmPitchAndFamily with the low bit clear yields true (fixed
            // width), and with it set yields false.
            return !Convert.ToBoolean(textMetric.tmPitchAndFamily &
                (int)System.Windows.Forms.VisualStyles.TextMetricsPitchAndFamilyValues.
                FixedPitch);
        }
    }
}
