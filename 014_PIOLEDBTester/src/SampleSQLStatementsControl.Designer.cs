namespace PIOLEDBTester
{
    partial class SampleSQLStatementsControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxSampleSQLStatements = new System.Windows.Forms.GroupBox();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.listBoxSampleStmts = new System.Windows.Forms.ListBox();
            this.listBoxSampleStmtCategories = new System.Windows.Forms.ListBox();
            this.buttonSelectPreviousStatement = new System.Windows.Forms.Button();
            this.buttonSelectNextStatement = new System.Windows.Forms.Button();
            this.groupBoxSampleSQLStatements.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSampleSQLStatements
            // 
            this.groupBoxSampleSQLStatements.AutoSize = true;
            this.groupBoxSampleSQLStatements.Controls.Add(this.textBoxDescription);
            this.groupBoxSampleSQLStatements.Controls.Add(this.listBoxSampleStmts);
            this.groupBoxSampleSQLStatements.Controls.Add(this.listBoxSampleStmtCategories);
            this.groupBoxSampleSQLStatements.Controls.Add(this.buttonSelectPreviousStatement);
            this.groupBoxSampleSQLStatements.Controls.Add(this.buttonSelectNextStatement);
            this.groupBoxSampleSQLStatements.Cursor = System.Windows.Forms.Cursors.Default;
            this.groupBoxSampleSQLStatements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxSampleSQLStatements.Location = new System.Drawing.Point(10, 3);
            this.groupBoxSampleSQLStatements.Name = "groupBoxSampleSQLStatements";
            this.groupBoxSampleSQLStatements.Size = new System.Drawing.Size(480, 241);
            this.groupBoxSampleSQLStatements.TabIndex = 0;
            this.groupBoxSampleSQLStatements.TabStop = false;
            this.groupBoxSampleSQLStatements.Text = "Sample SQL Statements";
            this.groupBoxSampleSQLStatements.Resize += new System.EventHandler(this.groupBoxSampleSQLStatements_Resize);
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDescription.BackColor = System.Drawing.SystemColors.Info;
            this.textBoxDescription.Location = new System.Drawing.Point(10, 132);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.ReadOnly = true;
            this.textBoxDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxDescription.Size = new System.Drawing.Size(460, 71);
            this.textBoxDescription.TabIndex = 4;
            // 
            // listBoxSampleStmts
            // 
            this.listBoxSampleStmts.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.listBoxSampleStmts.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxSampleStmts.FormattingEnabled = true;
            this.listBoxSampleStmts.Location = new System.Drawing.Point(244, 18);
            this.listBoxSampleStmts.Name = "listBoxSampleStmts";
            this.listBoxSampleStmts.Size = new System.Drawing.Size(226, 108);
            this.listBoxSampleStmts.TabIndex = 3;
            this.listBoxSampleStmts.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBoxSampleStmts_DrawItem);
            this.listBoxSampleStmts.SelectedIndexChanged += new System.EventHandler(this.listBoxSampleStmts_SelectedIndexChanged);
            // 
            // listBoxSampleStmtCategories
            // 
            this.listBoxSampleStmtCategories.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.listBoxSampleStmtCategories.FormattingEnabled = true;
            this.listBoxSampleStmtCategories.Location = new System.Drawing.Point(10, 18);
            this.listBoxSampleStmtCategories.Name = "listBoxSampleStmtCategories";
            this.listBoxSampleStmtCategories.Size = new System.Drawing.Size(226, 108);
            this.listBoxSampleStmtCategories.TabIndex = 2;
            this.listBoxSampleStmtCategories.SelectedIndexChanged += new System.EventHandler(this.listBoxSampleStmtCategories_SelectedIndexChanged);
            // 
            // buttonSelectPreviousStatement
            // 
            this.buttonSelectPreviousStatement.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSelectPreviousStatement.Location = new System.Drawing.Point(159, 208);
            this.buttonSelectPreviousStatement.Name = "buttonSelectPreviousStatement";
            this.buttonSelectPreviousStatement.Size = new System.Drawing.Size(143, 23);
            this.buttonSelectPreviousStatement.TabIndex = 1;
            this.buttonSelectPreviousStatement.Text = "Select &previous statement";
            this.buttonSelectPreviousStatement.UseVisualStyleBackColor = true;
            this.buttonSelectPreviousStatement.Click += new System.EventHandler(this.buttonSelectPreviousStatement_Click);
            // 
            // buttonSelectNextStatement
            // 
            this.buttonSelectNextStatement.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSelectNextStatement.Location = new System.Drawing.Point(10, 208);
            this.buttonSelectNextStatement.Name = "buttonSelectNextStatement";
            this.buttonSelectNextStatement.Size = new System.Drawing.Size(143, 23);
            this.buttonSelectNextStatement.TabIndex = 0;
            this.buttonSelectNextStatement.Text = "Select &next statement";
            this.buttonSelectNextStatement.UseVisualStyleBackColor = true;
            this.buttonSelectNextStatement.Click += new System.EventHandler(this.buttonSelectNextStatement_Click);
            // 
            // SampleSQLStatementsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.groupBoxSampleSQLStatements);
            this.MaximumSize = new System.Drawing.Size(0, 244);
            this.MinimumSize = new System.Drawing.Size(500, 244);
            this.Name = "SampleSQLStatementsControl";
            this.Padding = new System.Windows.Forms.Padding(10, 3, 10, 0);
            this.Size = new System.Drawing.Size(500, 244);
            this.VisibleChanged += new System.EventHandler(this.SampleSQLStatementsControl_VisibleChanged);
            this.groupBoxSampleSQLStatements.ResumeLayout(false);
            this.groupBoxSampleSQLStatements.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.GroupBox groupBoxSampleSQLStatements;
        private System.Windows.Forms.Button buttonSelectNextStatement;
        private System.Windows.Forms.ListBox listBoxSampleStmtCategories;
        private System.Windows.Forms.Button buttonSelectPreviousStatement;
        private System.Windows.Forms.ListBox listBoxSampleStmts;
        private System.Windows.Forms.TextBox textBoxDescription;
    }
}
