namespace PIOLEDBTester
{
    partial class SQLStatementControl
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
            this.groupBoxSQLStatement = new System.Windows.Forms.GroupBox();
            this.buttonExecute = new System.Windows.Forms.Button();
            this.buttonSampleStatements = new System.Windows.Forms.Button();
            this.textBoxSQLStatement = new System.Windows.Forms.TextBox();
            this.groupBoxResult = new System.Windows.Forms.GroupBox();
            this.dataGridViewResult = new System.Windows.Forms.DataGridView();
            this.groupBoxSQLStatement.SuspendLayout();
            this.groupBoxResult.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewResult)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxSQLStatement
            // 
            this.groupBoxSQLStatement.Controls.Add(this.buttonExecute);
            this.groupBoxSQLStatement.Controls.Add(this.buttonSampleStatements);
            this.groupBoxSQLStatement.Controls.Add(this.textBoxSQLStatement);
            this.groupBoxSQLStatement.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxSQLStatement.Location = new System.Drawing.Point(10, 3);
            this.groupBoxSQLStatement.Name = "groupBoxSQLStatement";
            this.groupBoxSQLStatement.Size = new System.Drawing.Size(903, 129);
            this.groupBoxSQLStatement.TabIndex = 8;
            this.groupBoxSQLStatement.TabStop = false;
            this.groupBoxSQLStatement.Text = "SQL Statement";
            this.groupBoxSQLStatement.Resize += new System.EventHandler(this.groupBoxSQLStatement_Resize);
            // 
            // buttonExecute
            // 
            this.buttonExecute.Location = new System.Drawing.Point(138, 96);
            this.buttonExecute.Name = "buttonExecute";
            this.buttonExecute.Size = new System.Drawing.Size(76, 23);
            this.buttonExecute.TabIndex = 12;
            this.buttonExecute.Text = "&Execute";
            this.buttonExecute.UseVisualStyleBackColor = true;
            this.buttonExecute.Click += new System.EventHandler(this.buttonExecute_Click);
            // 
            // buttonSampleStatements
            // 
            this.buttonSampleStatements.Location = new System.Drawing.Point(220, 96);
            this.buttonSampleStatements.Name = "buttonSampleStatements";
            this.buttonSampleStatements.Size = new System.Drawing.Size(125, 23);
            this.buttonSampleStatements.TabIndex = 13;
            this.buttonSampleStatements.Text = "&Sample statements >>";
            this.buttonSampleStatements.UseVisualStyleBackColor = true;
            this.buttonSampleStatements.Click += new System.EventHandler(this.buttonSampleStatements_Click);
            // 
            // textBoxSQLStatement
            // 
            this.textBoxSQLStatement.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSQLStatement.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxSQLStatement.Location = new System.Drawing.Point(10, 18);
            this.textBoxSQLStatement.Multiline = true;
            this.textBoxSQLStatement.Name = "textBoxSQLStatement";
            this.textBoxSQLStatement.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxSQLStatement.Size = new System.Drawing.Size(883, 71);
            this.textBoxSQLStatement.TabIndex = 10;
            // 
            // groupBoxResult
            // 
            this.groupBoxResult.Controls.Add(this.dataGridViewResult);
            this.groupBoxResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxResult.Location = new System.Drawing.Point(10, 132);
            this.groupBoxResult.Margin = new System.Windows.Forms.Padding(6);
            this.groupBoxResult.Name = "groupBoxResult";
            this.groupBoxResult.Size = new System.Drawing.Size(903, 506);
            this.groupBoxResult.TabIndex = 9;
            this.groupBoxResult.TabStop = false;
            this.groupBoxResult.Text = "Results";
            // 
            // dataGridViewResult
            // 
            this.dataGridViewResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewResult.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridViewResult.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewResult.Location = new System.Drawing.Point(10, 18);
            this.dataGridViewResult.Name = "dataGridViewResult";
            this.dataGridViewResult.Size = new System.Drawing.Size(883, 476);
            this.dataGridViewResult.TabIndex = 0;
            // 
            // SQLStatementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxResult);
            this.Controls.Add(this.groupBoxSQLStatement);
            this.MinimumSize = new System.Drawing.Size(500, 300);
            this.Name = "SQLStatementControl";
            this.Padding = new System.Windows.Forms.Padding(10, 3, 10, 10);
            this.Size = new System.Drawing.Size(923, 648);
            this.groupBoxSQLStatement.ResumeLayout(false);
            this.groupBoxSQLStatement.PerformLayout();
            this.groupBoxResult.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewResult)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxSQLStatement;
        private System.Windows.Forms.TextBox textBoxSQLStatement;
        private System.Windows.Forms.Button buttonExecute;
        private System.Windows.Forms.Button buttonSampleStatements;
        private System.Windows.Forms.GroupBox groupBoxResult;
        private System.Windows.Forms.DataGridView dataGridViewResult;
    }
}
