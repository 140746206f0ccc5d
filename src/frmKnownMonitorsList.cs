/*
 * A modal dialog that lists the templates in CurrentConfig.Instance.Templates and lets the user
 * pick one for the Action given to the constructor. The constructor sets the title and prompt for
 * that action. OK insists on a selection, then does the action's work: Delete removes the template
 * and saves the known templates, and ExportToFile asks for a path and writes the template there.
 * For the other actions OK just closes the form. The chosen template stays readable through
 * SelectedMonitor, and DialogResult tells whether the user confirmed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WmiMonitor
{
    public class frmKnownMonitorsList : Form
    {
        /// <summary>
        /// The action sets the title and prompt and decides what OK does. Only Delete and
        /// ExportToFile do work inside this form.
        /// </summary>
        public enum Action { Load, ExportToThwack, ExportToFile, Delete };

        private Action _action;

        private System.ComponentModel.IContainer components = null;
        private WmiMonitor.UIControls.KnownMonitorsList knownMonitorsList1;
        private Button btnOK;
        private Button btnCancel;

        public frmKnownMonitorsList(Action action, string selectedTemplateName)
        {
            // Cancel is the starting value, so closing the form in any other way reports Cancel.
            // Only a completed OK sets it to OK.
            DialogResult = DialogResult.Cancel;

            _action = action;
            InitializeComponent();

            knownMonitorsList1.BackColor = System.Drawing.Color.Transparent;

            if (_action == Action.Delete)
            {
                this.Text = "Delete Application Monitor";
                knownMonitorsList1.InitList("Select an application monitor to delete:", CurrentConfig.Instance.Templates, selectedTemplateName);
            }
            else if (_action == Action.ExportToThwack)
            {
                this.Text = "Export Application Monitor";
                knownMonitorsList1.InitList("Select an application monitor to export to Thwack:", CurrentConfig.Instance.Templates, selectedTemplateName);
            }
            else if (_action == Action.ExportToFile)
            {
                this.Text = "Export Application Monitor";
                knownMonitorsList1.InitList("Select an application monitor to export to file:", CurrentConfig.Instance.Templates, selectedTemplateName);
            }
            else
            {
                this.Text = "Load Application Monitor";
                knownMonitorsList1.InitList("Select an application monitor to load:", CurrentConfig.Instance.Templates, selectedTemplateName);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Returning here keeps the dialog open so the user can still pick a template.
            if (knownMonitorsList1.SelectedTemplate == null)
            {
                MessageBox.Show("You have not selected a monitor.", "Select Monitor", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (_action == Action.Delete)
            {
                if (knownMonitorsList1.SelectedTemplate != null && CurrentConfig.Instance.Templates.ContainsKey(knownMonitorsList1.SelectedTemplate.Name))
                {
                    // Templates are keyed by name. A name that is not in the dictionary is
                    // skipped, but the save below still runs.
                    CurrentConfig.Instance.Templates.Remove(knownMonitorsList1.SelectedTemplate.Name);
                }

                //Save our collected known (i.e. 'custom') templates to file!
                CurrentConfig.Instance.SaveKnownTemplates();
            }
            else if (_action == Action.ExportToFile)
            {
                // When the export is cancelled or fails, the return below leaves the form open
                // with DialogResult still Cancel.
                if (ExportToFile())
                {
                    MessageBox.Show(string.Format("Monitor '{0}' was successfully saved to file.", knownMonitorsList1.SelectedTemplate.Name),
                        "Save File Succeeded", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // don't close
                    return;
                }
            }

            // Setting OK before Close makes ShowDialog return OK to the caller.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Assigning DialogResult on a form shown modally closes it. The button's own
            // DialogResult is also Cancel.
            DialogResult = DialogResult.Cancel;
        }

        public ApplicationTemplate SelectedMonitor
        {
            get { return knownMonitorsList1.SelectedTemplate; }
        }


        /// <summary>
        /// Export the selected app monitor template to a file
        /// </summary>
        /// <returns>True if the save was a success, else false</returns>
        private bool ExportToFile()
        {
            ApplicationTemplate template = knownMonitorsList1.SelectedTemplate;

            if (template == null)
            {
                return false;
            }

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.CheckPathExists = true;
            dialog.OverwritePrompt = true;
            dialog.DefaultExt = ".apm-template";
            dialog.Filter = "APM Monitors (*.apm-template)|*.apm-template|XML files (*.xml)|*.xml|All files (*.*)|*.*";

            // The suggested path is the template name inside the user's Personal folder. For
            // example, a template named Web gives <Personal>\Web.
            string initialFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), template.Name);

            // Any exception from setting the initial directory or file name is ignored, and the
            // dialog opens without those presets.
            try
            {
                dialog.InitialDirectory = System.IO.Path.GetDirectoryName(initialFile);
                dialog.FileName = initialFile;
            }
            catch
            {
                // ignore
            }

            dialog.Title = "Save Application Monitor To File";

            DialogResult result = dialog.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                bool fileOk = false;

                // test writing to file
                System.IO.FileStream stream = null;

                try
                {
                    // Opening the chosen path for writing checks that it can be written before the
                    // template is saved. On failure the user sees the reason and the method
                    // returns false.
                    stream = System.IO.File.OpenWrite(dialog.FileName);
                    fileOk = true;
                }
                catch (Exception ex)
                {
                    fileOk = false;
                    MessageBox.Show(string.Format("Unable to overwrite file '{0}'.{1}{1}{2}", dialog.FileName, Environment.NewLine, ex.Message), "Failed to save monitor", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                finally
                {
                    if (stream != null)
                    {
                        // The stream is closed straight away so the file is not held open when the
                        // save routine writes to it.
                        stream.Close();
                    }
                }

                if (fileOk)
                {
                    // The save routine's result becomes this method's result, and btnOK_Click uses
                    // it to decide whether to close the form.
                    return ImportExportApmTemplates.SaveSingleApplicationTemplateToFile(template, dialog.FileName);
                }
            } // if proper file was selected to write template to

            // This line is reached when the user cancels the save dialog or the write test fails.
            return false;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmKnownMonitorsList));
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.knownMonitorsList1 = new WmiMonitor.UIControls.KnownMonitorsList();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new System.Drawing.Point(495, 294);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(576, 294);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // knownMonitorsList1
            // 
            this.knownMonitorsList1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.knownMonitorsList1.BackColor = System.Drawing.Color.Transparent;
            this.knownMonitorsList1.Location = new System.Drawing.Point(12, 5);
            this.knownMonitorsList1.Name = "knownMonitorsList1";
            this.knownMonitorsList1.Size = new System.Drawing.Size(639, 283);
            this.knownMonitorsList1.TabIndex = 0;
            // 
            // frmKnownMonitorsList
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = WmiMonitor.Properties.Resources.background_settings;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(663, 325);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.knownMonitorsList1);
            this.DoubleBuffered = true;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmKnownMonitorsList";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Application Monitors";
            this.ResumeLayout(false);
        }
    }
}
