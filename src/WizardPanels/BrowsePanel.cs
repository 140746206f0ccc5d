/*
 * A wizard step that lists the WMI classes on a server in a WmiBrowseTree and collects WQL queries
 * for the counters the user selects, with selections capped at 20. ServerName and Credential are
 * set before the panel becomes visible. Changing either one clears _shown, so the next time the
 * panel is shown, browsing restarts against the new target. The caller reads the chosen queries
 * through WmiQueries, and BeforeNavigateForeward passes true to the stored callback to let the
 * wizard move on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace WmiMonitor.WizardPanels
{
    internal partial class BrowsePanel : UserControl, IAsynchronousNavigateForewardPanel
    {
        const string LABEL_FORMAT = @"Select up to 20 counters that you would like to monitor.  Listed below are WMI classes found on {0}.";
        #region Designer Controls

        private WmiBrowseTree tvBrowse;

        private System.Windows.Forms.Label lblDesc;

        private System.ComponentModel.IContainer components;
       

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tvBrowse = new WmiBrowseTree();
            this.lblDesc = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tvBrowse
            // 
            this.tvBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvBrowse.BackColor = System.Drawing.Color.Transparent;
            this.tvBrowse.Location = new System.Drawing.Point(8, 52);
            this.tvBrowse.Margin = new System.Windows.Forms.Padding(8, 8, 8, 0);
            this.tvBrowse.Name = "tvBrowse";
            this.tvBrowse.Size = new System.Drawing.Size(723, 534);
            this.tvBrowse.TabIndex = 0;
            // 
            // lblDesc
            // 
            this.lblDesc.AutoSize = true;
            this.lblDesc.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.lblDesc.Location = new System.Drawing.Point(5, 18);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(478, 13);
            this.lblDesc.TabIndex = 1;
            this.lblDesc.Text = LABEL_FORMAT;
            // 
            // BrowsePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblDesc);
            this.Controls.Add(this.tvBrowse);
            this.Name = "BrowsePanel";
            this.Size = new System.Drawing.Size(739, 586);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private NavigateForewardDelegate _navigateForewardCallback;

        public BrowsePanel(NavigateForewardDelegate navigateForewardCallback)
        {
            _navigateForewardCallback = navigateForewardCallback;
            InitializeComponent();
            // The subscription has to come after InitializeComponent, because tvBrowse does not
            // exist until then.
            tvBrowse.BeforeSelected += new CancelEventHandler(tvBrowse_BeforeSelected);
        }

        string _serverName;
        WmiCredential _credential;


        public string ServerName
        {
            get { return _serverName; }
            set
            {
                if(!string.Equals(value, _serverName))
                {
                    _serverName = value;
                    // The label is rebuilt from LABEL_FORMAT, so server "SRV1" produces text
                    // ending in "Listed below are WMI classes found on SRV1."
                    this.lblDesc.Text = string.Format(LABEL_FORMAT, value);
                    _shown = false;
                }
            }
        }

        public WmiCredential Credential
        {
            get { return _credential; }
            set 
            {
                // While no credential is stored, any assignment is accepted, including null.
                if( _credential == null || !_credential.Equals(value))
                {
                    _credential = value;
                    _shown = false;
                }
            }
        }

        public Dictionary<string, string> WmiQueries
        {
            get 
            {
                return this.tvBrowse.SelectedWqlQueries; 
            }
        }

        public void BeforeNavigateForeward()
        {
            if (_navigateForewardCallback != null)
            {
                _navigateForewardCallback(true);
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            // This caps the label width at the panel width minus its padding and the label's
            // margins, so the AutoSize label wraps instead of running past the right edge. A
            // height of 0 leaves the height unbounded.
            this.lblDesc.MaximumSize = new System.Drawing.Size(this.Width - this.Padding.Horizontal - this.lblDesc.Margin.Horizontal, 0);
            base.OnLayout(e);
        }

        bool _shown;
        protected override void OnVisibleChanged(EventArgs e)
        {
            // _shown makes browsing start once per target, so later hide and show cycles keep the
            // current tree.
            if (this.Visible && !_shown)
            {
                _shown = true;
                this.tvBrowse.StartBrowsing(_serverName, this.Credential.ToConnectionOptions());
            }
            base.OnVisibleChanged(e);
        }
 
        void tvBrowse_BeforeSelected(object sender, CancelEventArgs e)
        {
            // The count is taken before the new item joins the selection, so the 20th selection
            // passes and the 21st is cancelled.
            if (this.tvBrowse.SelectedWqlQueries.Count >= 20)
            {
                e.Cancel = true;
                MessageBox.Show("You are only permitted to select up to 20 WMI counters.",
                    "Too Many Selections", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
