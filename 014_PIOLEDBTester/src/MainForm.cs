/*
 * Starts a Windows Forms application whose one window stacks a sample-statement browser above a
 * statement editor with a result grid. When the window is first shown it opens an OLE DB
 * connection through the PIOLEDB provider and hands it to the editor control, which runs every
 * query on it. The form relays events both ways: the editor's toggle button shows or hides the
 * browser, and picking a sample copies its text into the editor. The browser starts hidden, so it
 * loads nothing until the toggle is used.
 */
using System;
using System.Data.OleDb;
using System.ComponentModel;
using System.Windows.Forms;

namespace PIOLEDBTester
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }

    public class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// OLE DB HRESULT for a cancelled operation, compared against OleDbException.ErrorCode when
        /// opening the connection.
        /// </summary>
        private const uint DB_E_CANCELED = 0x80040E4E;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private SampleSQLStatementsControl sampleSQLStatementsControl;
        private SQLStatementControl sqlStatementControl;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.sqlStatementControl = new PIOLEDBTester.SQLStatementControl();
            this.sampleSQLStatementsControl = new PIOLEDBTester.SampleSQLStatementsControl();
            this.SuspendLayout();
            // 
            // sqlStatementControl
            // 
            this.sqlStatementControl.Connection = null;
            this.sqlStatementControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sqlStatementControl.Location = new System.Drawing.Point(0, 242);
            this.sqlStatementControl.MinimumSize = new System.Drawing.Size(500, 300);
            this.sqlStatementControl.Name = "sqlStatementControl";
            this.sqlStatementControl.Padding = new System.Windows.Forms.Padding(10, 3, 10, 10);
            this.sqlStatementControl.Size = new System.Drawing.Size(893, 494);
            this.sqlStatementControl.Stmt = null;
            this.sqlStatementControl.TabIndex = 3;
            this.sqlStatementControl.SampleSQLStmtsVisibilityChanged += new System.ComponentModel.PropertyChangedEventHandler(this.sqlStatementControl_SampleSQLStmtsVisibilityChanged);
            // 
            // sampleSQLStatementsControl
            // 
            this.sampleSQLStatementsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.sampleSQLStatementsControl.Location = new System.Drawing.Point(0, 0);
            this.sampleSQLStatementsControl.MaximumSize = new System.Drawing.Size(0, 242);
            this.sampleSQLStatementsControl.MinimumSize = new System.Drawing.Size(500, 242);
            this.sampleSQLStatementsControl.Name = "sampleSQLStatementsControl";
            this.sampleSQLStatementsControl.Padding = new System.Windows.Forms.Padding(10, 3, 10, 0);
            this.sampleSQLStatementsControl.Size = new System.Drawing.Size(893, 242);
            this.sampleSQLStatementsControl.TabIndex = 2;
            this.sampleSQLStatementsControl.Visible = false;
            this.sampleSQLStatementsControl.SQLStmtChanged += new System.ComponentModel.PropertyChangedEventHandler(this.sampleSQLStatementsControl_SQLStmtChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(893, 736);
            this.Controls.Add(this.sqlStatementControl);
            this.Controls.Add(this.sampleSQLStatementsControl);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PI OLEDB Tester";
            this.Shown += new System.EventHandler(this.formPIOLEDBTester_Shown);
            this.ResumeLayout(false);

        }

        #endregion

        public MainForm()
        {
            InitializeComponent();
        }
        
        private void formPIOLEDBTester_Shown(object sender, System.EventArgs e)
        {
            // Paints the form before the connection is opened, so the window is drawn even if Open
            // takes a while.
            this.Refresh();
            try
            {
                // The form's native window handle goes into the extended properties; Handle is
                // readable here because Shown fires after the window has been created.
                string conString = "Provider=PIOLEDB;" +
                    "User Name=piadmin;" +
                    "Prompt = 1;" +
                    String.Format("Extended Properties = \"Session ID=-1;Window handle={0}\"", this.Handle);
                sqlStatementControl.Connection = new System.Data.OleDb.OleDbConnection(conString);
                sqlStatementControl.Connection.Open();
            }
            catch (OleDbException oledbException)
            {
                // ErrorCode is a signed int, so the unsigned constant is cast with unchecked to
                // compare bit patterns; a cancel gets a warning instead of an error box.
                if (oledbException.ErrorCode == unchecked((int)DB_E_CANCELED))
                {
                    MessageBox.Show("Operation was canceled", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(oledbException.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void sqlStatementControl_SampleSQLStmtsVisibilityChanged(object sender, PropertyChangedEventArgs e)
        {
            this.sampleSQLStatementsControl.Visible = this.sqlStatementControl.SampleSQLStmtsIsVisible;
       }

        private void sampleSQLStatementsControl_SQLStmtChanged(object sender, PropertyChangedEventArgs e)
        {
            // Pushes the chosen sample into the editor, whose Stmt setter also replaces the text
            // box contents.
            this.sqlStatementControl.Stmt = sampleSQLStatementsControl.Stmt;
        }
    }
}
