using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WmiMonitor.UIControls
{
    /// <summary>
    /// A prompt over the list of known monitors by name. frmKnownMonitorsList fills it through
    /// InitList and reads the pick through SelectedTemplate.
    /// </summary>
    public class KnownMonitorsList : UserControl
    {
        private Dictionary<string, ApplicationTemplate> _templates = new Dictionary<string, ApplicationTemplate>();

        private System.ComponentModel.IContainer components = null;
        private Label lblPrompt;
        private ListBox lstMonitors;

        public KnownMonitorsList()
        {
            InitializeComponent();
        }

        #region Public interface

        /// <summary>
        /// Shows the prompt and the monitors by name, sorted. The monitor named selectedName is
        /// selected when it is in the list; otherwise nothing is.
        /// </summary>
        public void InitList(string prompt, Dictionary<string, ApplicationTemplate> templates, string selectedName)
        {
            lblPrompt.Text = prompt;

            _templates = templates ?? new Dictionary<string, ApplicationTemplate>();

            List<string> names = new List<string>(_templates.Keys);
            names.Sort(StringComparer.CurrentCultureIgnoreCase);

            lstMonitors.BeginUpdate();
            lstMonitors.Items.Clear();
            foreach (string name in names)
            {
                lstMonitors.Items.Add(name);
            }
            lstMonitors.EndUpdate();

            lstMonitors.SelectedIndex = String.IsNullOrEmpty(selectedName) ? -1 : lstMonitors.Items.IndexOf(selectedName);
        }

        /// <summary>
        /// The picked monitor, or null when nothing is picked.
        /// </summary>
        public ApplicationTemplate SelectedTemplate
        {
            get
            {
                string name = lstMonitors.SelectedItem as string;
                ApplicationTemplate template;
                if (name != null && _templates.TryGetValue(name, out template))
                {
                    return template;
                }
                return null;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblPrompt = new Label();
            this.lstMonitors = new ListBox();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            this.lblPrompt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblPrompt.BackColor = System.Drawing.Color.Transparent;
            this.lblPrompt.ForeColor = System.Drawing.Color.White;
            this.lblPrompt.Location = new System.Drawing.Point(3, 8);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Size = new System.Drawing.Size(633, 20);
            this.lblPrompt.TabIndex = 0;
            this.lblPrompt.Text = "Select an application monitor:";
            this.lblPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lstMonitors
            // 
            this.lstMonitors.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstMonitors.FormattingEnabled = true;
            this.lstMonitors.IntegralHeight = false;
            this.lstMonitors.Location = new System.Drawing.Point(3, 33);
            this.lstMonitors.Name = "lstMonitors";
            this.lstMonitors.SelectionMode = SelectionMode.One;
            this.lstMonitors.Size = new System.Drawing.Size(633, 247);
            this.lstMonitors.TabIndex = 1;
            // 
            // KnownMonitorsList
            // 
            // Inherit lets the hosting form scale this control with its children. With Font,
            // Mono scaled only the children and left the control at its design size.
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.lstMonitors);
            this.Controls.Add(this.lblPrompt);
            this.Name = "KnownMonitorsList";
            this.Size = new System.Drawing.Size(639, 283);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
