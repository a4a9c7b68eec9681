/*
 * Fills an About dialog with version details for the running assembly, the AF SDK assembly and the
 * connected server, plus one row per plug-in showing its versions and its initialization and
 * database load times. The constructor stores the plug-ins and the database, and frmAbout_Load
 * reads them to fill the labels and the list. OnLoad records the vertical gap between the plug-in
 * list and textBox1 before the base load runs, then sets AdjustControlsForLocalization. On each
 * layout pass, AdjustTheControlsForLocalization grows textBox1 upward when its text needs more
 * height. It then re-sizes the list so that the recorded gap is kept.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;
using System.Drawing;
using OSIsoft.AF.UI;

namespace AFExplorer
{
    public partial class frmAbout : OSIsoft.AF.UI.AFFormBase
    {
        /// <summary>
        /// May be null, and may hold null entries; frmAbout_Load skips both cases.
        /// </summary>
        private OSIsoft.AF.UI.AFExplorer.AFExplorerPlugIn[] plugins;
        /// <summary>
        /// May be null, in which case the server version label is left blank.
        /// </summary>
        private OSIsoft.AF.AFDatabase database;
        /// <summary>
        /// Pixel gap between the bottom of lvPlugIns and the top of textBox1, taken from the
        /// designer layout in OnLoad; for example, textBox1.Top 300, lvPlugIns.Bottom 290 and a top
        /// margin of 3 give max(3, 10) = 10.
        /// </summary>
        private int mBottomTopDifference;

        public frmAbout(OSIsoft.AF.UI.AFExplorer.AFExplorerPlugIn[] plugins, OSIsoft.AF.AFDatabase database)
        {
            this.plugins    = plugins;
            this.database   = database;

            InitializeComponent();
            SetDefaultRegistryKey();
            lvPlugIns.SmallImageList = null;
            // Columns 1, 2, 4 and 5 (file version, assembly version, initialization time and
            // database load time, in the designer's column order) sort numerically; columns 0 and 3
            // keep the default sorting.
            lvPlugIns.AddNumericSortColumn(1);
            lvPlugIns.AddNumericSortColumn(2);
            lvPlugIns.AddNumericSortColumn(5);
            lvPlugIns.AddNumericSortColumn(4);
        }

        protected override void Dispose(bool disposing)
        {
            if( disposing ){if(components != null){components.Dispose();}} base.Dispose(disposing);
        }

        private void frmAbout_Load(object sender, System.EventArgs e)
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            // Explorer-level information

            AssemblyProductVersionAttribute productVersionAttribute = Attribute.GetCustomAttribute(asm, typeof(AssemblyProductVersionAttribute)) as AssemblyProductVersionAttribute;
            // If the product version attribute is missing or empty, label1 keeps its designer
            // text.
            if (productVersionAttribute != null && !String.IsNullOrEmpty(productVersionAttribute.ProductVersion))
            {
                label1.Text = String.Format(CultureInfo.CurrentCulture, Properties.Resources.LABEL_PISystemExplorer, productVersionAttribute.ProductVersion);
            }

            AssemblyName asmName = asm.GetName();
            AssemblyFileVersionAttribute fileVersion2 = Attribute.GetCustomAttribute(asm, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
            // The format takes the file version, the assembly version and the runtime version;
            // without a file version attribute, the assembly version fills both of the first two
            // slots.
            if (fileVersion2 != null)
            {
                txtAFExplorerVersion.Text = String.Format(CultureInfo.CurrentCulture, Properties.Resources.LABEL_AFExplorer_Version, fileVersion2.Version, asmName.Version, asm.ImageRuntimeVersion);
            }
            else
            {
                txtAFExplorerVersion.Text = String.Format(CultureInfo.CurrentCulture, Properties.Resources.LABEL_AFExplorer_Version, asmName.Version, asmName.Version, asm.ImageRuntimeVersion);
            }


            // Company information

            AssemblyCompanyAttribute companyAttr = asm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true)[0] as AssemblyCompanyAttribute;
            // An empty or missing company value leaves the designer text in place.
            if(companyAttr != null && !String.IsNullOrEmpty(companyAttr.Company))
            {
                txtCompany.Text = companyAttr.Company;
            }

            AssemblyCopyrightAttribute copyrightAttr = asm.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true)[0] as AssemblyCopyrightAttribute;
            if (copyrightAttr != null)
            {
                txtCopyright.Text = copyrightAttr.Copyright;
            }


            // PI API information
            
            OSIsoft.AF.PISystems piSystems = new OSIsoft.AF.PISystems();
            // Reuses asm and asmName for the SDK assembly, located through the type of a PISystems
            // instance.
            asm = piSystems.GetType().Assembly;
            asmName = asm.GetName();
            txtPIAFVersion.Text = String.Format(CultureInfo.CurrentCulture, Properties.Resources.LABEL_AFSDKVersion, piSystems.Version, asmName.Version, asm.ImageRuntimeVersion);
            // The server name and version are read only while connected, so a disconnected or
            // missing system just clears the label.
            if (this.database != null && this.database.PISystem != null && this.database.PISystem.ConnectionInfo.IsConnected)
            {
                txtAFServerVersion.Text = String.Format(CultureInfo.CurrentCulture, Properties.Resources.LABEL_AFServerVersion, this.database.PISystem.Name, this.database.PISystem.ServerVersion);
            }
            else
            {
                txtAFServerVersion.Text = String.Empty;
            }

            // Plug-ins information

            if (plugins != null)
            {
                for (int x = 0; x < plugins.Length; x++)
                {
                    OSIsoft.AF.UI.AFExplorer.AFExplorerPlugIn plugin = plugins[x];
                    if (plugin != null)
                    {
                        asm = plugin.GetType().Assembly;

                        // The values start empty, so a plug-in without a file version attribute
                        // shows an empty cell.
                        string fileVersion = String.Empty;
                        string asmVersion = String.Empty;
                        string dotNetVersion = String.Empty;

                        fileVersion2 = Attribute.GetCustomAttribute(asm, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                        if (fileVersion2 != null)
                        {
                            fileVersion = fileVersion2.Version;
                        }

                        asmName = asm.GetName();
                        asmVersion = asmName.Version.ToString();
                        dotNetVersion = asm.ImageRuntimeVersion;

                        TimeSpan initTime = plugin.InitializationTime;
                        TimeSpan dbTime = plugin.DatabaseLoadTime;

                        // The row text is the plug-in's runtime type name, and the sub-items are
                        // added in the designer's column order, which the sort registrations
                        // depend on.
                        ListViewItem listviewItem = new ListViewItem(plugin.GetType().Name);
                        listviewItem.SubItems.Add(fileVersion);
                        listviewItem.SubItems.Add(asmVersion);
                        listviewItem.SubItems.Add(dotNetVersion);
                        // The int cast truncates to whole milliseconds; for example, 12.9 ms shows
                        // as 12.
                        listviewItem.SubItems.Add(String.Format(CultureInfo.CurrentCulture, Properties.Resources.TT_TimeInMilliseconds, (int)initTime.TotalMilliseconds));
                        listviewItem.SubItems.Add(String.Format(CultureInfo.CurrentCulture, Properties.Resources.TT_TimeInMilliseconds, (int)dbTime.TotalMilliseconds));

                        this.lvPlugIns.Items.Add(listviewItem);
                    }
                }

                // Sorting is set to column 0 only after every row has been added.
                lvPlugIns.InitializeSorting(0);
            }
        }

        protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "OverviewOfThePISystemExplorer.htm");
            hevent.Handled = true;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Any resize re-arms the localization layout pass.
            AdjustControlsForLocalization = true;
        }

        protected override void AdjustTheControlsForLocalization()
        {   
            base.AdjustTheControlsForLocalization();
            // Guards against re-entry, because changing Height below raises OnSizeChanged, which
            // sets the flag again.
            if (Initializing)
            {
                return;
            }
            if(!AutoLayoutChildren)
            {
                return;
            }
            
            try
            {
                Initializing = true;
                SuspendLayout();

                //  Increase the height of the copyright if necessary
                Size textSize = textBox1.GetPreferredSize(new Size(textBox1.Width, Int32.MaxValue));

                // For example, a preferred height of 60 against a current height of 40 gives
                // dTextHeight 20. The box moves up 20 and grows to 60, so its bottom stays in
                // place, and the form's minimum height rises by 20.
                if(textSize.Height > textBox1.Height)
                {
                    int oldHeight = Height;
                    int dTextHeight = Math.Max(0, textSize.Height - textBox1.Height);
                    textBox1.Top -= dTextHeight;
                    textBox1.Height = textSize.Height;
                    int minimumHeight = MinimumSize.Height + dTextHeight;
                    Height = Math.Max(minimumHeight, oldHeight);

                    MinimumSize = new Size(MinimumSize.Width, minimumHeight);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.ResumeLayout();
                // Runs in finally, so the list is re-fitted even when nothing grew; for example,
                // textBox1.Top 300, a gap of 10 and lvPlugIns.Top 100 give a height of 190,
                // clamped at 0.
                lvPlugIns.Height = Math.Max(0, textBox1.Top - mBottomTopDifference - lvPlugIns.Top);
                Initializing = false;
            }
        }
            
        protected override void OnLoad(EventArgs e)
        {
            // Captured before base.OnLoad, so the value comes from the designer positions and not
            // from any layout adjusted later.
            mBottomTopDifference = Math.Max(textBox1.Margin.Top, textBox1.Top  - lvPlugIns.Bottom);
            base.OnLoad(e);
            AdjustControlsForLocalization = true;
        }
    }
}
