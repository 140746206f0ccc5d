/*
 * A wizard step that offers three ways to get an application monitor: a pre-built template chosen
 * from a combo box, an import through the radioThwack option, or building one by browsing WMI
 * counters on the server. The constructor fills the combo box from the keys of
 * CurrentConfig.Instance.Templates and disables it when there are none. The radio handlers enable
 * the combo box only for the existing-template option. The caller reads the choice through the
 * Is...Selected properties and ApmTemplateName, and BeforeNavigateForeward passes true to the
 * stored callback so the wizard may advance.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.ComponentModel;

namespace WmiMonitor.WizardPanels
{
    public partial class MonitorTypePanel : UserControl, IAsynchronousNavigateForewardPanel
    {
        private NavigateForewardDelegate _navigateForewardCallback;

        public MonitorTypePanel(NavigateForewardDelegate navigateForewardCallback)
        {
            _navigateForewardCallback = navigateForewardCallback;
            InitializeComponent();
            // This keeps the designer text with its {0} placeholder. ServerName formats this copy,
            // so repeated assignments never lose the placeholder, as they would if
            // radioBrowse.Text were reformatted in place.
            _servernameTemplate = radioBrowse.Text;

            foreach (string key in CurrentConfig.Instance.Templates.Keys)
            {
                cboMonitors.Items.Add(key);
            }
            if (cboMonitors.Items.Count > 0)
            {
                // Selecting the first template means ApmTemplateName returns a template key right
                // away instead of empty text.
                cboMonitors.SelectedIndex = 0;
            }
            else
            {
                cboMonitors.Enabled = false;
            }
        }

        string _servername;
        string _servernameTemplate;

        /// <summary>
        /// DefaultValue only affects designer serialization, and _servername starts as null.
        /// String.Format turns a null argument into an empty string, so the radio text then reads
        /// "...WMI counters on  and selecting...".
        /// </summary>
        [DefaultValue("[Server Name]")]
        public string ServerName
        {
            get
            {
                return _servername;
            }
            set
            {
                _servername = value;
                this.radioBrowse.Text = String.Format(_servernameTemplate, _servername);
            }
        }

        /// <summary>
        /// Determine whether or not the browse option is selected
        /// </summary>
        public bool IsBrowseSelected
        {
            get { return this.radioBrowse.Checked; }
        }

        /// <summary>
        /// Determine whether or not the thwack option is selected
        /// </summary>
        public bool IsThwackSelected
        {
            get { return this.radioThwack.Checked; }
        }

        /// <summary>
        /// Determine whether or not an existing option is selected
        /// </summary>
        public bool IsExistingSelected
        {
            get { return this.radioExisting.Checked; }
        }

        /// <summary>
        /// Get the template name selected
        /// </summary>
        public string ApmTemplateName
        {
            // For a DropDownList combo box, Text is the selected item, or empty when nothing is
            // selected.
            get { return this.cboMonitors.Text; }
        }

        public void BeforeNavigateForeward()
        {
            if (_navigateForewardCallback != null)
            {
                _navigateForewardCallback(true);
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
            {
                // Focus goes to the checked radio button, so keyboard input begins on the current
                // choice each time the panel appears.
                foreach (RadioButton button in new RadioButton[] { radioBrowse, radioExisting, radioThwack })
                {
                    if (button.Checked)
                    {
                        button.Focus();
                        break;
                    }
                }
            }
            base.OnVisibleChanged(e);
        }

        private void radioExisting_CheckedChanged(object sender, EventArgs e)
        {
            // Without templates the combo box stays disabled, as the constructor left it.
            cboMonitors.Enabled = cboMonitors.Items.Count > 0;
        }

        private void radioThwack_CheckedChanged(object sender, EventArgs e)
        {
            cboMonitors.Enabled = false;
        }

        private void radioBrowse_CheckedChanged(object sender, EventArgs e)
        {
            cboMonitors.Enabled = false;
        }

        private void lnkThwack_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // A failure to open the page is only traced, so an exception never escapes the
                // click handler.
                System.Diagnostics.Process.Start("http://www.thwack.com");
            }
            catch (Exception x)
            {
                System.Diagnostics.Trace.WriteLine(x.ToString());
            }
        }
    }
}
