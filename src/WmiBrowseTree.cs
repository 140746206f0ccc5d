/*
 * Connects to root\cimv2 on a server, lists each class from a meta_class query as a top-level node
 * with its property names as children, and turns checked properties into WQL queries.
 * StartBrowsing resets all state and fills the tree, or hides it behind an error label when any
 * step throws. BeforeCheck blocks class nodes and lets a subscriber veto a new check, and
 * AfterCheck keeps SelectedWqlQueries in step with the check boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;
using System.Windows.Forms;

namespace WmiMonitor
{
    /// <summary>
    /// Lists the WMI classes of a server with their properties, in a tree with check boxes. Each
    /// checked property becomes a WQL query in SelectedWqlQueries. Only properties can be checked.
    /// </summary>
    public class WmiBrowseTree : UserControl
    {
        #region Designer Controls

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TreeView treeWmi;
        private System.Windows.Forms.Label lblError;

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
            this.treeWmi = new System.Windows.Forms.TreeView();
            this.lblError = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // treeWmi
            // 
            this.treeWmi.BackColor = System.Drawing.SystemColors.Window;
            this.treeWmi.CheckBoxes = true;
            this.treeWmi.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeWmi.ForeColor = System.Drawing.SystemColors.WindowText;
            this.treeWmi.HideSelection = false;
            this.treeWmi.Location = new System.Drawing.Point(0, 0);
            this.treeWmi.Name = "treeWmi";
            this.treeWmi.Size = new System.Drawing.Size(400, 300);
            this.treeWmi.Sorted = true;
            this.treeWmi.TabIndex = 0;
            this.treeWmi.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeWmi_BeforeCheck);
            this.treeWmi.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeWmi_AfterCheck);
            // 
            // lblError
            // 
            this.lblError.BackColor = System.Drawing.Color.Transparent;
            this.lblError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblError.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.lblError.Location = new System.Drawing.Point(0, 0);
            this.lblError.Name = "lblError";
            this.lblError.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.lblError.Size = new System.Drawing.Size(400, 300);
            this.lblError.TabIndex = 1;
            this.lblError.Visible = false;
            // 
            // WmiBrowseTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeWmi);
            this.Controls.Add(this.lblError);
            this.Name = "WmiBrowseTree";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);

        }

        #endregion

        #region Implementation

        /// <summary>
        /// Keyed by "Property (Class)", so a property of a given class has at most one entry
        /// however often it is checked.
        /// </summary>
        private Dictionary<string, string> _selectedWqlQueries = new Dictionary<string, string>();

        public WmiBrowseTree()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised before a property is checked. Cancelling it leaves the property unchecked.
        /// </summary>
        public event CancelEventHandler BeforeSelected;

        /// <summary>
        /// The checked properties: "Property (Class)" -> "SELECT Property FROM Class".
        /// </summary>
        public Dictionary<string, string> SelectedWqlQueries
        {
            get { return _selectedWqlQueries; }
        }

        /// <summary>
        /// Lists the classes of server with their properties, or the reason they can't be read.
        /// Any earlier list and selections are dropped.
        /// </summary>
        public void StartBrowsing(string server, ConnectionOptions options)
        {
            // Selections are cleared together with the nodes so the dictionary never holds queries
            // for properties no longer in the tree.
            _selectedWqlQueries.Clear();
            this.treeWmi.Nodes.Clear();
            this.lblError.Text = string.Empty;
            this.lblError.Visible = false;
            this.treeWmi.Visible = true;

            // FindForm returns null when the control is not yet on a form; WaitCursor accepts a
            // null form.
            using (WaitCursor waitCursor = new WaitCursor(this.FindForm()))
            {
                // BeginUpdate holds off redrawing while nodes are added; the finally block makes
                // EndUpdate run on success and failure alike.
                this.treeWmi.BeginUpdate();
                try
                {
                    // The path is built as \\server\root\cimv2; a server of "srv01" gives
                    // \\srv01\root\cimv2.
                    ManagementScope scope = new ManagementScope(string.Format(@"\\{0}\root\cimv2", server), options);
                    // Connecting up front makes an unreachable server or rejected login fail here
                    // and land in the catch below.
                    scope.Connect();
                    ObjectQuery query = new ObjectQuery("SELECT * FROM meta_class");
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    foreach (ManagementObject wmiClass in searcher.Get())
                    {
                        TreeNode classNode = new TreeNode(wmiClass["__CLASS"].ToString());
                        foreach (PropertyData property in wmiClass.Properties)
                        {
                            classNode.Nodes.Add(property.Name);
                        }
                        this.treeWmi.Nodes.Add(classNode);
                    }
                }
                catch (Exception ex)
                {
                    // Nodes added before the failure are removed so no partial tree remains behind
                    // the error label.
                    this.treeWmi.Nodes.Clear();
                    this.treeWmi.Visible = false;
                    this.lblError.Text = WmiExceptionHelper.GetUserFriendlyString(ex);
                    this.lblError.Visible = true;
                }
                finally
                {
                    this.treeWmi.EndUpdate();
                }
            }
        }

        private void treeWmi_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // Classes are only containers: a query is built from a property.
            if (e.Node.Parent == null)
            {
                e.Cancel = true;
                return;
            }
            // Only a move from unchecked to checked asks BeforeSelected, so unchecking is never
            // vetoed; with no subscriber the check goes ahead.
            if (!e.Node.Checked && BeforeSelected != null)
            {
                CancelEventArgs args = new CancelEventArgs();
                BeforeSelected(this, args);
                e.Cancel = args.Cancel;
            }
        }

        /// <summary>
        /// Class nodes cannot arrive checked because BeforeCheck cancels them, but the guard keeps
        /// the Parent.Text lookups below from failing on a root node.
        /// </summary>
        private void treeWmi_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Parent == null)
            {
                return;
            }
            string property = e.Node.Text;
            string wmiClass = e.Node.Parent.Text;
            string name = string.Format("{0} ({1})", property, wmiClass);
            if (e.Node.Checked)
            {
                // Checking FreeSpace under Win32_LogicalDisk stores "FreeSpace
                // (Win32_LogicalDisk)" mapped to "SELECT FreeSpace FROM Win32_LogicalDisk".
                _selectedWqlQueries[name] = string.Format("SELECT {0} FROM {1}", property, wmiClass);
            }
            else
            {
                // Remove on a key that is absent does nothing and does not throw.
                _selectedWqlQueries.Remove(name);
            }
        }

        #endregion
    }
}
