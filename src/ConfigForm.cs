/*
 * Runs the settings dialog. The constructor fills the controls from saved settings and
 * CurrentConfig, the monitor buttons hand their work to the known-monitors list, and OK checks the
 * server before applying and saving everything. A monitor picked with Load stays in _template
 * until SaveSettings passes it to CurrentConfig.UseTemplate, so Cancel discards it. Export to
 * thwack builds the template XML in memory, posts it as a form with the kept thwack account, and
 * maps the reply's status or exception to one of four messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace WmiMonitor
{
    /// <summary>
    /// The configuration dialog: server and credentials, the monitor in use, and the display and
    /// start-up options. MainForm finds an open one by its Name, "configForm", and re-polls after
    /// OK.
    /// </summary>
    class ConfigForm : Form
    {
        /// <summary>
        /// Kept for ConfigureWinStartup, which SaveSettings calls when the start-with-Windows
        /// choice changes.
        /// </summary>
        private MainForm _mainForm;

        // The monitor to use once OK is pressed. Load changes it; nothing is applied before OK.
        private ApplicationTemplate _template;

        private System.ComponentModel.IContainer components = null;
        private Label lblHost;
        private ComboBox cboHost;
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblCredentialHint;
        private Label lblMonitorCaption;
        private Label lblMonitor;
        private Button btnLoad;
        private Button btnDelete;
        private Button btnExportFile;
        private Button btnExportThwack;
        private Label lblTransparency;
        private TrackBar trackTransparency;
        private CheckBox chkTopMost;
        private CheckBox chkMinimizeOnStart;
        private CheckBox chkWinStartup;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// LoadSettings fills the controls that InitializeComponent creates, so these two calls
        /// must stay in this order.
        /// </summary>
        public ConfigForm(MainForm mainForm)
        {
            _mainForm = mainForm;

            InitializeComponent();

            LoadSettings();
        }

        #region Settings

        /// <summary>
        /// Fills the controls from the settings and the current configuration.
        /// </summary>
        private void LoadSettings()
        {
            // server
            if (settings.Default.HostMru != null)
            {
                // UseServer inserts each used host at index 0, so the list shows the most recent
                // server first.
                foreach (string host in settings.Default.HostMru)
                {
                    cboHost.Items.Add(host);
                }
            }
            // Setting Text rather than SelectedItem shows the saved host even when it is not among
            // the items.
            cboHost.Text = settings.Default.HostAddr;

            // credentials; blank means the current Windows credentials
            WmiCredential credential = CurrentConfig.Instance.WmiCredential;
            // With no credential the fields stay empty, which the hint label describes as using
            // the Windows credentials.
            if (credential != null)
            {
                txtUserName.Text = credential.UserName;
                txtPassword.Text = credential.Password;
            }

            // the monitor in use
            _template = CurrentConfig.Instance.Template;
            // When no monitor is in use yet, the saved name is looked up among the known monitors.
            // A name that is no longer known leaves _template null, because TryGetValue sets its
            // out value to null on a miss.
            if (_template == null && !String.IsNullOrEmpty(settings.Default.TemplateName))
            {
                CurrentConfig.Instance.Templates.TryGetValue(settings.Default.TemplateName, out _template);
            }
            ShowMonitorInUse();

            // display and start-up
            trackTransparency.Value = Math.Max(trackTransparency.Minimum, Math.Min(trackTransparency.Maximum, settings.Default.Transparency));
            chkTopMost.Checked = settings.Default.TopMost;
            chkMinimizeOnStart.Checked = settings.Default.StartInSystray;
            chkWinStartup.Checked = settings.Default.WinStartup;
        }

        private void ShowMonitorInUse()
        {
            lblMonitor.Text = (_template != null) ? _template.Name : "(none)";
        }

        /// <summary>
        /// Applies and saves everything. An empty server name is refused and the dialog stays
        /// open.
        /// </summary>
        private void SaveSettings()
        {
            // Trim makes a name of only spaces count as empty, so it is refused like a blank one.
            string host = cboHost.Text.Trim();
            if (host.Length == 0)
            {
                MessageBox.Show(this, "Please enter a server name.", "Configuration Settings", MessageBoxButtons.OK, MessageBoxIcon.Information);
                cboHost.Focus();
                return;
            }

            // The user name is trimmed but the password goes as typed, so any spaces in it are
            // kept. UseServer also stores the credential and moves the host to the front of the
            // recent list.
            CurrentConfig.Instance.UseServer(host, txtUserName.Text.Trim(), txtPassword.Text);

            // With no monitor picked and none in use, the current monitor setting is left as it
            // was.
            if (_template != null)
            {
                CurrentConfig.Instance.UseTemplate(_template);
            }

            settings.Default.Transparency = trackTransparency.Value;
            settings.Default.TopMost = chkTopMost.Checked;
            settings.Default.StartInSystray = chkMinimizeOnStart.Checked;

            // The registry is only touched when the choice changed, and the setting follows only
            // when the registry change worked.
            if (chkWinStartup.Checked != settings.Default.WinStartup)
            {
                if (_mainForm.ConfigureWinStartup(chkWinStartup.Checked))
                {
                    settings.Default.WinStartup = chkWinStartup.Checked;
                }
            }

            // This one Save also writes what UseServer and UseTemplate put into the settings,
            // since they leave saving to their caller.
            settings.Default.Save();

            // OK has no DialogResult of its own, so the dialog closes with OK only here, after the
            // server check has passed.
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion

        #region Known monitors

        /// <summary>
        /// Opens the list of known monitors for one action, preselecting the monitor in use.
        /// Returns the pick when the list was closed with OK, else null.
        /// </summary>
        private ApplicationTemplate ShowKnownMonitors(frmKnownMonitorsList.Action action)
        {
            // SelectedMonitor is read before the using block disposes the list dialog. Null is
            // passed when no monitor is in use.
            using (frmKnownMonitorsList dlg = new frmKnownMonitorsList(action, (_template != null) ? _template.Name : null))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    return dlg.SelectedMonitor;
                }
            }
            return null;
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            ApplicationTemplate pick = ShowKnownMonitors(frmKnownMonitorsList.Action.Load);
            if (pick != null)
            {
                _template = pick;
                ShowMonitorInUse();
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The list dialog removes the monitor and saves the rest. The monitor in use keeps
            // running until another one is loaded.
            ShowKnownMonitors(frmKnownMonitorsList.Action.Delete);
        }

        private void btnExportFile_Click(object sender, EventArgs e)
        {
            // The list dialog writes the file.
            ShowKnownMonitors(frmKnownMonitorsList.Action.ExportToFile);
        }

        private void btnExportThwack_Click(object sender, EventArgs e)
        {
            ApplicationTemplate pick = ShowKnownMonitors(frmKnownMonitorsList.Action.ExportToThwack);
            if (pick == null)
            {
                return;
            }

            // ask for the thwack account, filled with the kept one, so a refused account can be entered again
            using (frmThwackCredentials dlg = new frmThwackCredentials())
            {
                // The export stops when the account dialog is cancelled, or when no thwack user
                // name is kept after it closes.
                if (dlg.ShowDialog(this) != DialogResult.OK || String.IsNullOrEmpty(CurrentConfig.Instance.ThwackUsername))
                {
                    return;
                }
            }

            HttpStatusCode status;
            Exception error = null;
            using (WaitCursor waitCursor = new WaitCursor(this))
            {
                status = UploadTemplateToThwack(pick, ref error);
            }

            // Example: a 401 reply makes GetResponse throw a WebException that carries the
            // response, so status is Unauthorized and error is null, giving the second message. A
            // failed name lookup has no response, so error is set and status is
            // InternalServerError, giving the third.
            if (error == null && status == HttpStatusCode.OK)
            {
                MessageBox.Show(this, string.Format("Monitor '{0}' was successfully exported to thwack.", pick.Name), "Export Monitor", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (status == HttpStatusCode.Unauthorized)
            {
                MessageBox.Show(this, string.Format("Unable to export '{0}'. Please ensure your thwack credentials have been entered correctly.", pick.Name), "Export Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (error != null)
            {
                MessageBox.Show(this, string.Format("Unable to export '{0}' to thwack.\r\n\r\n{1}", pick.Name, error.Message), "Export Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                // Shows the code both as a number and by name, for instance 503 -
                // ServiceUnavailable.
                MessageBox.Show(this, string.Format("Unable to export '{0}' due to an error or communications failure.\r\n\r\nStatus Code ({1} - {2}) was returned from the server.", pick.Name, (int)status, status), "Export Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Posts the template to the thwack upload address with the kept thwack account. Returns
        /// the server's status; error is set when no status came back (the status is then
        /// InternalServerError).
        /// </summary>
        private HttpStatusCode UploadTemplateToThwack(ApplicationTemplate template, ref Exception error)
        {
            // Because result starts as OK, a response that is not an HttpWebResponse counts as
            // success.
            HttpStatusCode result = HttpStatusCode.OK;
            WebResponse resp = null;
            try
            {
                // the template as ImportExportApmTemplates writes it, as text
                string xml;
                using (MemoryStream ms = new MemoryStream())
                {
                    // A false return becomes an exception, which the general catch below reports
                    // with InternalServerError.
                    if (!ImportExportApmTemplates.ApplicationTemplateExportToStream(new List<ApplicationTemplate> { template }, ms))
                    {
                        throw new InvalidDataException(string.Format("Monitor '{0}' could not be written.", template.Name));
                    }
                    // The export leaves the stream at its end, so it is rewound before reading.
                    ms.Position = 0;
                    // The reader drops the byte order mark the XML writer puts first.
                    using (StreamReader reader = new StreamReader(ms, Encoding.UTF8))
                    {
                        xml = reader.ReadToEnd();
                    }
                }

                // Each field is URL-encoded so that an & or = inside the XML or the password
                // cannot split the form; for instance, a&b becomes a%26b.
                string postData = string.Format("Username={0}&Password={1}&template={2}",
                    HttpUtility.UrlEncode(CurrentConfig.Instance.ThwackUsername),
                    HttpUtility.UrlEncode(CurrentConfig.Instance.ThwackPassword),
                    HttpUtility.UrlEncode(xml));
                // UrlEncode output holds only ASCII characters, with other characters written as
                // percent escapes of their UTF-8 bytes, so ASCII encoding loses nothing here.
                byte[] data = Encoding.ASCII.GetBytes(postData);

                string url = CurrentConfig.Instance.ThwackUploadUrl;
                url = HttpUtility.UrlPathEncode(url);
                WebRequest req = WebRequest.Create(url);
                req.Proxy = WebRequest.DefaultWebProxy;
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = data.Length;

                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }

                // For HTTP, GetResponse throws a WebException on error status codes such as 401,
                // so those are read in the catch below.
                resp = req.GetResponse();
                HttpWebResponse httpWebResponse = resp as HttpWebResponse;
                if (httpWebResponse != null)
                {
                    result = httpWebResponse.StatusCode;
                }
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null)
                {
                    result = response.StatusCode;
                    // Closing the error response frees its connection; only its status is kept.
                    response.Close();
                }
                else
                {
                    // no answer at all: name lookup, connection or time-out failure
                    error = e;
                    result = HttpStatusCode.InternalServerError;
                }
            }
            catch (Exception e)
            {
                error = e;
                result = HttpStatusCode.InternalServerError;
            }
            finally
            {
                // Closes the response on the success path. In the WebException path resp is still
                // null, because GetResponse threw before assigning it.
                if (resp != null)
                {
                    resp.Close();
                }
            }

            return result;
        }

        #endregion

        private void btnOK_Click(object sender, EventArgs e)
        {
            SaveSettings();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The Cancel button also has DialogResult Cancel and is the form's CancelButton, so
            // both Esc and a click close the dialog without saving.
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// In this designer layout, Enter triggers btnOK_Click through AcceptButton, and the
        /// opacity bar runs from 20 to 100. A TrackBar throws on a Value outside that range, which
        /// is why LoadSettings clamps the saved value into it, showing 10 as 20 and 150 as 100.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHost = new Label();
            this.cboHost = new ComboBox();
            this.lblUserName = new Label();
            this.txtUserName = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.lblCredentialHint = new Label();
            this.lblMonitorCaption = new Label();
            this.lblMonitor = new Label();
            this.btnLoad = new Button();
            this.btnDelete = new Button();
            this.btnExportFile = new Button();
            this.btnExportThwack = new Button();
            this.lblTransparency = new Label();
            this.trackTransparency = new TrackBar();
            this.chkTopMost = new CheckBox();
            this.chkMinimizeOnStart = new CheckBox();
            this.chkWinStartup = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.trackTransparency)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHost
            // 
            this.lblHost.AutoSize = true;
            this.lblHost.BackColor = System.Drawing.Color.Transparent;
            this.lblHost.ForeColor = System.Drawing.Color.White;
            this.lblHost.Location = new System.Drawing.Point(12, 20);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new System.Drawing.Size(41, 13);
            this.lblHost.TabIndex = 0;
            this.lblHost.Text = "&Server:";
            // 
            // cboHost
            // 
            this.cboHost.FormattingEnabled = true;
            this.cboHost.Location = new System.Drawing.Point(120, 17);
            this.cboHost.Name = "cboHost";
            this.cboHost.Size = new System.Drawing.Size(300, 21);
            this.cboHost.TabIndex = 1;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.BackColor = System.Drawing.Color.Transparent;
            this.lblUserName.ForeColor = System.Drawing.Color.White;
            this.lblUserName.Location = new System.Drawing.Point(12, 50);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(61, 13);
            this.lblUserName.TabIndex = 2;
            this.lblUserName.Text = "&User name:";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(120, 47);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(300, 20);
            this.txtUserName.TabIndex = 3;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblPassword.ForeColor = System.Drawing.Color.White;
            this.lblPassword.Location = new System.Drawing.Point(12, 80);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(56, 13);
            this.lblPassword.TabIndex = 4;
            this.lblPassword.Text = "&Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(120, 77);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(300, 20);
            this.txtPassword.TabIndex = 5;
            this.txtPassword.PasswordChar = '*';
            // 
            // lblCredentialHint
            // 
            this.lblCredentialHint.AutoSize = true;
            this.lblCredentialHint.BackColor = System.Drawing.Color.Transparent;
            this.lblCredentialHint.ForeColor = System.Drawing.Color.White;
            this.lblCredentialHint.Location = new System.Drawing.Point(117, 102);
            this.lblCredentialHint.Name = "lblCredentialHint";
            this.lblCredentialHint.Size = new System.Drawing.Size(283, 13);
            this.lblCredentialHint.TabIndex = 6;
            this.lblCredentialHint.Text = "Leave the user name blank to use your Windows credentials.";
            // 
            // lblMonitorCaption
            // 
            this.lblMonitorCaption.AutoSize = true;
            this.lblMonitorCaption.BackColor = System.Drawing.Color.Transparent;
            this.lblMonitorCaption.ForeColor = System.Drawing.Color.White;
            this.lblMonitorCaption.Location = new System.Drawing.Point(12, 135);
            this.lblMonitorCaption.Name = "lblMonitorCaption";
            this.lblMonitorCaption.Size = new System.Drawing.Size(80, 13);
            this.lblMonitorCaption.TabIndex = 7;
            this.lblMonitorCaption.Text = "Monitor in use:";
            // 
            // lblMonitor
            // 
            this.lblMonitor.AutoEllipsis = true;
            this.lblMonitor.BackColor = System.Drawing.Color.Transparent;
            this.lblMonitor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMonitor.ForeColor = System.Drawing.Color.White;
            this.lblMonitor.Location = new System.Drawing.Point(117, 135);
            this.lblMonitor.Name = "lblMonitor";
            this.lblMonitor.Size = new System.Drawing.Size(303, 13);
            this.lblMonitor.TabIndex = 8;
            this.lblMonitor.Text = "(none)";
            // 
            // btnLoad
            // 
            this.btnLoad.BackColor = System.Drawing.SystemColors.Control;
            this.btnLoad.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnLoad.Location = new System.Drawing.Point(15, 158);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(95, 23);
            this.btnLoad.TabIndex = 9;
            this.btnLoad.Text = "&Load...";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new EventHandler(this.btnLoad_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.SystemColors.Control;
            this.btnDelete.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnDelete.Location = new System.Drawing.Point(117, 158);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(95, 23);
            this.btnDelete.TabIndex = 10;
            this.btnDelete.Text = "&Delete...";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // btnExportFile
            // 
            this.btnExportFile.BackColor = System.Drawing.SystemColors.Control;
            this.btnExportFile.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnExportFile.Location = new System.Drawing.Point(219, 158);
            this.btnExportFile.Name = "btnExportFile";
            this.btnExportFile.Size = new System.Drawing.Size(95, 23);
            this.btnExportFile.TabIndex = 11;
            this.btnExportFile.Text = "Export to &File...";
            this.btnExportFile.UseVisualStyleBackColor = true;
            this.btnExportFile.Click += new EventHandler(this.btnExportFile_Click);
            // 
            // btnExportThwack
            // 
            this.btnExportThwack.BackColor = System.Drawing.SystemColors.Control;
            this.btnExportThwack.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnExportThwack.Location = new System.Drawing.Point(321, 158);
            this.btnExportThwack.Name = "btnExportThwack";
            this.btnExportThwack.Size = new System.Drawing.Size(99, 23);
            this.btnExportThwack.TabIndex = 12;
            this.btnExportThwack.Text = "Export to t&hwack...";
            this.btnExportThwack.UseVisualStyleBackColor = true;
            this.btnExportThwack.Click += new EventHandler(this.btnExportThwack_Click);
            // 
            // lblTransparency
            // 
            this.lblTransparency.AutoSize = true;
            this.lblTransparency.BackColor = System.Drawing.Color.Transparent;
            this.lblTransparency.ForeColor = System.Drawing.Color.White;
            this.lblTransparency.Location = new System.Drawing.Point(12, 205);
            this.lblTransparency.Name = "lblTransparency";
            this.lblTransparency.Size = new System.Drawing.Size(46, 13);
            this.lblTransparency.TabIndex = 13;
            this.lblTransparency.Text = "&Opacity:";
            // 
            // trackTransparency
            // 
            this.trackTransparency.AutoSize = false;
            this.trackTransparency.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(44)))), ((int)(((byte)(56)))));
            this.trackTransparency.LargeChange = 10;
            this.trackTransparency.Location = new System.Drawing.Point(117, 198);
            this.trackTransparency.Maximum = 100;
            this.trackTransparency.Minimum = 20;
            this.trackTransparency.Name = "trackTransparency";
            this.trackTransparency.Size = new System.Drawing.Size(303, 32);
            this.trackTransparency.SmallChange = 5;
            this.trackTransparency.TabIndex = 14;
            this.trackTransparency.TickFrequency = 10;
            this.trackTransparency.Value = 100;
            // 
            // chkTopMost
            // 
            this.chkTopMost.AutoSize = true;
            this.chkTopMost.BackColor = System.Drawing.Color.Transparent;
            this.chkTopMost.ForeColor = System.Drawing.Color.White;
            this.chkTopMost.Location = new System.Drawing.Point(15, 245);
            this.chkTopMost.Name = "chkTopMost";
            this.chkTopMost.Size = new System.Drawing.Size(92, 17);
            this.chkTopMost.TabIndex = 15;
            this.chkTopMost.Text = "Always on &top";
            this.chkTopMost.UseVisualStyleBackColor = false;
            // 
            // chkMinimizeOnStart
            // 
            this.chkMinimizeOnStart.AutoSize = true;
            this.chkMinimizeOnStart.BackColor = System.Drawing.Color.Transparent;
            this.chkMinimizeOnStart.ForeColor = System.Drawing.Color.White;
            this.chkMinimizeOnStart.Location = new System.Drawing.Point(15, 268);
            this.chkMinimizeOnStart.Name = "chkMinimizeOnStart";
            this.chkMinimizeOnStart.Size = new System.Drawing.Size(203, 17);
            this.chkMinimizeOnStart.TabIndex = 16;
            this.chkMinimizeOnStart.Text = "&Minimize to the system tray on start";
            this.chkMinimizeOnStart.UseVisualStyleBackColor = false;
            // 
            // chkWinStartup
            // 
            this.chkWinStartup.AutoSize = true;
            this.chkWinStartup.BackColor = System.Drawing.Color.Transparent;
            this.chkWinStartup.ForeColor = System.Drawing.Color.White;
            this.chkWinStartup.Location = new System.Drawing.Point(15, 291);
            this.chkWinStartup.Name = "chkWinStartup";
            this.chkWinStartup.Size = new System.Drawing.Size(152, 17);
            this.chkWinStartup.TabIndex = 17;
            this.chkWinStartup.Text = "Start when &Windows starts";
            this.chkWinStartup.UseVisualStyleBackColor = false;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.SystemColors.Control;
            this.btnOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnOK.Location = new System.Drawing.Point(264, 325);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 18;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnCancel.Location = new System.Drawing.Point(345, 325);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 19;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // configForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(44)))), ((int)(((byte)(56)))));
            this.BackgroundImage = WmiMonitor.Properties.Resources.background_settings;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(434, 362);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkWinStartup);
            this.Controls.Add(this.chkMinimizeOnStart);
            this.Controls.Add(this.chkTopMost);
            this.Controls.Add(this.trackTransparency);
            this.Controls.Add(this.lblTransparency);
            this.Controls.Add(this.btnExportThwack);
            this.Controls.Add(this.btnExportFile);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.lblMonitor);
            this.Controls.Add(this.lblMonitorCaption);
            this.Controls.Add(this.lblCredentialHint);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.cboHost);
            this.Controls.Add(this.lblHost);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "configForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Configuration Settings";
            ((System.ComponentModel.ISupportInitialize)(this.trackTransparency)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
