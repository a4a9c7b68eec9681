namespace OSIsoft.PISQLPackage
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    
    public partial class QueryOptionsControl : UserControl
    { 
        private QueryOptions queryOptions;

        public QueryOptionsControl(QueryOptions queryResultOptions)
        {
            InitializeComponent();
            queryOptions = queryResultOptions;
        }

        private void QueryOptionsControl_Load(object sender, EventArgs e)
        {
            cbDefaultDestination.SelectedIndex = queryOptions.OutputType;
            tbDefaultLocation.Text = queryOptions.DefaultLocation;
            nudCommandTimeout.Value = queryOptions.CommandTimeout;
        }

        private void btnFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog queryOutputDialog = new FolderBrowserDialog();
            if (System.IO.Directory.Exists(tbDefaultLocation.Text)) queryOutputDialog.SelectedPath = tbDefaultLocation.Text;
            else queryOutputDialog.SelectedPath = QueryOptions.GetDocumentDirectory();
            queryOutputDialog.Description = "Select default location for saving query results";
            queryOutputDialog.ShowNewFolderButton = true;
            if (queryOutputDialog.ShowDialog() == DialogResult.OK) tbDefaultLocation.Text = queryOutputDialog.SelectedPath;
        }

        private void cbDefaultDestination_SelectedIndexChanged(object sender, EventArgs e)
        {
            queryOptions.OutputType = cbDefaultDestination.SelectedIndex;
        }

        private void tbDefaultLocation_TextChanged(object sender, EventArgs e)
        {
            queryOptions.DefaultLocation = tbDefaultLocation.Text;
        }

        private void nudCommandTimeout_ValueChanged(object sender, EventArgs e)
        {
            queryOptions.CommandTimeout = Convert.ToInt32(nudCommandTimeout.Value);
        }
    }
}
