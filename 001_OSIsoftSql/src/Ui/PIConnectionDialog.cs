/*
 * Provides a PI server login dialog built on ConnectionDialogBase. The constructor fills the
 * server list from the data source's server registry and sets default option values.
 * ShowExtendedMode enlarges the window and enables the two option groups, which start disabled.
 * GetConnectionString turns the dialog fields into a provider connection string. The defaults set
 * in the constructor give each combo box read by GetConnectionString a selected item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.Sql.Ui;

namespace OSIsoft.Sql.Ui
{
    public partial class PIConnectionDialog : ConnectionDialogBase
    {
        #region Constructor

        /// <summary>
        /// Constuctor.
        /// </summary>
        /// <param name="disableServerSelection">Flag to disable Server Selection.</param>
        /// <param name="relationalDataSource">Database whose connection we want to access.</param>
        public PIConnectionDialog(bool disableServerSelection, IRelationalDataSource relationalDataSource, string serverName)
        {
            // Must come first, because the combo boxes and check boxes used below are created
            // inside InitializeComponent.
            InitializeComponent();

            // Initialize member variables.
            this.DisableServerSelection = disableServerSelection;
            this.RelationalDataSource = relationalDataSource;

            // Add servers to list.
            cbServers.Items.AddRange((object[])relationalDataSource.GetServerRegistry().Get());
            // When server selection is disabled, the list still holds the registry servers but
            // cannot be changed by the user.
            cbServers.Enabled = !disableServerSelection;

            // Obtain default server from registry, add it to the list, and make it the default server.
            if (!disableServerSelection)
            {
                string defaultServer = relationalDataSource.GetServerRegistry().GetDefault();
                // A default server missing from the registry list is appended so that it can be
                // selected. When the default is null or empty, IndexOf returns -1 and no server is
                // selected.
                if (!string.IsNullOrEmpty(defaultServer) && !cbServers.Items.Contains(defaultServer))
                    cbServers.Items.Add(defaultServer);
                cbServers.SelectedIndex = cbServers.Items.IndexOf(defaultServer);
            }
            else
                cbServers.SelectedIndex = cbServers.Items.IndexOf(serverName);

            // Sets a default properties
            cbLogLevel.SelectedIndex = 0;
            // Index 0 picks "Local" for the time zone, "1" for the precision and "0" for the log
            // level. This keeps SelectedItem non-null for the ToString calls in
            // GetConnectionString.
            cbTimeZone.SelectedIndex = 0;
            cbCurrentPrecision.SelectedIndex = 0;
            cbFunctionErrorAsNULL.Checked = true;
            cbSupportPIWildcards.Checked = true;
        }
        #endregion

        protected override void ShowExtendedMode()
        {
            float dpiY = 96f;
            using (Graphics graph = this.CreateGraphics())
            {
                dpiY = graph.DpiY;
            }
            // Grows the window by 395 pixels at 96 DPI, scaled to the screen. At 144 DPI the
            // increase is 395 * 144 / 96 = 592.5, which decimal Math.Round rounds to even, giving
            // 592.
            this.Height = (int)Math.Round((decimal)this.Height + (decimal)(395f * dpiY / 96F));

            // Disabling the options button stops the height from being added a second time.
            btnOptions.Enabled = false;

            // Both groups are created disabled, so their options can be edited only after this
            // call.
            gbProviderOptions.Enabled = true;
            gbPISQLOptions.Enabled = true;
        }

        #region Internal Methods

        /// <summary>
        /// Obtains connection string from dialog fields.
        /// </summary>
        /// <returns>Returns connection string from dialog fields.</returns>
        internal override string GetConnectionString()
        {
            string server = GetEnclosedInitParameter(cbServers.Text);
            string user = GetEnclosedInitParameter(tbUserID.Text);
            string password = GetEnclosedInitParameter(tbPassword.Text);
            string logFile = GetEnclosedInitParameter(tbLogFile.Text);

            // if there are double quotes in extended properties string all of the double quotes must be escaped with an extra quote
            string extendedProperties = tbExtendedProperties.Text.Replace("\"", "\"\"");

            // Return connection string built in default format.
            if (cbSSPI.Checked)
                return string.Format("Provider={0};Data Source={1};Connect Timeout={2};{3}" +
                                    "{4}{5}" +
                                    "Identifier Prefixes={7};" +
                                    "Time as Double = {8};" +
                                    "Function Errors as NULL = {9};" +
                                    "Time Zone = {10};" +
                                    "Current Time Precision = {11};" +
                                    "Default Timestep = {12};" +
                                    "Integers as Value = {13};" +
                                    "Timestamp Interval Start = {14};" +
                                    "Support PI Wildcards = {15};" +
                                    "Unique ID={6};",

                    RelationalDataSource.GetProgId(),
                    server,
                    Constants.CONST_CONNECTION_TIMEOUT,
                    "Integrated Security=SSPI;",
                    string.IsNullOrEmpty(tbLogFile.Text) ? "" : string.Format("Log File={0};Log Level={1};", logFile, cbLogLevel.SelectedItem.ToString()),
                    string.IsNullOrEmpty(extendedProperties) ? "" : string.Format("Extended properties=\"{0}\";", extendedProperties),
                    Guid.NewGuid(),
                    cbIdentifierPrefixes.Checked.ToString(),
                    cbTimeAsDouble.Checked.ToString(),
                    cbFunctionErrorAsNULL.Checked.ToString(),
                    cbTimeZone.SelectedItem.ToString(),
                    cbCurrentPrecision.SelectedIndex.ToString(),
                    tbDefaultTimestep.Text,
                    cbIntegersAsValue.Checked.ToString(),
                    cbTimestampIntervalStart.Checked.ToString(),
                    cbSupportPIWildcards.Checked.ToString());
            else
                return string.Format("Provider={0};Data Source={1};Connect Timeout={2};{3}" +
                                        "{4}{5}" +
                                        "Identifier Prefixes={7};" +
                                        "Time as Double = {8};" +
                                        "Function Errors as NULL = {9};" +
                                        "Time Zone = {10};" +
                                        "Current Time Precision = {11};" +
                                        "Default Timestep = {12};" +
                                        "Integers as Value = {13};" +
                                        "Timestamp Interval Start = {14};" +
                                        "Support PI Wildcards = {15};" +
                                        "Unique ID={6};",

                        RelationalDataSource.GetProgId(),
                        server,
                        Constants.CONST_CONNECTION_TIMEOUT,
                        String.Format("User ID={0};Password={1};", user, password),
                        string.IsNullOrEmpty(tbLogFile.Text) ? "" : string.Format("Log File={0};Log Level={1};", logFile, cbLogLevel.SelectedItem.ToString()),
                        string.IsNullOrEmpty(extendedProperties) ? "" : string.Format("Extended properties=\"{0}\";", extendedProperties),
                        Guid.NewGuid(),
                        cbIdentifierPrefixes.Checked.ToString(),
                        cbTimeAsDouble.Checked.ToString(),
                        cbFunctionErrorAsNULL.Checked.ToString(),
                        cbTimeZone.SelectedItem.ToString(),
                        cbCurrentPrecision.SelectedIndex.ToString(),
                        tbDefaultTimestep.Text,
                        cbIntegersAsValue.Checked.ToString(),
                        cbTimestampIntervalStart.Checked.ToString(),
                        cbSupportPIWildcards.Checked.ToString());
        }
        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Disposes the designer component container, if one was created, before the base class
        /// releases the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
