/*
 * Runs whatever SQL is in its text box against an OleDbConnection supplied by the host and shows
 * the result table in a read-only grid. Nothing here opens the connection; the host must assign
 * and open it before Execute is pressed. A second button toggles a visibility flag and raises
 * SampleSQLStmtsVisibilityChanged so the host can show or hide a sample list, and the host pushes
 * statement text in through Stmt.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.ComponentModel;

namespace PIOLEDBTester
{
    public partial class SQLStatementControl : UserControl
    {
        private bool sampleSQLStmtsIsVisible;
        private OleDbConnection connection;
        private String stmt;

        #region Event Notification for ModelState Changed
        public event PropertyChangedEventHandler SampleSQLStmtsVisibilityChanged;

        /// <summary>
        /// call in every ModelStat sensitive
        /// code (e.g. setter of value property)
        /// </summary>
        private void NotifySampleSQLStmtsVisibilityChanged(string info)
        {
            if (SampleSQLStmtsVisibilityChanged != null)
                SampleSQLStmtsVisibilityChanged(this,
                    new PropertyChangedEventArgs(info));
        }
        #endregion

        public bool SampleSQLStmtsIsVisible
        {
            get { return sampleSQLStmtsIsVisible; }
            private set
            {
                // The event is raised only when the value actually changes, so assigning the same
                // state again is silent.
                if (value != sampleSQLStmtsIsVisible)
                {
                    sampleSQLStmtsIsVisible = value;
                    if (SampleSQLStmtsVisibilityChanged != null)
                        NotifySampleSQLStmtsVisibilityChanged(1 + "");
                }
            }
        }

        public OleDbConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        public String Stmt
        {
            get
            {
                return stmt;
            }
            set
            {
                // Stmt keeps only the last assigned value; edits typed into the text box do not
                // flow back, and Execute reads the text box, not this field.
                stmt = value;
                this.textBoxSQLStatement.Text = stmt;
            }
        }

        public SQLStatementControl()
        {
            InitializeComponent();
        }
        private void groupBoxSQLStatement_Resize(object sender, EventArgs e)
        {
            try
            {
                // Places the buttons side by side 6 pixels apart; a 903-wide group with 76- and
                // 125-wide buttons gives Execute Left = (903-76-125-12)/2 = 345 and the sample
                // button Left = 345+76+6 = 427.
                this.buttonExecute.Left = (this.groupBoxSQLStatement.Width -
                     this.buttonExecute.Width - this.buttonSampleStatements.Width - 6 - 6) / 2;
                this.buttonSampleStatements.Left = this.buttonExecute.Left +
                    this.buttonExecute.Width + 6;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonExecute_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // A connection that is not open is rejected before any command is built; a
                    // null connection also throws here, and both cases reach the outer catch and
                    // its message box.
                    if (connection.State != ConnectionState.Open)
                    {
                        throw new Exception("The connection cannot be used to perform " +
                            "this operation. It is either closed or invalid in this context");
                    }
                    using (OleDbCommand pikCmd = new OleDbCommand(this.textBoxSQLStatement.Text, this.Connection))
                    using (OleDbDataAdapter pikDataAdapter = new OleDbDataAdapter(this.textBoxSQLStatement.Text, Connection))
                    {
                    DataTable statementResult = new DataTable();
                    Cursor.Current = Cursors.WaitCursor;
                    // Fill runs the statement as the adapter's select command; a statement that
                    // yields no rowset leaves the table with no columns.
                    pikDataAdapter.Fill(statementResult);
                    if (statementResult.Columns.Count == 0)
                    {
                        MessageBox.Show("Statement execution has completed successfully. " +
                            "No rowset was generated.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // Unbinding and adding one blank column clears the previous result from
                        // view.
                        this.dataGridViewResult.DataSource = null;
                        this.dataGridViewResult.Columns.Clear();
                        this.dataGridViewResult.Columns.Add("Empty Column", "");
                    }
                    else
                    {
                        this.dataGridViewResult.Columns.Clear();
                        this.dataGridViewResult.ReadOnly = true;
                        this.dataGridViewResult.DataSource = statementResult;
                    }
                    }
                }
                finally
                {
                    // Restores the cursor whether Fill succeeded or threw.
                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonSampleStatements_Click(object sender, EventArgs e)
        {
            // Flips the flag through the property so the host is notified, then sets the button's
            // arrow to match the new state.
            SampleSQLStmtsIsVisible = !SampleSQLStmtsIsVisible;
            if (SampleSQLStmtsIsVisible) buttonSampleStatements.Text = "&Sample Statements <<";
            else buttonSampleStatements.Text = "&Sample Statements >>";
        }
    }
}
