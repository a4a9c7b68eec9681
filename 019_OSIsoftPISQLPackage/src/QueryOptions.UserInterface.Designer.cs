namespace OSIsoft.PISQLPackage
{
    using System.Windows.Forms;

    partial class QueryOptionsControl 
    {
        private System.ComponentModel.IContainer components;
        private GroupBox gbQueryExecution;
        private Label lblSeconds;
        private NumericUpDown nudCommandTimeout;
        private Label lblCommandTimeout;
        private Label lblExecutionTime;
        private GroupBox gbQueryResult;
        private ComboBox cbDefaultDestination;
        private TextBox tbDefaultLocation;
        private Button btnFolder;
        private Label lblDefaultLocation;
        private Label lblDefaultDestination;
        private Label lblDefaultDestinationDescription;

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
            this.gbQueryExecution = new System.Windows.Forms.GroupBox();
            this.lblSeconds = new System.Windows.Forms.Label();
            this.nudCommandTimeout = new System.Windows.Forms.NumericUpDown();
            this.lblCommandTimeout = new System.Windows.Forms.Label();
            this.lblExecutionTime = new System.Windows.Forms.Label();
            this.gbQueryResult = new System.Windows.Forms.GroupBox();
            this.cbDefaultDestination = new System.Windows.Forms.ComboBox();
            this.tbDefaultLocation = new System.Windows.Forms.TextBox();
            this.btnFolder = new System.Windows.Forms.Button();
            this.lblDefaultLocation = new System.Windows.Forms.Label();
            this.lblDefaultDestination = new System.Windows.Forms.Label();
            this.lblDefaultDestinationDescription = new System.Windows.Forms.Label();
            this.gbQueryExecution.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.nudCommandTimeout)).BeginInit();
            this.gbQueryResult.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbQueryExecution
            // 
            this.gbQueryExecution.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.gbQueryExecution.Controls.Add(this.lblSeconds);
            this.gbQueryExecution.Controls.Add(this.nudCommandTimeout);
            this.gbQueryExecution.Controls.Add(this.lblCommandTimeout);
            this.gbQueryExecution.Controls.Add(this.lblExecutionTime);
            this.gbQueryExecution.Location = new System.Drawing.Point(3, 167);
            this.gbQueryExecution.Name = "gbQueryExecution";
            this.gbQueryExecution.Size = new System.Drawing.Size(415, 82);
            this.gbQueryExecution.TabIndex = 14;
            this.gbQueryExecution.TabStop = false;
            this.gbQueryExecution.Text = "Query Execution";
            // 
            // lblSeconds
            // 
            this.lblSeconds.AutoSize = true;
            this.lblSeconds.Location = new System.Drawing.Point(217, 53);
            this.lblSeconds.Name = "lblSeconds";
            this.lblSeconds.Size = new System.Drawing.Size(47, 13);
            this.lblSeconds.TabIndex = 16;
            this.lblSeconds.Text = "seconds";
            // 
            // nudCommandTimeout
            // 
            this.nudCommandTimeout.Location = new System.Drawing.Point(117, 51);
            this.nudCommandTimeout.Maximum = new decimal(new int[] {100000000, 0, 0, 0});
            this.nudCommandTimeout.Name = "nudCommandTimeout";
            this.nudCommandTimeout.Size = new System.Drawing.Size(94, 20);
            this.nudCommandTimeout.TabIndex = 15;
            this.nudCommandTimeout.ValueChanged += new System.EventHandler(this.nudCommandTimeout_ValueChanged);
            // 
            // lblCommandTimeout
            // 
            this.lblCommandTimeout.AutoSize = true;
            this.lblCommandTimeout.Location = new System.Drawing.Point(14, 53);
            this.lblCommandTimeout.Name = "lblCommandTimeout";
            this.lblCommandTimeout.Size = new System.Drawing.Size(97, 13);
            this.lblCommandTimeout.TabIndex = 14;
            this.lblCommandTimeout.Text = "Command time-out:";
            // 
            // lblExecutionTime
            // 
            this.lblExecutionTime.AutoSize = true;
            this.lblExecutionTime.Location = new System.Drawing.Point(14, 27);
            this.lblExecutionTime.Name = "lblExecutionTime";
            this.lblExecutionTime.Size = new System.Drawing.Size(314, 13);
            this.lblExecutionTime.TabIndex = 13;
            this.lblExecutionTime.Text = "A command time-out of 0 indicates an unlimited wait (no time-out).";
            // 
            // gbQueryResult
            // 
            this.gbQueryResult.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.gbQueryResult.Controls.Add(this.cbDefaultDestination);
            this.gbQueryResult.Controls.Add(this.tbDefaultLocation);
            this.gbQueryResult.Controls.Add(this.btnFolder);
            this.gbQueryResult.Controls.Add(this.lblDefaultLocation);
            this.gbQueryResult.Controls.Add(this.lblDefaultDestination);
            this.gbQueryResult.Controls.Add(this.lblDefaultDestinationDescription);
            this.gbQueryResult.Location = new System.Drawing.Point(3, 3);
            this.gbQueryResult.Name = "gbQueryResult";
            this.gbQueryResult.Size = new System.Drawing.Size(415, 158);
            this.gbQueryResult.TabIndex = 13;
            this.gbQueryResult.TabStop = false;
            this.gbQueryResult.Text = "Query Results";
            // 
            // cbDefaultDestination
            // 
            this.cbDefaultDestination.DropDownStyle = ((System.Windows.Forms.ComboBoxStyle)((System.Windows.Forms.ComboBoxStyle.DropDownList)));
            this.cbDefaultDestination.FormattingEnabled = true;
            this.cbDefaultDestination.Items.AddRange(new object[] {"Results to grid", "Results to text", "Results to file"});
            this.cbDefaultDestination.Location = new System.Drawing.Point(14, 82);
            this.cbDefaultDestination.Name = "cbDefaultDestination";
            this.cbDefaultDestination.Size = new System.Drawing.Size(137, 21);
            this.cbDefaultDestination.TabIndex = 6;
            this.cbDefaultDestination.SelectedIndexChanged += new System.EventHandler(this.cbDefaultDestination_SelectedIndexChanged);
            // 
            // tbDefaultLocation
            // 
            this.tbDefaultLocation.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbDefaultLocation.BackColor = System.Drawing.SystemColors.Window;
            this.tbDefaultLocation.Location = new System.Drawing.Point(14, 127);
            this.tbDefaultLocation.Name = "tbDefaultLocation";
            this.tbDefaultLocation.ReadOnly = true;
            this.tbDefaultLocation.Size = new System.Drawing.Size(361, 20);
            this.tbDefaultLocation.TabIndex = 7;
            this.tbDefaultLocation.TextChanged += new System.EventHandler(this.tbDefaultLocation_TextChanged);
            // 
            // btnFolder
            // 
            this.btnFolder.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnFolder.Location = new System.Drawing.Point(381, 126);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(26, 20);
            this.btnFolder.TabIndex = 8;
            this.btnFolder.Text = "...";
            this.btnFolder.UseVisualStyleBackColor = true;
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // 
            // lblDefaultLocation
            // 
            this.lblDefaultLocation.AutoSize = true;
            this.lblDefaultLocation.Location = new System.Drawing.Point(14, 111);
            this.lblDefaultLocation.Name = "lblDefaultLocation";
            this.lblDefaultLocation.Size = new System.Drawing.Size(195, 13);
            this.lblDefaultLocation.TabIndex = 11;
            this.lblDefaultLocation.Text = "Default location for saving query results:";
            // 
            // lblDefaultDestination
            // 
            this.lblDefaultDestination.AutoSize = true;
            this.lblDefaultDestination.Location = new System.Drawing.Point(14, 66);
            this.lblDefaultDestination.Name = "lblDefaultDestination";
            this.lblDefaultDestination.Size = new System.Drawing.Size(146, 13);
            this.lblDefaultDestination.TabIndex = 10;
            this.lblDefaultDestination.Text = "Default destination for results:";
            // 
            // lblDefaultDestinationDescription
            // 
            this.lblDefaultDestinationDescription.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblDefaultDestinationDescription.Location = new System.Drawing.Point(14, 27);
            this.lblDefaultDestinationDescription.Name = "lblDefaultDestinationDescription";
            this.lblDefaultDestinationDescription.Size = new System.Drawing.Size(351, 26);
            this.lblDefaultDestinationDescription.TabIndex = 9;
            this.lblDefaultDestinationDescription.Text = "PI SQL query results can be displayed in grid or text format,\r\nor redirected to a f" +
  "ile.";
            // 
            // QueryOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbQueryResult);
            this.Controls.Add(this.gbQueryExecution);
            this.Name = "QueryOptionsControl";
            this.Size = new System.Drawing.Size(421, 259);
            this.Load += new System.EventHandler(this.QueryOptionsControl_Load);
            this.gbQueryExecution.ResumeLayout(false);
            this.gbQueryExecution.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (this.nudCommandTimeout)).EndInit();
            this.gbQueryResult.ResumeLayout(false);
            this.gbQueryResult.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
