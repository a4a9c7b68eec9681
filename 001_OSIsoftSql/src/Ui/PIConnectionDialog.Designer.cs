namespace OSIsoft.Sql.Ui
{
    partial class PIConnectionDialog
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox gbProviderOptions;
        private System.Windows.Forms.CheckBox cbFunctionErrorAsNULL;
        private System.Windows.Forms.CheckBox cbTimeAsDouble;
        private System.Windows.Forms.CheckBox cbIdentifierPrefixes;
        private System.Windows.Forms.ComboBox cbLogLevel;
        private System.Windows.Forms.TextBox tbExtendedProperties;
        private System.Windows.Forms.TextBox tbLogFile;
        private System.Windows.Forms.Label lblExtendedProperties;
        private System.Windows.Forms.Label lblLogLevel;
        private System.Windows.Forms.Label lblLogFile;
        private System.Windows.Forms.GroupBox gbPISQLOptions;
        private System.Windows.Forms.ComboBox cbCurrentPrecision;
        private System.Windows.Forms.Label lblDefaultTimestep;
        private System.Windows.Forms.CheckBox cbSupportPIWildcards;
        private System.Windows.Forms.CheckBox cbTimestampIntervalStart;
        private System.Windows.Forms.CheckBox cbIntegersAsValue;
        private System.Windows.Forms.ComboBox cbTimeZone;
        private System.Windows.Forms.TextBox tbDefaultTimestep;
        private System.Windows.Forms.Label lblCurrentTimePrecision;
        private System.Windows.Forms.Label lblTimeZone;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbProviderOptions = new System.Windows.Forms.GroupBox();
            this.cbFunctionErrorAsNULL = new System.Windows.Forms.CheckBox();
            this.cbTimeAsDouble = new System.Windows.Forms.CheckBox();
            this.cbIdentifierPrefixes = new System.Windows.Forms.CheckBox();
            this.cbLogLevel = new System.Windows.Forms.ComboBox();
            this.tbExtendedProperties = new System.Windows.Forms.TextBox();
            this.tbLogFile = new System.Windows.Forms.TextBox();
            this.lblExtendedProperties = new System.Windows.Forms.Label();
            this.lblLogLevel = new System.Windows.Forms.Label();
            this.lblLogFile = new System.Windows.Forms.Label();
            this.gbPISQLOptions = new System.Windows.Forms.GroupBox();
            this.cbCurrentPrecision = new System.Windows.Forms.ComboBox();
            this.lblDefaultTimestep = new System.Windows.Forms.Label();
            this.cbSupportPIWildcards = new System.Windows.Forms.CheckBox();
            this.cbTimestampIntervalStart = new System.Windows.Forms.CheckBox();
            this.cbIntegersAsValue = new System.Windows.Forms.CheckBox();
            this.cbTimeZone = new System.Windows.Forms.ComboBox();
            this.tbDefaultTimestep = new System.Windows.Forms.TextBox();
            this.lblCurrentTimePrecision = new System.Windows.Forms.Label();
            this.lblTimeZone = new System.Windows.Forms.Label();
            this.gbProviderOptions.SuspendLayout();
            this.gbPISQLOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbProviderOptions
            // 
            this.gbProviderOptions.Controls.Add(this.cbFunctionErrorAsNULL);
            this.gbProviderOptions.Controls.Add(this.cbTimeAsDouble);
            this.gbProviderOptions.Controls.Add(this.cbIdentifierPrefixes);
            this.gbProviderOptions.Controls.Add(this.cbLogLevel);
            this.gbProviderOptions.Controls.Add(this.tbExtendedProperties);
            this.gbProviderOptions.Controls.Add(this.tbLogFile);
            this.gbProviderOptions.Controls.Add(this.lblExtendedProperties);
            this.gbProviderOptions.Controls.Add(this.lblLogLevel);
            this.gbProviderOptions.Controls.Add(this.lblLogFile);
            this.gbProviderOptions.Enabled = false;
            this.gbProviderOptions.Location = new System.Drawing.Point(8, 127);
            this.gbProviderOptions.Name = "gbProviderOptions";
            this.gbProviderOptions.Size = new System.Drawing.Size(297, 189);
            this.gbProviderOptions.TabIndex = 11;
            this.gbProviderOptions.TabStop = false;
            this.gbProviderOptions.Text = "Provider Options";
            // 
            // cbFunctionErrorAsNULL
            // 
            this.cbFunctionErrorAsNULL.AutoSize = true;
            this.cbFunctionErrorAsNULL.Checked = true;
            this.cbFunctionErrorAsNULL.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbFunctionErrorAsNULL.Location = new System.Drawing.Point(10, 134);
            this.cbFunctionErrorAsNULL.Name = "cbFunctionErrorAsNULL";
            this.cbFunctionErrorAsNULL.Size = new System.Drawing.Size(142, 17);
            this.cbFunctionErrorAsNULL.TabIndex = 6;
            this.cbFunctionErrorAsNULL.Text = "Function Errors as NULL";
            this.cbFunctionErrorAsNULL.UseVisualStyleBackColor = true;
            // 
            // cbTimeAsDouble
            // 
            this.cbTimeAsDouble.AutoSize = true;
            this.cbTimeAsDouble.Location = new System.Drawing.Point(10, 104);
            this.cbTimeAsDouble.Name = "cbTimeAsDouble";
            this.cbTimeAsDouble.Size = new System.Drawing.Size(100, 17);
            this.cbTimeAsDouble.TabIndex = 5;
            this.cbTimeAsDouble.Text = "Time as Double";
            this.cbTimeAsDouble.UseVisualStyleBackColor = true;
            // 
            // cbIdentifierPrefixes
            // 
            this.cbIdentifierPrefixes.AutoSize = true;
            this.cbIdentifierPrefixes.Location = new System.Drawing.Point(10, 76);
            this.cbIdentifierPrefixes.Name = "cbIdentifierPrefixes";
            this.cbIdentifierPrefixes.Size = new System.Drawing.Size(106, 17);
            this.cbIdentifierPrefixes.TabIndex = 4;
            this.cbIdentifierPrefixes.Text = "Identifier Prefixes";
            this.cbIdentifierPrefixes.UseVisualStyleBackColor = true;
            // 
            // cbLogLevel
            // 
            this.cbLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLogLevel.FormattingEnabled = true;
            this.cbLogLevel.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3"});
            this.cbLogLevel.Location = new System.Drawing.Point(63, 49);
            this.cbLogLevel.Name = "cbLogLevel";
            this.cbLogLevel.Size = new System.Drawing.Size(90, 21);
            this.cbLogLevel.TabIndex = 3;
            // 
            // tbExtendedProperties
            // 
            this.tbExtendedProperties.Location = new System.Drawing.Point(127, 158);
            this.tbExtendedProperties.Name = "tbExtendedProperties";
            this.tbExtendedProperties.Size = new System.Drawing.Size(157, 20);
            this.tbExtendedProperties.TabIndex = 8;
            this.tbExtendedProperties.Text = "Session ID=-1;";
            // 
            // tbLogFile
            // 
            this.tbLogFile.Location = new System.Drawing.Point(63, 19);
            this.tbLogFile.Name = "tbLogFile";
            this.tbLogFile.Size = new System.Drawing.Size(221, 20);
            this.tbLogFile.TabIndex = 1;
            // 
            // lblExtendedProperties
            // 
            this.lblExtendedProperties.AutoSize = true;
            this.lblExtendedProperties.Location = new System.Drawing.Point(6, 162);
            this.lblExtendedProperties.Name = "lblExtendedProperties";
            this.lblExtendedProperties.Size = new System.Drawing.Size(105, 13);
            this.lblExtendedProperties.TabIndex = 7;
            this.lblExtendedProperties.Text = "&Extended Properties:";
            // 
            // lblLogLevel
            // 
            this.lblLogLevel.AutoSize = true;
            this.lblLogLevel.Location = new System.Drawing.Point(5, 52);
            this.lblLogLevel.Name = "lblLogLevel";
            this.lblLogLevel.Size = new System.Drawing.Size(57, 13);
            this.lblLogLevel.TabIndex = 2;
            this.lblLogLevel.Text = "Log &Level:";
            // 
            // lblLogFile
            // 
            this.lblLogFile.AutoSize = true;
            this.lblLogFile.Location = new System.Drawing.Point(5, 22);
            this.lblLogFile.Name = "lblLogFile";
            this.lblLogFile.Size = new System.Drawing.Size(47, 13);
            this.lblLogFile.TabIndex = 0;
            this.lblLogFile.Text = "Log &File:";
            // 
            // gbPISQLOptions
            // 
            this.gbPISQLOptions.Controls.Add(this.cbCurrentPrecision);
            this.gbPISQLOptions.Controls.Add(this.lblDefaultTimestep);
            this.gbPISQLOptions.Controls.Add(this.cbSupportPIWildcards);
            this.gbPISQLOptions.Controls.Add(this.cbTimestampIntervalStart);
            this.gbPISQLOptions.Controls.Add(this.cbIntegersAsValue);
            this.gbPISQLOptions.Controls.Add(this.cbTimeZone);
            this.gbPISQLOptions.Controls.Add(this.tbDefaultTimestep);
            this.gbPISQLOptions.Controls.Add(this.lblCurrentTimePrecision);
            this.gbPISQLOptions.Controls.Add(this.lblTimeZone);
            this.gbPISQLOptions.Enabled = false;
            this.gbPISQLOptions.Location = new System.Drawing.Point(8, 325);
            this.gbPISQLOptions.Name = "gbPISQLOptions";
            this.gbPISQLOptions.Size = new System.Drawing.Size(297, 189);
            this.gbPISQLOptions.TabIndex = 12;
            this.gbPISQLOptions.TabStop = false;
            this.gbPISQLOptions.Text = "PI SQL Options";
            // 
            // cbCurrentPrecision
            // 
            this.cbCurrentPrecision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCurrentPrecision.FormattingEnabled = true;
            this.cbCurrentPrecision.Items.AddRange(new object[] {
            "1",
            "0.1",
            "0.01",
            "0.001"});
            this.cbCurrentPrecision.Location = new System.Drawing.Point(127, 47);
            this.cbCurrentPrecision.Name = "cbCurrentPrecision";
            this.cbCurrentPrecision.Size = new System.Drawing.Size(90, 21);
            this.cbCurrentPrecision.TabIndex = 3;
            // 
            // lblDefaultTimestep
            // 
            this.lblDefaultTimestep.AutoSize = true;
            this.lblDefaultTimestep.Location = new System.Drawing.Point(6, 80);
            this.lblDefaultTimestep.Name = "lblDefaultTimestep";
            this.lblDefaultTimestep.Size = new System.Drawing.Size(90, 13);
            this.lblDefaultTimestep.TabIndex = 4;
            this.lblDefaultTimestep.Text = "Default Timestep:";
            // 
            // cbSupportPIWildcards
            // 
            this.cbSupportPIWildcards.AutoSize = true;
            this.cbSupportPIWildcards.Checked = true;
            this.cbSupportPIWildcards.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSupportPIWildcards.Location = new System.Drawing.Point(10, 163);
            this.cbSupportPIWildcards.Name = "cbSupportPIWildcards";
            this.cbSupportPIWildcards.Size = new System.Drawing.Size(126, 17);
            this.cbSupportPIWildcards.TabIndex = 8;
            this.cbSupportPIWildcards.Text = "Support PI Wildcards";
            this.cbSupportPIWildcards.UseVisualStyleBackColor = true;
            // 
            // cbTimestampIntervalStart
            // 
            this.cbTimestampIntervalStart.AutoSize = true;
            this.cbTimestampIntervalStart.Location = new System.Drawing.Point(10, 133);
            this.cbTimestampIntervalStart.Name = "cbTimestampIntervalStart";
            this.cbTimestampIntervalStart.Size = new System.Drawing.Size(140, 17);
            this.cbTimestampIntervalStart.TabIndex = 7;
            this.cbTimestampIntervalStart.Text = "Timestamp Interval Start";
            this.cbTimestampIntervalStart.UseVisualStyleBackColor = true;
            // 
            // cbIntegersAsValue
            // 
            this.cbIntegersAsValue.AutoSize = true;
            this.cbIntegersAsValue.Location = new System.Drawing.Point(10, 105);
            this.cbIntegersAsValue.Name = "cbIntegersAsValue";
            this.cbIntegersAsValue.Size = new System.Drawing.Size(108, 17);
            this.cbIntegersAsValue.TabIndex = 6;
            this.cbIntegersAsValue.Text = "Integers as Value";
            this.cbIntegersAsValue.UseVisualStyleBackColor = true;
            // 
            // cbTimeZone
            // 
            this.cbTimeZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTimeZone.FormattingEnabled = true;
            this.cbTimeZone.Items.AddRange(new object[] {
            "Local",
            "Server",
            "UTC"});
            this.cbTimeZone.Location = new System.Drawing.Point(127, 18);
            this.cbTimeZone.Name = "cbTimeZone";
            this.cbTimeZone.Size = new System.Drawing.Size(90, 21);
            this.cbTimeZone.TabIndex = 1;
            // 
            // tbDefaultTimestep
            // 
            this.tbDefaultTimestep.Location = new System.Drawing.Point(127, 75);
            this.tbDefaultTimestep.Name = "tbDefaultTimestep";
            this.tbDefaultTimestep.Size = new System.Drawing.Size(90, 20);
            this.tbDefaultTimestep.TabIndex = 5;
            this.tbDefaultTimestep.Text = "1h";
            // 
            // lblCurrentTimePrecision
            // 
            this.lblCurrentTimePrecision.AutoSize = true;
            this.lblCurrentTimePrecision.Location = new System.Drawing.Point(7, 51);
            this.lblCurrentTimePrecision.Name = "lblCurrentTimePrecision";
            this.lblCurrentTimePrecision.Size = new System.Drawing.Size(116, 13);
            this.lblCurrentTimePrecision.TabIndex = 2;
            this.lblCurrentTimePrecision.Text = "Current Time Precision:";
            // 
            // lblTimeZone
            // 
            this.lblTimeZone.AutoSize = true;
            this.lblTimeZone.Location = new System.Drawing.Point(6, 22);
            this.lblTimeZone.Name = "lblTimeZone";
            this.lblTimeZone.Size = new System.Drawing.Size(61, 13);
            this.lblTimeZone.TabIndex = 0;
            this.lblTimeZone.Text = "Time Zone:";
            // 
            // PIConnectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(314, 127);
            this.Controls.Add(this.gbPISQLOptions);
            this.Controls.Add(this.gbProviderOptions);
            this.Name = "PIConnectionDialog";
            this.Text = "PI Server Login";
            this.Controls.SetChildIndex(this.gbProviderOptions, 0);
            this.Controls.SetChildIndex(this.gbPISQLOptions, 0);
            this.gbProviderOptions.ResumeLayout(false);
            this.gbProviderOptions.PerformLayout();
            this.gbPISQLOptions.ResumeLayout(false);
            this.gbPISQLOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Windows Form Designer generated code
    }
}
