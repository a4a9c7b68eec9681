namespace OSIsoft.PISQLPackage
{
    partial class FontOptionsControl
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
            this.lblSettingFor = new System.Windows.Forms.Label();
            this.cbComponent = new System.Windows.Forms.ComboBox();
            this.btnUseDefaults = new System.Windows.Forms.Button();
            this.cbFont = new System.Windows.Forms.ComboBox();
            this.lblFont = new System.Windows.Forms.Label();
            this.cbSize = new System.Windows.Forms.ComboBox();
            this.lblSize = new System.Windows.Forms.Label();
            this.lblSampleText = new System.Windows.Forms.Label();
            this.lblSample = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblSettingFor
            // 
            this.lblSettingFor.AutoSize = true;
            this.lblSettingFor.Location = new System.Drawing.Point(0, 0);
            this.lblSettingFor.Name = "lblSettingFor";
            this.lblSettingFor.Size = new System.Drawing.Size(91, 13);
            this.lblSettingFor.TabIndex = 5;
            this.lblSettingFor.Text = "Show settings for:";
            // 
            // cbComponent
            // 
            this.cbComponent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbComponent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbComponent.FormattingEnabled = true;
            this.cbComponent.Items.AddRange(new object[] {
            "Query Editor",
            "Object Explorer",
            "Grid Results",
            "Text Results/Messages"});
            this.cbComponent.Location = new System.Drawing.Point(3, 16);
            this.cbComponent.Name = "cbComponent";
            this.cbComponent.Size = new System.Drawing.Size(237, 21);
            this.cbComponent.TabIndex = 3;
            this.cbComponent.SelectedIndexChanged += new System.EventHandler(this.cbComponent_SelectedIndexChanged);
            // 
            // btnUseDefaults
            // 
            this.btnUseDefaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUseDefaults.Location = new System.Drawing.Point(246, 16);
            this.btnUseDefaults.Name = "btnUseDefaults";
            this.btnUseDefaults.Size = new System.Drawing.Size(99, 23);
            this.btnUseDefaults.TabIndex = 1;
            this.btnUseDefaults.Text = "Use Default";
            this.btnUseDefaults.UseVisualStyleBackColor = true;
            this.btnUseDefaults.Click += new System.EventHandler(this.btnUseDefaults_Click);
            // 
            // cbFont
            // 
            this.cbFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFont.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFont.FormattingEnabled = true;
            this.cbFont.Location = new System.Drawing.Point(3, 61);
            this.cbFont.Name = "cbFont";
            this.cbFont.Size = new System.Drawing.Size(237, 21);
            this.cbFont.TabIndex = 2;
            this.cbFont.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbFont_DrawItem);
            this.cbFont.SelectedIndexChanged += new System.EventHandler(this.cbFont_SelectedIndexChanged);
            // 
            // lblFont
            // 
            this.lblFont.AutoSize = true;
            this.lblFont.Location = new System.Drawing.Point(0, 45);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(207, 13);
            this.lblFont.TabIndex = 6;
            this.lblFont.Text = "Font (bold type indicates fixed-width fonts):";
            // 
            // cbSize
            // 
            this.cbSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSize.FormattingEnabled = true;
            this.cbSize.Items.AddRange(new object[] {
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15",
            "16",
            "17",
            "18",
            "19",
            "20",
            "21",
            "22",
            "23",
            "24"});
            this.cbSize.Location = new System.Drawing.Point(246, 61);
            this.cbSize.Name = "cbSize";
            this.cbSize.Size = new System.Drawing.Size(99, 21);
            this.cbSize.TabIndex = 0;
            this.cbSize.SelectedIndexChanged += new System.EventHandler(this.cbSize_SelectedIndexChanged);
            // 
            // lblSize
            // 
            this.lblSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSize.AutoSize = true;
            this.lblSize.Location = new System.Drawing.Point(246, 45);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(30, 13);
            this.lblSize.TabIndex = 7;
            this.lblSize.Text = "Size:";
            // 
            // lblSampleText
            // 
            this.lblSampleText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSampleText.BackColor = System.Drawing.SystemColors.Window;
            this.lblSampleText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSampleText.Location = new System.Drawing.Point(3, 106);
            this.lblSampleText.Name = "lblSampleText";
            this.lblSampleText.Size = new System.Drawing.Size(237, 72);
            this.lblSampleText.TabIndex = 4;
            this.lblSampleText.Text = "AaBbCcXxYyZz";
            this.lblSampleText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSample
            // 
            this.lblSample.AutoSize = true;
            this.lblSample.Location = new System.Drawing.Point(0, 90);
            this.lblSample.Name = "lblSample";
            this.lblSample.Size = new System.Drawing.Size(45, 13);
            this.lblSample.TabIndex = 8;
            this.lblSample.Text = "Sample:";
            // 
            // FontOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbComponent);
            this.Controls.Add(this.lblSettingFor);
            this.Controls.Add(this.btnUseDefaults);
            this.Controls.Add(this.cbFont);
            this.Controls.Add(this.lblFont);
            this.Controls.Add(this.cbSize);
            this.Controls.Add(this.lblSize);
            this.Controls.Add(this.lblSample);
            this.Controls.Add(this.lblSampleText);
            this.Name = "FontOptionsControl";
            this.Size = new System.Drawing.Size(383, 192);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSettingFor;
        private System.Windows.Forms.ComboBox cbComponent;
        private System.Windows.Forms.Button btnUseDefaults;
        private System.Windows.Forms.ComboBox cbFont;
        private System.Windows.Forms.Label lblFont;
        private System.Windows.Forms.ComboBox cbSize;
        private System.Windows.Forms.Label lblSize;
        private System.Windows.Forms.Label lblSampleText;
        private System.Windows.Forms.Label lblSample;
    }
}
