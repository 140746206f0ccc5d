/*
 * Runs a first-run wizard whose pages share one content panel and are shown one at a time by
 * ShowPage, which also swaps the title image and the button states. GetPages rebuilds the page
 * order from the current monitor-type choice on each step, so Back and Next follow whatever is
 * chosen now. Next validates the server page and the monitor-type and browse choices, then either
 * advances at once or asks a page implementing IAsynchronousNavigateForewardPanel to finish its
 * work. That page answers through page_NavigateForeward, which advances only if it is still the
 * page on show. On the review page Next becomes Finish, which builds or picks an
 * ApplicationTemplate, stores it with the server and account in the program's settings, and closes
 * with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WmiMonitor.Properties;
using WmiMonitor.WizardPanels;

namespace WmiMonitor
{
    /// <summary>
    /// The first-run wizard: the server and its account, then the kind of monitor (pre-built,
    /// browsed or imported from thwack), then a review. Finish makes them the program's settings.
    /// </summary>
    public class GettingStartedForm : Form
    {
        #region Form Controls

        private System.ComponentModel.IContainer components = null;
        private PictureBox picTitle;
        private Panel pnlContent;
        private Panel pnlButtons;
        private Button btnBack;
        private Button btnNext;
        private Button btnCancel;
        private Panel pnlServer;
        private Label lblServerIntro;
        private Label lblHost;
        private ComboBox cboHost;
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblCredentialsNote;
        private MonitorTypePanel monitorTypePanel;
        private BrowsePanel browsePanel;
        private ThwackListControl thwackListControl;
        private Panel pnlReview;
        private Label lblSummary;

        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds all five pages inside pnlContent, docked to fill it; only pnlServer starts
        /// visible, and the three panel pages get page_NavigateForeward as their callback.
        /// </summary>
        private void InitializeComponent()
        {
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlServer = new System.Windows.Forms.Panel();
            this.lblServerIntro = new System.Windows.Forms.Label();
            this.lblHost = new System.Windows.Forms.Label();
            this.cboHost = new System.Windows.Forms.ComboBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblCredentialsNote = new System.Windows.Forms.Label();
            this.monitorTypePanel = new WmiMonitor.WizardPanels.MonitorTypePanel(new NavigateForewardDelegate(this.page_NavigateForeward));
            this.browsePanel = new WmiMonitor.WizardPanels.BrowsePanel(new NavigateForewardDelegate(this.page_NavigateForeward));
            this.thwackListControl = new WmiMonitor.ThwackListControl(new NavigateForewardDelegate(this.page_NavigateForeward));
            this.pnlReview = new System.Windows.Forms.Panel();
            this.lblSummary = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picTitle)).BeginInit();
            this.pnlContent.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.pnlServer.SuspendLayout();
            this.pnlReview.SuspendLayout();
            this.SuspendLayout();
            // 
            // picTitle
            // 
            this.picTitle.BackColor = System.Drawing.Color.Transparent;
            this.picTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.picTitle.Image = global::WmiMonitor.Properties.Resources.title_chooseserver;
            this.picTitle.Location = new System.Drawing.Point(0, 0);
            this.picTitle.Name = "picTitle";
            this.picTitle.Size = new System.Drawing.Size(724, 60);
            this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picTitle.TabIndex = 0;
            this.picTitle.TabStop = false;
            // 
            // pnlContent
            // 
            this.pnlContent.Controls.Add(this.pnlServer);
            this.pnlContent.Controls.Add(this.monitorTypePanel);
            this.pnlContent.Controls.Add(this.browsePanel);
            this.pnlContent.Controls.Add(this.thwackListControl);
            this.pnlContent.Controls.Add(this.pnlReview);
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 60);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.pnlContent.Size = new System.Drawing.Size(724, 412);
            this.pnlContent.TabIndex = 0;
            // 
            // pnlServer
            // 
            this.pnlServer.Controls.Add(this.lblServerIntro);
            this.pnlServer.Controls.Add(this.lblHost);
            this.pnlServer.Controls.Add(this.cboHost);
            this.pnlServer.Controls.Add(this.lblUserName);
            this.pnlServer.Controls.Add(this.txtUserName);
            this.pnlServer.Controls.Add(this.lblPassword);
            this.pnlServer.Controls.Add(this.txtPassword);
            this.pnlServer.Controls.Add(this.lblCredentialsNote);
            this.pnlServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlServer.Location = new System.Drawing.Point(8, 0);
            this.pnlServer.Name = "pnlServer";
            this.pnlServer.Size = new System.Drawing.Size(708, 412);
            this.pnlServer.TabIndex = 0;
            // 
            // lblServerIntro
            // 
            this.lblServerIntro.AutoSize = true;
            this.lblServerIntro.Location = new System.Drawing.Point(19, 48);
            this.lblServerIntro.MaximumSize = new System.Drawing.Size(640, 0);
            this.lblServerIntro.Name = "lblServerIntro";
            this.lblServerIntro.Size = new System.Drawing.Size(500, 13);
            this.lblServerIntro.TabIndex = 0;
            this.lblServerIntro.Text = "Which server would you like to monitor, and which account should be used to connect to it via WMI?";
            // 
            // lblHost
            // 
            this.lblHost.AutoSize = true;
            this.lblHost.Location = new System.Drawing.Point(38, 90);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new System.Drawing.Size(135, 13);
            this.lblHost.TabIndex = 1;
            this.lblHost.Text = "Server &name or IP address:";
            // 
            // cboHost
            // 
            this.cboHost.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cboHost.FormattingEnabled = true;
            this.cboHost.Location = new System.Drawing.Point(200, 87);
            this.cboHost.Name = "cboHost";
            this.cboHost.Size = new System.Drawing.Size(300, 21);
            this.cboHost.TabIndex = 2;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(38, 130);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(61, 13);
            this.lblUserName.TabIndex = 3;
            this.lblUserName.Text = "&User name:";
            // 
            // txtUserName
            // 
            this.txtUserName.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtUserName.Location = new System.Drawing.Point(200, 127);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(300, 20);
            this.txtUserName.TabIndex = 4;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(38, 160);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(56, 13);
            this.lblPassword.TabIndex = 5;
            this.lblPassword.Text = "&Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtPassword.Location = new System.Drawing.Point(200, 157);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(300, 20);
            this.txtPassword.TabIndex = 6;
            // 
            // lblCredentialsNote
            // 
            this.lblCredentialsNote.Location = new System.Drawing.Point(197, 190);
            this.lblCredentialsNote.Name = "lblCredentialsNote";
            this.lblCredentialsNote.Size = new System.Drawing.Size(340, 40);
            this.lblCredentialsNote.TabIndex = 7;
            this.lblCredentialsNote.Text = "Leave the user name and password blank to connect with your current Windows credentials.";
            // 
            // monitorTypePanel
            // 
            this.monitorTypePanel.BackColor = System.Drawing.Color.Transparent;
            this.monitorTypePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.monitorTypePanel.Name = "monitorTypePanel";
            this.monitorTypePanel.TabIndex = 1;
            this.monitorTypePanel.Visible = false;
            // 
            // browsePanel
            // 
            this.browsePanel.BackColor = System.Drawing.Color.Transparent;
            this.browsePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browsePanel.Name = "browsePanel";
            this.browsePanel.TabIndex = 2;
            this.browsePanel.Visible = false;
            // 
            // thwackListControl
            // 
            this.thwackListControl.BackColor = System.Drawing.Color.Transparent;
            this.thwackListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.thwackListControl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.thwackListControl.Name = "thwackListControl";
            this.thwackListControl.TabIndex = 3;
            this.thwackListControl.Visible = false;
            // 
            // pnlReview
            // 
            this.pnlReview.Controls.Add(this.lblSummary);
            this.pnlReview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlReview.Location = new System.Drawing.Point(8, 0);
            this.pnlReview.Name = "pnlReview";
            this.pnlReview.Size = new System.Drawing.Size(708, 412);
            this.pnlReview.TabIndex = 4;
            this.pnlReview.Visible = false;
            // 
            // lblSummary
            // 
            this.lblSummary.AutoSize = true;
            this.lblSummary.Location = new System.Drawing.Point(19, 48);
            this.lblSummary.MaximumSize = new System.Drawing.Size(640, 0);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(300, 13);
            this.lblSummary.TabIndex = 0;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnBack);
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 472);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(724, 48);
            this.pnlButtons.TabIndex = 1;
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.BackColor = System.Drawing.SystemColors.Control;
            this.btnBack.Enabled = false;
            this.btnBack.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnBack.Location = new System.Drawing.Point(461, 13);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 0;
            this.btnBack.Text = "< &Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.BackColor = System.Drawing.SystemColors.Control;
            this.btnNext.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnNext.Location = new System.Drawing.Point(542, 13);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "&Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnCancel.Location = new System.Drawing.Point(637, 13);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // GettingStartedForm
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(91)))), ((int)(((byte)(100)))));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(724, 520);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.picTitle);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GettingStartedForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ValteMex WMI Monitor - Getting Started";
            ((System.ComponentModel.ISupportInitialize)(this.picTitle)).EndInit();
            this.pnlContent.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.pnlServer.ResumeLayout(false);
            this.pnlServer.PerformLayout();
            this.pnlReview.ResumeLayout(false);
            this.pnlReview.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Implementation

        /// <summary>
        /// The page on show, and the page whose answer to BeforeNavigateForeward is awaited.
        /// </summary>
        private Control _currentPage;
        /// <summary>
        /// Null whenever no answer is awaited.
        /// </summary>
        private Control _pageAskedToNavigate;

        public GettingStartedForm()
        {
            InitializeComponent();

            // HostMru can be null; then the list stays empty and only HostAddr fills the box.
            if (settings.Default.HostMru != null)
            {
                foreach (string host in settings.Default.HostMru)
                {
                    cboHost.Items.Add(host);
                }
            }
            cboHost.Text = settings.Default.HostAddr;

            // Showing the first page also disables Back and sets the server title image.
            ShowPage(pnlServer, true);
        }

        /// <summary>
        /// The pages in order for the current choice of monitor type. A pre-built monitor needs no
        /// page between the monitor type and the review.
        /// </summary>
        private List<Control> GetPages()
        {
            List<Control> pages = new List<Control>();
            pages.Add(pnlServer);
            pages.Add(monitorTypePanel);
            // Browse is checked first; with neither browse nor thwack chosen the order is server,
            // monitor type, review.
            if (monitorTypePanel.IsBrowseSelected)
            {
                pages.Add(browsePanel);
            }
            else if (monitorTypePanel.IsThwackSelected)
            {
                pages.Add(thwackListControl);
            }
            pages.Add(pnlReview);
            return pages;
        }

        private void ShowPage(Control page, bool forward)
        {
            if (_currentPage != null && _currentPage != page)
            {
                _currentPage.Visible = false;
            }
            _currentPage = page;
            // Dropping any pending request means an answer from the page just left cannot move the
            // wizard on.
            _pageAskedToNavigate = null;

            if (page == pnlServer)
            {
                picTitle.Image = Resources.title_chooseserver;
            }
            else if (page == monitorTypePanel)
            {
                picTitle.Image = Resources.title_choose_app_monitors;
            }
            else if (page == browsePanel)
            {
                picTitle.Image = Resources.title_browse_wmi;
            }
            else if (page == thwackListControl)
            {
                picTitle.Image = Resources.title_import;
            }
            else if (page == pnlReview)
            {
                picTitle.Image = Resources.title_review;
                // The summary is rebuilt each time the review is shown, so going back and changing
                // a choice updates it.
                lblSummary.Text = GetSummary();
            }

            // Back is off only on the first page; btnNext_Click recognises Finish by the current
            // page, not by this label.
            btnBack.Enabled = page != pnlServer;
            btnNext.Text = page == pnlReview ? "&Finish" : "&Next >";
            page.Visible = true;

            // Coming back from the review keeps the list and its check as they were.
            if (page == thwackListControl && forward)
            {
                thwackListControl.InitializeList();
            }
        }

        private void ShowNextPage()
        {
            List<Control> pages = GetPages();
            // Takes the page after the current one in the freshly built list; e.g. with browse
            // chosen, from monitorTypePanel at index 1 it goes to browsePanel at index 2.
            ShowPage(pages[pages.IndexOf(_currentPage) + 1], true);
        }

        private string GetSummary()
        {
            string monitor;
            if (monitorTypePanel.IsBrowseSelected)
            {
                monitor = string.Format("{0} WMI counter(s) browsed on the server", browsePanel.WmiQueries.Count);
            }
            else if (monitorTypePanel.IsThwackSelected)
            {
                monitor = string.Format("'{0}', imported from thwack", thwackListControl.ApplicationTemplateToImport.Name);
            }
            else
            {
                monitor = string.Format("'{0}'", monitorTypePanel.ApmTemplateName);
            }
            // A blank user name is shown as the current Windows credentials, as the note on the
            // server page says.
            string account = txtUserName.Text.Trim().Length > 0 ? txtUserName.Text.Trim() : "current Windows credentials";

            return string.Format("ValteMex WMI Monitor is ready to watch your server.{0}{0}Server:  {1}{0}Account:  {2}{0}Application monitor:  {3}{0}{0}Click Finish to start monitoring.",
                Environment.NewLine, cboHost.Text.Trim(), account, monitor);
        }

        /// <summary>
        /// Called by a panel page with its answer to BeforeNavigateForeward.
        /// </summary>
        private void page_NavigateForeward(bool canNavigate)
        {
            // Ignores a refusal, and any answer arriving after the user moved to another page,
            // since ShowPage cleared the request.
            if (canNavigate && _pageAskedToNavigate != null && _pageAskedToNavigate == _currentPage)
            {
                ShowNextPage();
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (_currentPage == pnlReview)
            {
                Finish();
                return;
            }

            if (_currentPage == pnlServer)
            {
                string host = cboHost.Text.Trim();
                if (host.Length == 0)
                {
                    MessageBox.Show(this, "Please enter a server name.", "Getting Started", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    cboHost.Focus();
                    return;
                }
                string userName = txtUserName.Text.Trim();
                string password = txtPassword.Text;

                // Each page that talks to the server gets the trimmed host before it is shown.
                monitorTypePanel.ServerName = host;
                thwackListControl.ServerName = host;
                browsePanel.ServerName = host;
                // An unchanged account keeps the browsed classes and the counters picked in them.
                WmiCredential credential = browsePanel.Credential;
                // The account counts as changed if the host, user name or password differs; the
                // password is compared untrimmed, as it is stored.
                if (credential == null || credential.Name != host || credential.UserName != userName || credential.Password != password)
                {
                    browsePanel.Credential = new WmiCredential(host, userName, password);
                }
            }
            else if (_currentPage == monitorTypePanel && monitorTypePanel.IsExistingSelected
                && !CurrentConfig.Instance.Templates.ContainsKey(monitorTypePanel.ApmTemplateName))
            {
                // Reached when the pre-built choice names no template in CurrentConfig's
                // templates, which Finish looks up by that name.
                MessageBox.Show(this, "Please choose an application monitor.", "Getting Started", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            else if (_currentPage == browsePanel && browsePanel.WmiQueries.Count == 0)
            {
                // Without a counter, Finish would build a template with no components.
                MessageBox.Show(this, "Please select at least one WMI counter to monitor.", "Getting Started", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Pages implementing the interface decide when to advance; the server panel and others
            // advance at once.
            IAsynchronousNavigateForewardPanel panel = _currentPage as IAsynchronousNavigateForewardPanel;
            if (panel != null)
            {
                // The page answers through page_NavigateForeward, now or later.
                _pageAskedToNavigate = _currentPage;
                panel.BeforeNavigateForeward();
            }
            else
            {
                ShowNextPage();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Back uses the same rebuilt list, so from the review it returns to whichever page the
            // current choice puts before it; forward false keeps the thwack list as it was.
            List<Control> pages = GetPages();
            int index = pages.IndexOf(_currentPage);
            if (index > 0)
            {
                ShowPage(pages[index - 1], false);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel leaves the settings unsaved and Initialized unchanged.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Makes the server, its account and the chosen monitor the program's settings, saves
        /// them, and closes the wizard with OK.
        /// </summary>
        private void Finish()
        {
            string host = cboHost.Text.Trim();
            ApplicationTemplate template;

            // Browsed counters become a new template named after the host, with one WMI
            // performance counter component per query, named by its key and holding the query text
            // as a template-level setting.
            if (monitorTypePanel.IsBrowseSelected)
            {
                template = new ApplicationTemplate();
                template.Name = string.Format("WMI counters on {0}", host);
                foreach (KeyValuePair<string, string> query in browsePanel.WmiQueries)
                {
                    ComponentDefinition definition = new ComponentDefinition();
                    definition.Name = query.Key;
                    definition.Type = ComponentType.WmiPerformanceCounter;
                    definition.DefinitionSettings["Query"] = new SettingValue(query.Value, SettingValueType.String, SettingLevel.Template, true);
                    template.AddComponentTemplate(definition);
                }
            }
            else if (monitorTypePanel.IsThwackSelected)
            {
                // The imported template is used as the thwack page holds it.
                template = thwackListControl.ApplicationTemplateToImport;
            }
            else
            {
                template = CurrentConfig.Instance.Templates[monitorTypePanel.ApmTemplateName];
            }

            // For any choice other than the pre-built one, the template is stored under its name
            // and the known templates are saved.
            if (!monitorTypePanel.IsExistingSelected)
            {
                CurrentConfig.Instance.Templates[template.Name] = template;
                CurrentConfig.Instance.SaveKnownTemplates();
            }

            CurrentConfig.Instance.UseServer(host, txtUserName.Text.Trim(), txtPassword.Text);
            CurrentConfig.Instance.UseTemplate(template);
            // Initialized is set and saved only after the server and template are in use.
            settings.Default.Initialized = true;
            settings.Default.Save();

            // Closing with OK tells the caller the wizard completed.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion
    }
}
