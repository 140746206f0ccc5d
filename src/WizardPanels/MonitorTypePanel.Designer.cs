namespace WmiMonitor.WizardPanels
{
    partial class MonitorTypePanel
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
            this.radioExisting = new System.Windows.Forms.RadioButton();
            this.radioThwack = new System.Windows.Forms.RadioButton();
            this.radioBrowse = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.cboMonitors = new System.Windows.Forms.ComboBox();
            this.lnkThwack = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // radioExisting
            // 
            this.radioExisting.AutoSize = true;
            this.radioExisting.CheckAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.radioExisting.Checked = true;
            this.radioExisting.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.radioExisting.Location = new System.Drawing.Point(38, 84);
            this.radioExisting.Margin = new System.Windows.Forms.Padding(3, 3, 3, 16);
            this.radioExisting.Name = "radioExisting";
            this.radioExisting.Size = new System.Drawing.Size(341, 17);
            this.radioExisting.TabIndex = 0;
            this.radioExisting.TabStop = true;
            this.radioExisting.Text = "I would like to use a pre-built application monitor for this application:";
            this.radioExisting.UseVisualStyleBackColor = true;
            this.radioExisting.CheckedChanged += new System.EventHandler(this.radioExisting_CheckedChanged);
            // 
            // radioThwack
            // 
            this.radioThwack.AutoSize = true;
            this.radioThwack.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.radioThwack.Location = new System.Drawing.Point(38, 143);
            this.radioThwack.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.radioThwack.Name = "radioThwack";
            this.radioThwack.Size = new System.Drawing.Size(14, 13);
            this.radioThwack.TabIndex = 1;
            this.radioThwack.TabStop = true;
            this.radioThwack.UseVisualStyleBackColor = true;
            this.radioThwack.CheckedChanged += new System.EventHandler(this.radioThwack_CheckedChanged);
            // 
            // radioBrowse
            // 
            this.radioBrowse.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioBrowse.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.radioBrowse.Location = new System.Drawing.Point(38, 179);
            this.radioBrowse.MaximumSize = new System.Drawing.Size(468, 0);
            this.radioBrowse.MinimumSize = new System.Drawing.Size(0, 37);
            this.radioBrowse.Name = "radioBrowse";
            this.radioBrowse.Size = new System.Drawing.Size(468, 37);
            this.radioBrowse.TabIndex = 2;
            this.radioBrowse.TabStop = true;
            this.radioBrowse.Text = "I would like to build my own application monitor by browsing WMI counters on {0} " +
                "and selecting which counters to monitor.";
            this.radioBrowse.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.radioBrowse.UseVisualStyleBackColor = true;
            this.radioBrowse.CheckedChanged += new System.EventHandler(this.radioBrowse_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.label1.Location = new System.Drawing.Point(19, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(255, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "What information would you like to monitor via WMI?";
            // 
            // cboMonitors
            // 
            this.cboMonitors.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMonitors.DropDownWidth = 324;
            this.cboMonitors.FormattingEnabled = true;
            this.cboMonitors.Location = new System.Drawing.Point(55, 100);
            this.cboMonitors.Name = "cboMonitors";
            this.cboMonitors.Size = new System.Drawing.Size(324, 21);
            this.cboMonitors.TabIndex = 4;
            // 
            // lnkThwack
            // 
            this.lnkThwack.AutoSize = true;
            this.lnkThwack.BackColor = System.Drawing.Color.Transparent;
            this.lnkThwack.LinkArea = new System.Windows.Forms.LinkArea(63, 6);
            this.lnkThwack.LinkColor = System.Drawing.SystemColors.HighlightText;
            this.lnkThwack.Location = new System.Drawing.Point(55, 141);
            this.lnkThwack.Margin = new System.Windows.Forms.Padding(0);
            this.lnkThwack.Name = "lnkThwack";
            this.lnkThwack.Size = new System.Drawing.Size(480, 17);
            this.lnkThwack.TabIndex = 5;
            this.lnkThwack.TabStop = true;
            this.lnkThwack.Text = "I would like to import a user-created application monitor from thwack, a " +
                "ValteMex community.";
            this.lnkThwack.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkThwack.UseCompatibleTextRendering = true;
            this.lnkThwack.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkThwack_LinkClicked);
            // 
            // MonitorTypePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioThwack);
            this.Controls.Add(this.lnkThwack);
            this.Controls.Add(this.cboMonitors);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioBrowse);
            this.Controls.Add(this.radioExisting);
            this.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.Name = "MonitorTypePanel";
            this.Padding = new System.Windows.Forms.Padding(16, 48, 0, 0);
            this.Size = new System.Drawing.Size(608, 463);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton radioExisting;
        private System.Windows.Forms.RadioButton radioThwack;
        private System.Windows.Forms.RadioButton radioBrowse;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboMonitors;
        private System.Windows.Forms.LinkLabel lnkThwack;

    }
}
