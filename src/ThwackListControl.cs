/*
 * Lets a user pick one monitor template from a community RSS feed and stages it for import into a
 * WMI monitoring tool, as one page of a forward-navigating wizard. InitializeList downloads and
 * parses the feed into a static cache that all instances share, then fills the list view.
 * Selecting or checking a row shows its description in the embedded browser. When the wizard moves
 * forward, BeforeNavigateForeward downloads the checked template with the stored credentials,
 * strips non-WMI components, and reports pass or fail through the callback;
 * ApplicationTemplateToImport holds the result afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Web;

namespace WmiMonitor
{
	/// <summary>
	/// A hosting wizard calls InitializeList to fill the page, then BeforeNavigateForeward, then
	/// reads ApplicationTemplateToImport only after the callback has reported true.
	/// </summary>
	public class ThwackListControl : UserControl, IAsynchronousNavigateForewardPanel
	{
		private const string HTML_EMPTY = "<html><head><title></title></head><body></body>";
		private const string HTML_HEAD = "<html><head><title></title></head><body><font face=\"Arial\" size=1>";
		private const string HTML_TAIL = "</font></body>";
		private const string PANEL_DESCRIPTION = @"Thwack is the online community site for ValteMex users. Only the WMI monitors contained in each application monitor will work in this free tool. Select any monitors to import and apply to {0}.";
		private const int MAX_LINES = 15;

		/// <summary>
		/// MinValue makes the first InitializeList call in the process always download, because the
		/// elapsed time is far above CACHE_AGEOUT.
		/// </summary>
		private static DateTime _lastCacheUpdate = DateTime.MinValue;
		/// <summary>
		/// Cache lifetime shared by every instance: a second control opened within one minute
		/// reuses _list instead of downloading again.
		/// </summary>
		private static TimeSpan CACHE_AGEOUT = TimeSpan.FromMinutes(1);
		/// <summary>
		/// Static, so the parsed feed outlives any single control; InitializeList clears it before
		/// each refresh, so entries are never duplicated.
		/// </summary>
		private static List<ThwackItem> _list = new List<ThwackItem>();

		private string _serverName = string.Empty;
		/// <summary>
		/// Stays true until the first InitializeList finishes, so listView1_ItemChecked ignores
		/// check events raised while the list is being built.
		/// </summary>
		private bool _loading = true;

		//delegates
		private NavigateForewardDelegate _navigateForewardCallback;

		//private vars
		private ApplicationTemplate _templateToImport = null;
		/// <summary>
		/// Index of the column last clicked; starts at 0, so the first click on the Monitor column
		/// flips the order instead of resetting it to ascending.
		/// </summary>
		private int _sortColumn;

		//controls
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.WebBrowser webBrowser1;
		private System.Windows.Forms.Button btnCredential;
		private System.Windows.Forms.Button btnClearSelection;
		private System.Windows.Forms.LinkLabel lnkThwack;

		/// <summary>
		/// Disposes the designer container along with the control when disposing is true; on the
		/// finalizer path only the base class runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: a list on the left and a browser preview on the right of a split
		/// container, with the description link above them. The column headers set here are
		/// replaced in the constructor. The clear-selection button starts hidden, and LinkArea(0,
		/// 6) makes only the first six characters of the description clickable.
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.btnCredential = new System.Windows.Forms.Button();
			this.btnClearSelection = new System.Windows.Forms.Button();
			this.lnkThwack = new System.Windows.Forms.LinkLabel();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer1.Location = new System.Drawing.Point(5, 48);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.listView1);
			this.splitContainer1.Panel1MinSize = 100;
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.webBrowser1);
			this.splitContainer1.Panel2MinSize = 100;
			this.splitContainer1.Size = new System.Drawing.Size(697, 264);
			this.splitContainer1.SplitterDistance = 370;
			this.splitContainer1.TabIndex = 1;
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2,
				this.columnHeader3});
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.ForeColor = System.Drawing.Color.Black;
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(368, 262);
			this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listView1.TabIndex = 0;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView1_ItemChecked);
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			this.listView1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView1_ItemCheck);
			this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Monitor";
			this.columnHeader1.Width = 138;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Author";
			this.columnHeader2.Width = 108;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Publication";
			this.columnHeader3.Width = 107;
			// 
			// webBrowser1
			// 
			this.webBrowser1.AllowNavigation = false;
			this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
			this.webBrowser1.Location = new System.Drawing.Point(0, 0);
			this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.ScriptErrorsSuppressed = true;
			this.webBrowser1.Size = new System.Drawing.Size(321, 262);
			this.webBrowser1.TabIndex = 0;
			// 
			// btnCredential
			// 
			this.btnCredential.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCredential.Location = new System.Drawing.Point(6, 318);
			this.btnCredential.Name = "btnCredential";
			this.btnCredential.Size = new System.Drawing.Size(130, 23);
			this.btnCredential.TabIndex = 1;
			this.btnCredential.Text = "Change &Credentials...";
			this.btnCredential.UseVisualStyleBackColor = true;
			this.btnCredential.Click += new System.EventHandler(this.btnCredential_Click);
			// 
			// btnClearSelection
			// 
			this.btnClearSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnClearSelection.Location = new System.Drawing.Point(142, 318);
			this.btnClearSelection.Name = "btnClearSelection";
			this.btnClearSelection.Size = new System.Drawing.Size(130, 23);
			this.btnClearSelection.TabIndex = 2;
			this.btnClearSelection.Text = "Clear &all selections";
			this.btnClearSelection.UseVisualStyleBackColor = true;
			this.btnClearSelection.Visible = false;
			this.btnClearSelection.Click += new System.EventHandler(this.btnClearSelection_Click);
			// 
			// lnkThwack
			// 
			this.lnkThwack.ActiveLinkColor = System.Drawing.Color.WhiteSmoke;
			this.lnkThwack.DisabledLinkColor = System.Drawing.Color.WhiteSmoke;
			this.lnkThwack.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.lnkThwack.LinkArea = new System.Windows.Forms.LinkArea(0, 6);
			this.lnkThwack.LinkColor = System.Drawing.Color.WhiteSmoke;
			this.lnkThwack.Location = new System.Drawing.Point(3, 5);
			this.lnkThwack.Name = "lnkThwack";
			this.lnkThwack.Size = new System.Drawing.Size(698, 36);
			this.lnkThwack.TabIndex = 0;
			this.lnkThwack.TabStop = true;
			this.lnkThwack.Text = "thwack is the online community site for ValteMex users. Only the WMI monitors contained in each application monitor will work in this free tool. Select any monitors to import and apply to {0}.";
			this.lnkThwack.UseCompatibleTextRendering = true;
			this.lnkThwack.VisitedLinkColor = System.Drawing.Color.WhiteSmoke;
			this.lnkThwack.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkThwack_LinkClicked);
			// 
			// ThwackListControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lnkThwack);
			this.Controls.Add(this.btnClearSelection);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.btnCredential);
			this.Name = "ThwackListControl";
			this.Size = new System.Drawing.Size(708, 353);
			this.Load += new System.EventHandler(this.ThwackListControl_Load);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Creates the control with no callback; one can be supplied later through
		/// ValidationCallback.
		/// </summary>
		public ThwackListControl()
			: this(null)
		{

		}
		public ThwackListControl(NavigateForewardDelegate navigateForewardCallback)
		{
			_navigateForewardCallback = navigateForewardCallback;
			
			// The designer columns are cleared and rebuilt here. A width of -2 makes the last
			// column size itself to its header text.
			InitializeComponent();
			this.listView1.Columns.Clear();
			this.listView1.Columns.Add("Monitor", 200, HorizontalAlignment.Left);
			this.listView1.Columns.Add("Author", 100, HorizontalAlignment.Left);
			this.listView1.Columns.Add("Publication Date", -2, HorizontalAlignment.Left);
			this.listView1.View = View.Details;
			this.listView1.ShowItemToolTips = true;
			// Checkboxes mark the template to import, while MultiSelect false keeps the preview
			// tied to a single selected row.
			this.listView1.CheckBoxes = true;
			this.listView1.MultiSelect = false;
			this.webBrowser1.DocumentText = HTML_EMPTY;
			// _serverName is still empty at this point, so the text reads "apply to ." until
			// ServerName is set.
			this.lnkThwack.Text = string.Format(PANEL_DESCRIPTION, _serverName);
			this.btnCredential.BackColor = SystemColors.Control;
			this.btnClearSelection.BackColor = SystemColors.Control;
		}

		public NavigateForewardDelegate ValidationCallback
		{
			set
			{
				_navigateForewardCallback = value;
			}
		}
		public string ServerName
		{
			get
			{
				return this._serverName;
			}
			set
			{
				this._serverName = value;
				// Reformats the description every time the server name changes, keeping the label
				// in step with the target server.
				this.lnkThwack.Text = string.Format(PANEL_DESCRIPTION, this._serverName);
			}
		}
		public ApplicationTemplate ApplicationTemplateToImport
		{
			get
			{
				return this._templateToImport;
			}
		}
		//------------------------------------------------
		private void ThwackListControl_Load(object sender, EventArgs e)
		{

		}
		//------------------------------------------------
		/// <summary>
		/// Perform a thwack list download and refresh the list if necessary.
		/// </summary>
		public void InitializeList()
		{
			// The cache is refreshed only when it is older than one minute. Otherwise the list is
			// rebuilt from the cached items. Because LoadListFromThwack catches its own errors, a
			// failed download still stamps the cache time, and an empty list is reused until it
			// ages out.
			using (WaitCursor waitCursor = new WaitCursor(this.FindForm()))
			{
				try
				{
					TimeSpan elapsed = DateTime.Now - _lastCacheUpdate;
					if (elapsed.TotalMilliseconds > ThwackListControl.CACHE_AGEOUT.TotalMilliseconds)
					{
						ThwackListControl._list.Clear();
						LoadListFromThwack();
						ThwackListControl._lastCacheUpdate = DateTime.Now;
					}
					LoadTheList();
				}
				catch (Exception exp)
				{
					MessageBox.Show("Failed to load the monitors.\r\n" + exp.Message);
				}
			}
			// Set after the first fill, so user check clicks from now on also select their row.
			this._loading = false;
		}
		//------------------------------------------------
		private void LoadTheList()
		{
			using (WaitCursor waitCursor = new WaitCursor(this.FindForm()))
			{
				// Rebuilds every row from the shared cache, and each row's Tag keeps its
				// ThwackItem for the preview and the download step.
				this.listView1.Items.Clear();
				ListViewItem item;
				foreach (ThwackItem thwackInfo in ThwackListControl._list)
				{
					item = new ListViewItem();
					item.Checked = false;
					item.Text = thwackInfo.Title;
					item.SubItems.Add(thwackInfo.Author);
					item.SubItems.Add(thwackInfo.PubDate.ToUniversalTime().ToString());
					item.ToolTipText = thwackInfo.Tooltip;
					item.Tag = thwackInfo;
					listView1.Items.Add(item);
				}
				// The handler uses neither argument, so null is fine here; after Clear nothing is
				// selected, so the preview is left as it was.
				listView1_SelectedIndexChanged(null, null);
			}
		}
		//------------------------------------------------
		private enum WmiCheck
		{
			NoneFound = 0,
			SomeFound = 1,
			AllWmi = 2
		}
		//------------------------------------------------
		private WmiCheck CheckForWMI(ApplicationTemplate at)
		{
			WmiCheck result = WmiCheck.NoneFound;
			if (at != null)
			{
				List<ComponentTemplate> deletedItems = new List<ComponentTemplate>();
				foreach (ComponentTemplate tmplt in at.ComponentTemplates)
				{
					if (tmplt.Type == ComponentType.WmiPerformanceCounter)
					{
						continue;
					}
					deletedItems.Add(tmplt);
				}
				if (deletedItems.Count <= 0)
				{
					result = WmiCheck.AllWmi;
				}
				else if (deletedItems.Count == at.ComponentTemplates.Count)
				{
					result = WmiCheck.NoneFound;
				}
				else
				{
					result = WmiCheck.SomeFound;
					// we have to delete them outside the enumeration
					foreach (ComponentTemplate tmplt in deletedItems)
					{
						// Deleting happens in a second loop because removing items from
						// ComponentTemplates while the first foreach enumerates it would
						// invalidate that enumeration.
						at.DeleteComponentTemplate(tmplt);
					}
				}
			}
			return result;
		}
		//------------------------------------------------
		/// <summary>
		/// Download the monitor XML from theThwack.
		/// </summary>
		private void LoadListFromThwack()
		{
			// Fetches the feed as text, then parses it in a separate try, so network failures and
			// XML failures get different messages.
			XmlDocument doc = null;
			XmlNodeList nodeList = null;
			Stream resultsStream = null;
			StreamReader sr = null;
			string filestring = string.Empty;
			try
			{
				WebRequest req;
				WebResponse rsp;
				string url = CurrentConfig.Instance.ThwackFeedUrl;
				url = HttpUtility.UrlPathEncode(url);
				req = WebRequest.Create(url);
				req.Proxy = WebRequest.DefaultWebProxy;
				rsp = req.GetResponse();
				resultsStream = rsp.GetResponseStream();
				sr = new StreamReader(resultsStream);
				filestring = sr.ReadToEnd();
			}
			catch (WebException we)
			{
				// Only errors that carry an HTTP response are reported and returned here. Without
				// a response, execution continues with an empty filestring, LoadXml then throws,
				// and the second catch reports it if the cache is still empty.
				HttpWebResponse response = we.Response as HttpWebResponse;
				if (response != null)
				{
					MessageBox.Show(string.Format("Unable to download list of monitors from thwack.  The server returned the following error information:\r\n\r\nStatus Code {0} - {1}",
						(int)response.StatusCode, response.StatusCode), "Error downloading...", MessageBoxButtons.OK, MessageBoxIcon.Error);
					response.Close();
					return;
				}
			}
			catch (Exception)
			{
				MessageBox.Show("Unable to get list of monitors from thwack. Please verify you are able to connect to: http://community.example.", "Import Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
            finally
			{
				if (sr != null) sr.Close();
				if (resultsStream != null) resultsStream.Close();
			}
			try
			{
				doc = new XmlDocument();
				// A null resolver stops LoadXml from fetching external DTDs or entities that the
				// downloaded text refers to.
				doc.XmlResolver = null;
				doc.LoadXml(filestring);
				nodeList = doc.SelectNodes("//channel/item");
				ThwackItem item;
				XmlNode node;
				foreach (XmlNode rule in nodeList)
				{
					item = new ThwackItem();
					node = rule.SelectSingleNode("./title");
					if (node != null)
					{
						item.Title = node.InnerText;
					}
					node = rule.SelectSingleNode("./link");
					if (node != null)
					{
						item.Link = node.InnerText;
					}
					node = rule.SelectSingleNode("./pubdate");
					if (node != null)
					{
						item.SetPublicationDateFromString(node.InnerText);
					}
					node = rule.SelectSingleNode("./creator");
					if (node != null)
					{
						item.Author = node.InnerText;
					}
					node = rule.SelectSingleNode("./downloads");
					if (node != null)
					{
						item.Downloads = node.InnerText;
					}
					node = rule.SelectSingleNode("./views");
					if (node != null)
					{
						item.Views = node.InnerText;
					}
					node = rule.SelectSingleNode("./enclosure");
					if (node != null)
					{
						XmlElement element = node as XmlElement;
						if (element != null)
						{
							if (element.HasAttribute("url"))
							{
								item.EnclosureUrl = element.GetAttribute("url");
							}
							if (element.HasAttribute("length"))
							{
								item.EnclosureSize = element.GetAttribute("length");
							}
						}
					}
					node = rule.SelectSingleNode("./description");
					if (node != null)
					{
						item.Description = node.InnerText;
					}
					node = rule.SelectSingleNode("./downloadid");
					if (node != null)
					{
						// A missing or non-numeric downloadid leaves FileID at the ThwackItem
						// default, and that value is later posted as the file to download.
						int fileID = 0;
						if (int.TryParse(node.InnerText, out fileID))
						{
							item.FileID = fileID;
						}
					}
					// Entries lacking a link, title, enclosure size or enclosure URL are dropped,
					// so the list shows only downloadable items.
					if (!string.IsNullOrEmpty(item.Link) &&
						!string.IsNullOrEmpty(item.Title) &&
						!string.IsNullOrEmpty(item.EnclosureSize) &&
						!string.IsNullOrEmpty(item.EnclosureUrl))
					{
						ThwackListControl._list.Add(item);
					}
				}
			}
			catch (Exception)
			{
				// A parse error partway through keeps the items already added and stays silent; a
				// message appears only when nothing was loaded.
				if (ThwackListControl._list.Count <= 0)
				{
					MessageBox.Show("An error occured reading the list of monitors returned from thwack.", "Import Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}
		//--------------------------------
		/// <summary>
		/// Returns the list of application monitors for the given fileID
		/// </summary>
		/// <param name="fileID">url encoded fileid to return the AMT from.</param>
		private HttpStatusCode DownloadApmTemplateFromThwack(string fileID, out List<ApplicationTemplate> list, ref Exception exp)
		{
			list = null;
			HttpStatusCode result = HttpStatusCode.OK;

			WebResponse resp = null;
			Stream resultsStream = null;
			StreamReader sr = null;
			try
			{
				ASCIIEncoding encoding = new ASCIIEncoding();
				// Username and password are URL-encoded; the file id is only trimmed, as the
				// caller passes a number.
				string postData = string.Format("Username={0}&Password={1}&fileid={2}", HttpUtility.UrlEncode(CurrentConfig.Instance.ThwackUsername), HttpUtility.UrlEncode(CurrentConfig.Instance.ThwackPassword), fileID.Trim());
				byte[] data = encoding.GetBytes(postData);

				// build the download url
				string url = CurrentConfig.Instance.ThwackDownloadUrl;
				url = HttpUtility.UrlPathEncode(url);
				// Open the request
				WebRequest req = WebRequest.Create(url);
				req.Proxy = WebRequest.DefaultWebProxy;
				req.Method = "POST";
				req.ContentType = "application/x-www-form-urlencoded";
				req.ContentLength = data.Length;

				// Get the request stream
				Stream reqStream = req.GetRequestStream();
				// Write input bytes
				reqStream.Write(data, 0, data.Length);
				// The body has to be fully written and closed before GetResponse sends the
				// request.
				reqStream.Close();

				// retrieve results of POST
				resp = req.GetResponse();
				HttpWebResponse httpWebResponse = resp as HttpWebResponse;
				if (httpWebResponse != null)
				{
					result = httpWebResponse.StatusCode;
				}
				resultsStream = resp.GetResponseStream();
				sr = new StreamReader(resultsStream);
				// The importer reads the raw response stream directly; the reader wraps the same
				// stream, so closing it in finally also releases the response body.
				list = ImportExportApmTemplates.ApplicationTemplateImportFromXmlStream(resultsStream);
				sr.ReadToEnd();
			}
			catch (WebException e)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response != null)
				{
					result = response.StatusCode;
					response.Close();
				}
			}
			catch (InvalidDataException dataExp)
			{
				exp = dataExp;
			}
			catch (Exception)
			{
				result = HttpStatusCode.InternalServerError;
			}
			finally
			{
				if (sr != null)
					sr.Close();
				if (resultsStream != null)
					resultsStream.Close();
			}

			return result;
		}
		//----------------------------------
		private void btnCredential_Click(object sender, EventArgs e)
		{
			frmThwackCredentials dlg = new frmThwackCredentials();
			dlg.ShowDialog();
		}
		//------------------------------------------
		private void listView1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.listView1.SelectedItems != null && this.listView1.SelectedItems.Count == 1)
			{
				ThwackItem info = this.listView1.SelectedItems[0].Tag as ThwackItem;
				// Without a browser engine there is no document, and the preview is skipped.
				if (info != null && webBrowser1.Document != null)
				{
					// OpenNew replaces the previous preview instead of appending to it.
					webBrowser1.Document.OpenNew(false);
					string fileIdHtml = string.Format("<p>fileid={0}</p>", info.FileID);
					// The feed's text is encoded, so markup in it shows as text and never runs.
					string html = string.Format("{0}{1}{3}{2}", HTML_HEAD, HttpUtility.HtmlEncode(info.UnformattedDescription.Trim().Length > 0 ? info.UnformattedDescription : info.Title), HTML_TAIL, fileIdHtml);
					webBrowser1.Document.Write(html);
				}
			}
		}
		private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Clicking a new column starts ascending; clicking the current column again flips the
			// direction.
			if (e.Column != _sortColumn)
			{
				// Set the sort column to the new column.
				_sortColumn = e.Column;
				// Set the sort order to ascending by default.
				this.listView1.Sorting = SortOrder.Ascending;
			}
			else
			{
				// Determine what the last sort order was and change it.
				if (this.listView1.Sorting == SortOrder.Ascending)
					this.listView1.Sorting = SortOrder.Descending;
				else
					this.listView1.Sorting = SortOrder.Ascending;
			}

			// Call the sort method to manually sort.
			this.listView1.Sort();
			// Set the ListViewItemSorter property to a new ListViewItemComparer
			// object.
			this.listView1.ListViewItemSorter = new ListViewItemComparer(e.Column,
					listView1.Sorting);
		}
		//--------------------------------------
		private void lnkThwack_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("http://community.example");
		}
		//--------------------------------------
		private void btnClearSelection_Click(object sender, EventArgs e)
		{
			// Unchecking raises ItemCheck and ItemChecked for each row; only Checked transitions
			// take action in ItemCheck, so this loop causes no re-checking.
			foreach (ListViewItem item in listView1.Items)
			{
				item.Checked = false;
			}
		}
		//--------------------------------------
		// we cant download final application monitor (apm) before the user proceeds to the done page because we dont have
		// login information required to successfully download.  We store this task for until we move forward.
		public void BeforeNavigateForeward()
		{
			using (WaitCursor waitCursor = new WaitCursor(this.FindForm()))
			{
				if (this.listView1.CheckedItems.Count <= 0)
				{
					MessageBox.Show(this, "You must select one or more valid templates for import to proceed.", "Import Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					NotifyCallerOfTestResult(false);
					return;
				}
				if (CurrentConfig.Instance.ThwackUsername == null || CurrentConfig.Instance.ThwackUsername.Length <= 0)
				{
					btnCredential_Click(this, EventArgs.Empty);
				}
				//----------
				ListViewItem item = listView1.CheckedItems[0];
				ThwackItem thwack = null;
				ApplicationTemplate apm = null;
				if (item != null)
				{
					thwack = item.Tag as ThwackItem;
					if (thwack != null)
					{
						List<ApplicationTemplate> list = null;
						Exception exp = null;
						HttpStatusCode status = this.DownloadApmTemplateFromThwack(thwack.FileID.ToString(), out list, ref exp);
						// An empty result is explained by priority: a 401 means bad credentials,
						// an InvalidDataException means an unsupported format, and anything else
						// shows the numeric and named status.
						if (list == null || list.Count <= 0 || list[0] == null)
						{
							if (status == HttpStatusCode.Unauthorized)
							{
								MessageBox.Show(this, string.Format("Unable to download '{0}'. Please ensure your thwack credentials have been entered correctly.", thwack.Title), "Import Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
							else if ((exp != null) && (exp is InvalidDataException))
							{
								MessageBox.Show(this, string.Format("Template '{0}' is not supported", thwack.Title), "Import Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
							else
							{
								MessageBox.Show(this, string.Format("Unable to download '{0}' due to an error or communications failure.\r\n\r\nStatus Code ({1} - {2}) was returned from the server.", thwack.Title, (int)status, status), "Import Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
							NotifyCallerOfTestResult(false);
							return;
						}
						// Only the first template in the downloaded list is imported.
						apm = list[0];
					}
				}
				// May remove the non-WMI components from apm before the user is asked, so
				// declining leaves the template already stripped but not stored.
				WmiCheck result = this.CheckForWMI(apm);
				if (result == WmiCheck.NoneFound)
				{
					MessageBox.Show(this, string.Format("Application monitor '{0}' does not contain any WMI counters.", thwack.Title), "Import Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					NotifyCallerOfTestResult(false);
					return;
				}
				else if (result == WmiCheck.SomeFound)
				{
					DialogResult res = MessageBox.Show(this, string.Format("Application monitor '{0}' contains non-WMI queries that will be stripped from the monitor during import. Do you wish to proceed importing this application monitor?", thwack.Title), "Import Monitor", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (res == DialogResult.No)
					{
						NotifyCallerOfTestResult(false);
						return;
					}
				}
				// Stored only after every check has passed, so the property reflects the last
				// accepted download.
				this._templateToImport = apm;
				if (this._templateToImport == null)
				{
					MessageBox.Show(this, "You must select one or more valid templates for import to proceed.", "Import Monitor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					NotifyCallerOfTestResult(false);
					return;
				}
				NotifyCallerOfTestResult(true);
			}
		}
		private void NotifyCallerOfTestResult(bool testPassed)
		{
			// Without a callback, the pass or fail result is dropped and the wizard is never told.
			if (_navigateForewardCallback != null)
				_navigateForewardCallback(testPassed);
		}

		private void listView1_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck fires before the new state is applied, so CheckedItems does not yet
			// include this row. Clearing the others leaves exactly one checked item once the
			// change completes.
			if (e.NewValue == CheckState.Checked)
			{
				foreach (ListViewItem checkedItem in this.listView1.CheckedItems)
				{
					checkedItem.Checked = false;
				}
			}
		}

		private void listView1_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// During the first load, check changes from building the rows must not move the
			// selection.
			if (e.Item == null || _loading == true)
				return;

			// Selecting the row just checked or unchecked moves the single selection to it and so
			// refreshes the preview through SelectedIndexChanged.
			e.Item.Selected = true;
		}
	}
}
