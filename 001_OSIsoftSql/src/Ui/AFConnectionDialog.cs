namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// The AF server login dialog: the base dialog for the AF data source, without extended options.
    /// </summary>
    public class AFConnectionDialog : ConnectionDialogBase
    {
        public AFConnectionDialog(bool disableServerSelection, IRelationalDataSource relationalDataSource, string serverName)
        {
            this.DisableServerSelection = disableServerSelection;
            this.RelationalDataSource = relationalDataSource;
            this.Text = "AF Server Login";
            btnOptions.Visible = false;

            cbServers.Items.AddRange((object[])relationalDataSource.GetServerRegistry().Get());
            cbServers.Enabled = !disableServerSelection;
            cbServers.SelectedIndex = cbServers.Items.IndexOf(disableServerSelection ? serverName : relationalDataSource.GetServerRegistry().GetDefault());
        }
    }
}
