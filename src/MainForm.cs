/*
 * Runs the main monitoring window. It starts a WMI poller for the configured host, turns each poll
 * result into display rows inside a query panel, and shows the worst status in a header picture
 * and in the tray icon. Load either runs first-time setup or reloads saved settings, templates and
 * credentials, then creates the poller and starts polling. The configuration dialog and host
 * resets stop the poller, reset the panels and start it again. Poll results and errors arrive
 * through the OnWmiReady and OnPollerError callbacks, which switch the loading, error and query
 * panels and then resize the window to fit its visible content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Management;
using WmiMonitor.UIControls;
using Microsoft.Win32;
using WmiMonitor.Properties;

namespace WmiMonitor
{
    /// <summary>
    /// Main window. Its shared state is the poller, the list of query panels and the map of display
    /// rows by query key. Each event handler reads or replaces this state on the form's thread,
    /// except ResolveServerName, which runs on a pool thread.
    /// </summary>
    class MainForm : FreeToolForm
    {
        #region Form Controls

        private System.ComponentModel.IContainer components;
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem exitToolStripMenuItem;
        private Label addrLabel;
        private PictureBox globalstatusPic;        
        private DoubleBufferPanel maincontentPanel;
        private DoubleBufferPanel maincontentWrapper;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem editConfigurationToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem restoreMenuItem;
        private ErrorProvider exerrorProvider;
        private DoubleBufferPanel headerPanel;
        private FreeToolImageButton minimizeButton;
        private FreeToolImageButton settingsButton;
        private FreeToolImageButton closeButton;
        private FreeToolImageButton helpButton;
        private DoubleBufferPanel footerPanel;
        private FreeToolImageButton mktButton;
        private Infragistics.Win.UltraWinScrollBar.UltraScrollBar ultraScrollBar;
        private DoubleBufferPanel errorPanel;
        private Label errorLabel;
        private PictureBox errorImage;
        private DoubleBufferPanel loadingPanel;
        private Label loadingLabel;
        private PictureBox loadingImage;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem topMosttoolStripMenuItem;
        private ToolStripMenuItem minimizeOnStartToolStripMenuItem;
        private ToolStripMenuItem startupMenuItem;
        private FreeToolImageButton upsellOrionButton;
        /// <summary>
        /// Stays null until mainFrm_Load creates it. This is why Stop calls are guarded by a null
        /// check.
        /// </summary>
        private WMIPoller poller;

        #endregion

        #region Implementation

        /// <summary>
        /// Holds the query panels that are docked into maincontentPanel. HidePanels, ShowPanels,
        /// ResetHost and UpdateGlobalStatus all walk this list. The constructor adds one entry.
        /// </summary>
        List<BaseQueryType> _queryTypes;
        // vendor specific query type
        WmiQueryType _wmiQuery;
        /// <summary>
        /// Written by ResolveServerName on a thread-pool thread. It holds the pending reverse
        /// lookup for an address typed as an IP.
        /// </summary>
        IAsyncResult _dnsAsyncResult;
        /// <summary>
        /// Set only by the Exit menu item. A cancelled configuration dialog checks it before
        /// restarting the poller, so polling is not revived while the application is shutting down.
        /// </summary>
        bool _pendingStop;
        /// <summary>
        /// True while the window must stay hidden. This applies when the app starts in the tray.
        /// mainFrm_VisibleChanged turns any show back to hidden until restoreMenuItem_Click or the
        /// first-run path clears the flag.
        /// </summary>
        bool stayHidden;
        /// <summary>
        /// Maps a query key from the template to its display row. The next poll then updates the
        /// existing row instead of adding a duplicate. ResetHost clears it so that rows for a new
        /// host are built fresh.
        /// </summary>
        Dictionary<string, QueryDisplayItem> _queryDisplayMap = new Dictionary<string, QueryDisplayItem>();

        /// <summary>
        /// Disposing the designer container also releases the tray icon, the context menu and the
        /// error provider that were created with it. Without this, the tray icon can outlive the
        /// form.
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
        /// Builds the controls. The settings1 instance bound to addrLabel is a separate object from
        /// settings.Default, so its empty HostAddr is only a starting value; SetAddrLabel later
        /// sets the label text directly. The Checked values given here for the always-on-top and
        /// minimize items are replaced by SetupContextMenuOptions during Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            global::WmiMonitor.settings settings1 = new global::WmiMonitor.settings();
            Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook1 = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.restoreMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topMosttoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.minimizeOnStartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.exerrorProvider = new ErrorProvider(this.components);
            this.maincontentPanel = new WmiMonitor.DoubleBufferPanel();
            this.loadingPanel = new WmiMonitor.DoubleBufferPanel();
            this.loadingLabel = new System.Windows.Forms.Label();
            this.loadingImage = new System.Windows.Forms.PictureBox();
            this.errorPanel = new WmiMonitor.DoubleBufferPanel();
            this.errorLabel = new System.Windows.Forms.Label();
            this.errorImage = new System.Windows.Forms.PictureBox();
            this.headerPanel = new WmiMonitor.DoubleBufferPanel();
            this.upsellOrionButton = new WmiMonitor.FreeToolImageButton();
            this.addrLabel = new Label();
            this.globalstatusPic = new PictureBox();
            this.maincontentWrapper = new WmiMonitor.DoubleBufferPanel();
            this.ultraScrollBar = new Infragistics.Win.UltraWinScrollBar.UltraScrollBar();
            this.settingsButton = new WmiMonitor.FreeToolImageButton();
            this.minimizeButton = new WmiMonitor.FreeToolImageButton();
            this.closeButton = new WmiMonitor.FreeToolImageButton();
            this.helpButton = new WmiMonitor.FreeToolImageButton();
            this.footerPanel = new WmiMonitor.DoubleBufferPanel();
            this.mktButton = new WmiMonitor.FreeToolImageButton();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.exerrorProvider)).BeginInit();
            this.maincontentPanel.SuspendLayout();
            this.loadingPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingImage)).BeginInit();
            this.errorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorImage)).BeginInit();
            this.headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upsellOrionButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.globalstatusPic)).BeginInit();
            this.maincontentWrapper.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraScrollBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.minimizeButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpButton)).BeginInit();
            this.footerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mktButton)).BeginInit();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "ValteMex WMI Monitor";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.restoreMenuItem,
            this.toolStripSeparator1,
            this.optionsToolStripMenuItem,
            this.editConfigurationToolStripMenuItem,
            this.aboutToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(258, 126);
            // 
            // restoreMenuItem
            // 
            this.restoreMenuItem.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.restoreMenuItem.Name = "restoreMenuItem";
            this.restoreMenuItem.Size = new System.Drawing.Size(257, 22);
            this.restoreMenuItem.Text = "Show ValteMex WMI Monitor";
            this.restoreMenuItem.Click += new System.EventHandler(this.restoreMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(254, 6);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.topMosttoolStripMenuItem,
            this.minimizeOnStartToolStripMenuItem,
            this.startupMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.optionsToolStripMenuItem.Text = "&Options";
            // 
            // topMosttoolStripMenuItem
            // 
            this.topMosttoolStripMenuItem.Checked = true;
            this.topMosttoolStripMenuItem.CheckOnClick = true;
            this.topMosttoolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.topMosttoolStripMenuItem.Name = "topMosttoolStripMenuItem";
            this.topMosttoolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.topMosttoolStripMenuItem.Text = "&Always on Top";
            this.topMosttoolStripMenuItem.CheckedChanged += new System.EventHandler(this.topMosttoolStripMenuItem_CheckedChanged);
            // 
            // minimizeOnStartToolStripMenuItem
            // 
            this.minimizeOnStartToolStripMenuItem.Checked = true;
            this.minimizeOnStartToolStripMenuItem.CheckOnClick = true;
            this.minimizeOnStartToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.minimizeOnStartToolStripMenuItem.Name = "minimizeOnStartToolStripMenuItem";
            this.minimizeOnStartToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.minimizeOnStartToolStripMenuItem.Text = "&Minimize on Start";
            this.minimizeOnStartToolStripMenuItem.CheckedChanged += new System.EventHandler(this.minimizeOnStartToolStripMenuItem_CheckedChanged);
            // 
            // startupMenuItem
            // 
            this.startupMenuItem.Checked = global::WmiMonitor.settings.Default.WinStartup;
            this.startupMenuItem.CheckOnClick = true;
            this.startupMenuItem.Name = "startupMenuItem";
            this.startupMenuItem.Size = new System.Drawing.Size(218, 22);
            this.startupMenuItem.Text = "Start When Windows Starts";
            this.startupMenuItem.CheckedChanged += new System.EventHandler(this.startupMenuItem_CheckedChanged);
            // 
            // editConfigurationToolStripMenuItem
            // 
            this.editConfigurationToolStripMenuItem.Name = "editConfigurationToolStripMenuItem";
            this.editConfigurationToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.editConfigurationToolStripMenuItem.Text = "Edit configuration settings …";
            this.editConfigurationToolStripMenuItem.Click += new System.EventHandler(this.editConfigurationToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.aboutToolStripMenuItem.Text = "About ValteMex WMI Monitor...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(254, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.exitToolStripMenuItem.Text = "&Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // exerrorProvider
            // 
            this.exerrorProvider.ContainerControl = this;
            // 
            // maincontentPanel
            // 
            this.maincontentPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.maincontentPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(171)))), ((int)(((byte)(209)))));
            this.maincontentPanel.BackgroundImage = global::WmiMonitor.Properties.Resources.inner_background_middle;
            this.maincontentPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.maincontentPanel.Controls.Add(this.loadingPanel);
            this.maincontentPanel.Controls.Add(this.errorPanel);
            this.maincontentPanel.Controls.Add(this.headerPanel);
            this.maincontentPanel.Location = new System.Drawing.Point(0, 0);
            this.maincontentPanel.Margin = new System.Windows.Forms.Padding(0);
            this.maincontentPanel.Name = "maincontentPanel";
            this.maincontentPanel.Size = new System.Drawing.Size(370, 271);
            this.maincontentPanel.TabIndex = 56;
            // 
            // loadingPanel
            // 
            this.loadingPanel.BackColor = System.Drawing.Color.Transparent;
            this.loadingPanel.Controls.Add(this.loadingLabel);
            this.loadingPanel.Controls.Add(this.loadingImage);
            this.loadingPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.loadingPanel.Location = new System.Drawing.Point(0, 109);
            this.loadingPanel.Name = "loadingPanel";
            this.loadingPanel.Padding = new System.Windows.Forms.Padding(8, 13, 8, 8);
            this.loadingPanel.Size = new System.Drawing.Size(370, 56);
            this.loadingPanel.TabIndex = 91;
            this.loadingPanel.Visible = false;
            this.loadingPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.infoPanel_Paint);
            // 
            // loadingLabel
            // 
            this.loadingLabel.BackColor = System.Drawing.Color.Transparent;
            this.loadingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loadingLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.loadingLabel.Location = new System.Drawing.Point(44, 24);
            this.loadingLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.loadingLabel.Name = "loadingLabel";
            this.loadingLabel.Size = new System.Drawing.Size(215, 13);
            this.loadingLabel.TabIndex = 90;
            this.loadingLabel.Text = "Loading...";
            // 
            // loadingImage
            // 
            this.loadingImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.loadingImage.Image = global::WmiMonitor.Properties.Resources.loading;
            this.loadingImage.Location = new System.Drawing.Point(8, 13);
            this.loadingImage.Name = "loadingImage";
            this.loadingImage.Size = new System.Drawing.Size(30, 35);
            this.loadingImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.loadingImage.TabIndex = 91;
            this.loadingImage.TabStop = false;
            // 
            // errorPanel
            // 
            this.errorPanel.BackColor = System.Drawing.Color.Transparent;
            this.errorPanel.Controls.Add(this.errorLabel);
            this.errorPanel.Controls.Add(this.errorImage);
            this.errorPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.errorPanel.Location = new System.Drawing.Point(0, 46);
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.Padding = new System.Windows.Forms.Padding(8, 13, 8, 8);
            this.errorPanel.Size = new System.Drawing.Size(370, 63);
            this.errorPanel.TabIndex = 90;
            this.errorPanel.Visible = false;
            this.errorPanel.VisibleChanged += new System.EventHandler(this.errorPanel_VisibleChanged);
            this.errorPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.infoPanel_Paint);
            // 
            // errorLabel
            // 
            this.errorLabel.BackColor = System.Drawing.Color.Transparent;
            this.errorLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.errorLabel.Location = new System.Drawing.Point(34, 16);
            this.errorLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(225, 39);
            this.errorLabel.TabIndex = 90;
            this.errorLabel.Text = "Error";
            this.errorLabel.TextChanged += new System.EventHandler(this.errorLabel_TextChanged);
            // 
            // errorImage
            // 
            this.errorImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.errorImage.Image = global::WmiMonitor.Properties.Resources.error;
            this.errorImage.Location = new System.Drawing.Point(8, 13);
            this.errorImage.Name = "errorImage";
            this.errorImage.Size = new System.Drawing.Size(20, 42);
            this.errorImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.errorImage.TabIndex = 91;
            this.errorImage.TabStop = false;
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = System.Drawing.Color.Transparent;
            this.headerPanel.Controls.Add(this.upsellOrionButton);
            this.headerPanel.Controls.Add(this.addrLabel);
            this.headerPanel.Controls.Add(this.globalstatusPic);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(370, 46);
            this.headerPanel.TabIndex = 88;
            // 
            // upsellOrionButton
            // 
            this.upsellOrionButton.BackColor = System.Drawing.Color.Transparent;
            this.upsellOrionButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.upsellOrionButton.HoverImage = global::WmiMonitor.Properties.Resources.button_marketing_moreapps_mo;
            this.upsellOrionButton.Image = global::WmiMonitor.Properties.Resources.button_marketing_moreapps;
            this.upsellOrionButton.Location = new System.Drawing.Point(228, 0);
            this.upsellOrionButton.Name = "upsellOrionButton";
            this.upsellOrionButton.NormalImage = global::WmiMonitor.Properties.Resources.button_marketing_moreapps;
            this.upsellOrionButton.Size = new System.Drawing.Size(142, 46);
            this.upsellOrionButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.upsellOrionButton.TabIndex = 83;
            this.upsellOrionButton.TabStop = false;
            this.upsellOrionButton.Click += new System.EventHandler(this.upsellOrionButton_Click);
            // 
            // addrLabel
            // 
            this.addrLabel.AutoEllipsis = true;
            this.addrLabel.BackColor = System.Drawing.Color.Transparent;
            settings1.HostAddr = "";
            settings1.HostMru = null;
            settings1.Initialized = false;
            settings1.PollingFreqSeconds = 30;
            settings1.SettingsKey = "";
            settings1.StartInSystray = false;
            settings1.TemplateName = "";
            settings1.ThwackPasswordEnc = "";
            settings1.ThwackUsername = "";
            settings1.TopMost = false;
            settings1.Transparency = 100;
            settings1.TransparencyOn = false;
            settings1.WinStartup = false;
            settings1.Wmi_Credential_Name = "";
            settings1.Wmi_Critical = 500;
            settings1.Wmi_Warn = 250;
            this.addrLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", settings1, "HostAddr", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.addrLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addrLabel.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.addrLabel.Location = new System.Drawing.Point(30, 5);
            this.addrLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.addrLabel.Name = "addrLabel";
            this.addrLabel.Size = new System.Drawing.Size(192, 35);
            this.addrLabel.TabIndex = 60;
            this.addrLabel.Text = settings1.HostAddr;
            this.addrLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // globalstatusPic
            // 
            this.globalstatusPic.BackColor = System.Drawing.Color.Transparent;
            this.globalstatusPic.Dock = System.Windows.Forms.DockStyle.Left;
            this.globalstatusPic.Image = global::WmiMonitor.Properties.Resources.gray_32x32;
            this.globalstatusPic.Location = new System.Drawing.Point(0, 0);
            this.globalstatusPic.Name = "globalstatusPic";
            this.globalstatusPic.Size = new System.Drawing.Size(25, 46);
            this.globalstatusPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.globalstatusPic.TabIndex = 82;
            this.globalstatusPic.TabStop = false;
            // 
            // maincontentWrapper
            // 
            this.maincontentWrapper.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.maincontentWrapper.Controls.Add(this.maincontentPanel);
            this.maincontentWrapper.Controls.Add(this.ultraScrollBar);
            this.maincontentWrapper.Location = new System.Drawing.Point(9, 33);
            this.maincontentWrapper.Name = "maincontentWrapper";
            this.maincontentWrapper.Size = new System.Drawing.Size(386, 271);
            this.maincontentWrapper.TabIndex = 77;
            // 
            // ultraScrollBar
            // 
            this.ultraScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.ultraScrollBar.Location = new System.Drawing.Point(370, 0);
            this.ultraScrollBar.Name = "ultraScrollBar";
            this.ultraScrollBar.NonAutoSize = new System.Drawing.Size(80, 16);
            this.ultraScrollBar.ScrollBarInfo.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button;
            this.ultraScrollBar.ScrollBarInfo.Enabled = true;
            this.ultraScrollBar.ScrollBarInfo.Orientation = System.Windows.Forms.Orientation.Vertical;
            appearance5.ImageBackground = global::WmiMonitor.Properties.Resources.scroll_full;
            scrollBarLook1.Appearance = appearance5;
            this.ultraScrollBar.ScrollBarInfo.ScrollBarLook = scrollBarLook1;
            this.ultraScrollBar.ScrollBarInfo.SetFocusOnClick = true;
            this.ultraScrollBar.Size = new System.Drawing.Size(16, 271);
            this.ultraScrollBar.TabIndex = 81;
            this.ultraScrollBar.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.ultraScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ultraScrollBar_Scroll);
            // 
            // settingsButton
            // 
            this.settingsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.settingsButton.HoverImage = global::WmiMonitor.Properties.Resources.title_buttons_settings_mo;
            this.settingsButton.Image = global::WmiMonitor.Properties.Resources.title_buttons_settings;
            this.settingsButton.Location = new System.Drawing.Point(344, 1);
            this.settingsButton.Name = "settingsButton";
            this.settingsButton.NormalImage = global::WmiMonitor.Properties.Resources.title_buttons_settings;
            this.settingsButton.Size = new System.Drawing.Size(16, 16);
            this.settingsButton.TabIndex = 73;
            this.settingsButton.TabStop = false;
            this.settingsButton.Click += new System.EventHandler(this.settingsButton_Click);
            // 
            // minimizeButton
            // 
            this.minimizeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.minimizeButton.HoverImage = global::WmiMonitor.Properties.Resources.title_buttons_min_mo;
            this.minimizeButton.Image = global::WmiMonitor.Properties.Resources.title_buttons_min;
            this.minimizeButton.Location = new System.Drawing.Point(363, 1);
            this.minimizeButton.Name = "minimizeButton";
            this.minimizeButton.NormalImage = global::WmiMonitor.Properties.Resources.title_buttons_min;
            this.minimizeButton.Size = new System.Drawing.Size(16, 16);
            this.minimizeButton.TabIndex = 74;
            this.minimizeButton.TabStop = false;
            this.minimizeButton.Click += new System.EventHandler(this.minimizeButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.HoverImage = global::WmiMonitor.Properties.Resources.title_buttons_close_mo;
            this.closeButton.Image = global::WmiMonitor.Properties.Resources.title_buttons_close;
            this.closeButton.Location = new System.Drawing.Point(381, 1);
            this.closeButton.Name = "closeButton";
            this.closeButton.NormalImage = global::WmiMonitor.Properties.Resources.title_buttons_close;
            this.closeButton.Size = new System.Drawing.Size(16, 16);
            this.closeButton.TabIndex = 75;
            this.closeButton.TabStop = false;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // helpButton
            // 
            this.helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.helpButton.HoverImage = global::WmiMonitor.Properties.Resources.title_buttons_help_mo;
            this.helpButton.Image = global::WmiMonitor.Properties.Resources.title_buttons_help;
            this.helpButton.Location = new System.Drawing.Point(325, 1);
            this.helpButton.Name = "helpButton";
            this.helpButton.NormalImage = global::WmiMonitor.Properties.Resources.title_buttons_help;
            this.helpButton.Size = new System.Drawing.Size(16, 16);
            this.helpButton.TabIndex = 76;
            this.helpButton.TabStop = false;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // footerPanel
            // 
            this.footerPanel.BackColor = System.Drawing.Color.Transparent;
            this.footerPanel.Controls.Add(this.mktButton);
            this.footerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.footerPanel.Location = new System.Drawing.Point(0, 305);
            this.footerPanel.Name = "footerPanel";
            this.footerPanel.Padding = new System.Windows.Forms.Padding(0, 4, 9, 0);
            this.footerPanel.Size = new System.Drawing.Size(403, 38);
            this.footerPanel.TabIndex = 78;
            this.footerPanel.MouseLeave += new System.EventHandler(this.footerPanel_MouseLeave);
            this.footerPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.footerPanel_Paint);
            this.footerPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.footerPanel_MouseMove);
            this.footerPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.footerPanel_MouseClick);
            // 
            // mktButton
            // 
            this.mktButton.BackColor = System.Drawing.Color.Transparent;
            this.mktButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.mktButton.HoverImage = global::WmiMonitor.Properties.Resources.btn_mrkt_moreTool_mo;
            this.mktButton.Image = global::WmiMonitor.Properties.Resources.btn_mrkt_moreTool;
            this.mktButton.Location = new System.Drawing.Point(0, 4);
            this.mktButton.Name = "mktButton";
            this.mktButton.NormalImage = global::WmiMonitor.Properties.Resources.btn_mrkt_moreTool;
            this.mktButton.Size = new System.Drawing.Size(218, 34);
            this.mktButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.mktButton.TabIndex = 80;
            this.mktButton.TabStop = false;
            this.mktButton.Click += new System.EventHandler(this.mktButton_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ClientSize = new System.Drawing.Size(403, 343);
            this.Controls.Add(this.footerPanel);
            this.Controls.Add(this.maincontentWrapper);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.minimizeButton);
            this.Controls.Add(this.settingsButton);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Opacity = 0.85;
            this.Text = "ValteMex WMI Monitor";
            this.Load += new System.EventHandler(this.mainFrm_Load);
            this.VisibleChanged += new System.EventHandler(this.mainFrm_VisibleChanged);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.exerrorProvider)).EndInit();
            this.maincontentPanel.ResumeLayout(false);
            this.loadingPanel.ResumeLayout(false);
            this.loadingPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingImage)).EndInit();
            this.errorPanel.ResumeLayout(false);
            this.errorPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorImage)).EndInit();
            this.headerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.upsellOrionButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.globalstatusPic)).EndInit();
            this.maincontentWrapper.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraScrollBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.minimizeButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.helpButton)).EndInit();
            this.footerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mktButton)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Visual styles are enabled before any control is created, so the controls pick them up.
        /// </summary>
        public MainForm()
        {
            Application.EnableVisualStyles();
           
            // load controls
            InitializeComponent();

            // Hiding here is not enough by itself, because the message loop shows the main form
            // afterwards. stayHidden makes mainFrm_VisibleChanged hide it again.
            if (settings.Default.StartInSystray)
            {
                Visible = false;
                this.Hide();
                stayHidden = true;
            }


            // add in query containers
            _queryTypes = new List<BaseQueryType>();
            // _wmiQuery is kept in its own field as well as in the list, because OnWmiReady adds
            // rows and sets the title on it directly.
            _wmiQuery = new WmiQueryType();
            _queryTypes.Add(_wmiQuery);
            
            maincontentPanel.SuspendLayout();
            foreach (BaseQueryType p in _queryTypes)
            {
                // With Dock.Top, a control further back in the z-order docks first and so sits
                // higher. Calling BringToFront puts each query panel at the front, so it docks
                // last and appears below the header, error and loading panels.
                maincontentPanel.Controls.Add(p);
                p.Dock = DockStyle.Top;
                p.ExpandedChanged += new EventHandler(Panel_ExpandedChanged);
                p.SizeChanged += new EventHandler(Panel_SizeChanged);
                p.StatusChanged += new EventHandler(Panel_StatusChanged);
                // ensure proper z-order
                p.BringToFront();
            }
            maincontentPanel.ResumeLayout();
        }

        /// <summary>
        /// pull what we got off the wire into something we can put into the UI
        /// </summary>
        /// <param name="context"></param>
        void OnWmiReady(WMIPollingContext context)
        {
            // hide spinner
            ClearError();
            // Clearing the error and the spinner first means that a success after a failure
            // removes the error band before the rows are shown.
            ClearLoading();

            // write performance to trace window for debugging
            string traceStr = context.SampleTime.ToShortDateString() + " " + context.SampleTime.ToShortTimeString() + "\r\n";
            // A context without a template returns here with the query panels still hidden from
            // ShowLoading. The user then sees an empty content area.
            if (context.Template == null)
                return;

            // The panel title follows the template name, and ShowPanels makes the panels visible
            // again after ShowLoading hid them.
            _wmiQuery.Title = context.Template.Name;
            ShowPanels();

            foreach (KeyValuePair<string, WmiRequest> kv in context.Template.WmiQueries)
            {
                traceStr += kv.Key + " for " + settings.Default.HostAddr + " returned " + kv.Value + "\r\n";

                // add it to the ui
                QueryDisplayItem queryDisplay;
                // An existing key updates its row in place. A new key gets a row that is added to
                // _wmiQuery once and remembered in the map. For example, if a template has keys
                // "CPU" and "Memory", the first poll creates two rows and every later poll updates
                // those same two rows.
                if (_queryDisplayMap.TryGetValue(kv.Key, out queryDisplay))
                    queryDisplay.UpdateQuery(kv.Value);
                else
                {
                    QueryDisplayItem newDisplay = new QueryDisplayItem(kv.Value);
                    if (null != newDisplay)
                    {
                        _queryDisplayMap[kv.Key] = newDisplay;
                        _wmiQuery.Add(newDisplay);
                        _wmiQuery.Visible = true;
                    }
                }
            }
            // write all the current ancillary information
            Trace.WriteLine(traceStr);

            // update global status
            UpdateGlobalStatus();

            // auto size any content
            AutoSizeForm();
        }

        /// <summary>
        /// Layout is suspended so that showing the spinner, hiding the panels and recalculating
        /// status cause a single relayout. UpdateGlobalStatus runs after HidePanels, but it reads
        /// panel Status and not visibility.
        /// </summary>
        private void ShowLoading()
        {
            maincontentPanel.SuspendLayout();
            // show loading information, hide error
            loadingPanel.Visible = true;
            HidePanels();
            UpdateGlobalStatus();
            maincontentPanel.ResumeLayout();
        }

        /// <summary>
        /// Only hides the spinner. The caller decides which panels become visible next.
        /// </summary>
        private void ClearLoading()
        {
            loadingPanel.Visible = false;
        }

        /// <summary>
        /// handle WMI poller failures, show error in UI
        /// </summary>
        /// <param name="ex"></param>
        void OnPollerError(Exception ex)
        {
            maincontentPanel.SuspendLayout();
            // The text is set before the panel is shown on purpose. errorLabel_TextChanged resizes
            // the error band first, so the AutoSizeForm triggered by the VisibleChanged event
            // measures the final height. The status then becomes Critical because the error panel
            // is visible.
            errorLabel.Text = WmiExceptionHelper.GetUserFriendlyString(ex);
            errorPanel.Visible = true;

            UpdateGlobalStatus();
            HidePanels();
            ClearLoading();

            AutoSizeForm();
            maincontentPanel.ResumeLayout();
        }

        /// <summary>
        /// Each visibility change ends with AutoSizeForm, so the window shrinks or grows to the
        /// panels that remain.
        /// </summary>
        void HidePanels()
        {
            foreach (BaseQueryType panel in _queryTypes)
            {
                panel.Visible = false;
            }
            AutoSizeForm();
        }

        void ShowPanels()
        {
            foreach (BaseQueryType panel in _queryTypes)
            {
                panel.Visible = true;
            }
            AutoSizeForm();
        }

        /// <summary>
        /// Suspends layout on the content panel so that the VisibleChanged resize runs once the
        /// band is gone.
        /// </summary>
        void ClearError()
        {
            maincontentPanel.SuspendLayout();
            errorPanel.Visible = false;
            maincontentPanel.ResumeLayout();
        }

        /// <summary>
        /// Shares LaunchConfigDlg with the settings button.
        /// </summary>
        private void editConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LaunchConfigDlg();
        }

        /// <summary>
        /// show the configuration dialog, stopped interrogation
        /// </summary>
        private void LaunchConfigDlg()
        {
            // prevent conn dialog from appearing twice.
            if (Application.OpenForms["configForm"] == null)
            {
                // disable polling
                if (null != poller)
                    poller.Stop(true);

                // open new conn dialog.
                using (var configForm = new ConfigForm(this))
                {
                    // Process the result
                    if (DialogResult.OK == configForm.ShowDialog())
                    {
                        // update screen properties
                        SetMainfrmBackground();
                        // Setting Checked here fires the CheckedChanged handlers. Those handlers
                        // save TopMost and StartInSystray again, and they write the Run registry
                        // value when the registry state differs from the WinStartup setting.
                        SetupContextMenuOptions();
                        // ResetHost restarts polling itself, so the OK branch never calls
                        // poller.Start directly.
                        ResetHost();
                    }
                    else
                    {
                        // On Cancel, the poller that was stopped above is restarted. The only
                        // exception is when Exit has already been requested.
                        if (false == _pendingStop)
                        {
                            // resume execution
                            if (null != poller)
                                poller.Start();
                        }
                    }
                }
            }
            else
            {
                // A second request brings the open dialog forward instead of creating another
                // modal instance.
                Application.OpenForms["configForm"].BringToFront();
            }
        }

        /// <summary>
        /// The startup item reflects the registry value, not the saved WinStartup setting.
        /// startupMenuItem_CheckedChanged then reconciles the two.
        /// </summary>
        private void SetupContextMenuOptions()
        {
            topMosttoolStripMenuItem.Checked = settings.Default.TopMost;
            startupMenuItem.Checked = GetWinStartupState();
            minimizeOnStartToolStripMenuItem.Checked = settings.Default.StartInSystray;
        }

        /// <summary>
        /// disable polling, reset models, enable polling
        /// </summary>
        private void ResetHost()
        {
            // The order matters. The label updates first, the poller stops, the panels and map are
            // reset, and the error and loading state are reset before StartPolling. This way no
            // result from the old host is shown against the new rows.
            SetAddrLabel(settings.Default.HostAddr);

            // disable polling
            if (null != poller)
                poller.Stop(true);

            foreach (BaseQueryType panel in _queryTypes)
                panel.Reset();

            ClearError();
            ShowLoading();
            // Without this, rows for keys from the previous host would be reused and updated with
            // new values.
            _queryDisplayMap.Clear();


            StartPolling();
        }

        /// <summary>
        /// Shows the tray icon before hiding the window, so that the window can still be restored.
        /// </summary>
        private void minimizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            notifyIcon1.Visible = true;
            this.Hide();
        }

        /// <summary>
        /// Double-clicking the tray icon follows the same restore path as the tray menu item.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            restoreMenuItem_Click(sender, e);
        }

        #endregion

        #region Main Form Handlers

        private void mainFrm_Load(object sender, EventArgs e)
        {
            // First-run setup happens when the app was never initialized or has no host. An empty
            // HostAddr with Initialized true also comes here.
            if (!settings.Default.Initialized || settings.Default.HostAddr == "")
            {
                notifyIcon1.Visible = false;

                // create the known monitors file and load with defaults
                Directory.CreateDirectory(Path.GetDirectoryName(CurrentConfig.Instance.SavedMonitorsFileNameAndLocation));
                // FileMode.Create overwrites any existing saved-monitors file with the embedded
                // defaults. The directory is created beforehand because the file's folder may not
                // exist on a first run.
                using (FileStream fs = new FileStream(CurrentConfig.Instance.SavedMonitorsFileNameAndLocation, FileMode.Create))
                {
                    fs.Write(Resources.DefaultAppMonitors, 0, Resources.DefaultAppMonitors.Length);
                }

                // If not initialized yet load the known templates first
                CurrentConfig.Instance.LoadKnownTemplates();

                // This dialog is modal, so the code below waits until it closes. The window is
                // then shown even if the app was started in the tray.
                GettingStartedForm getStartedForm = new GettingStartedForm();
                getStartedForm.ShowDialog();
                stayHidden = false;
                notifyIcon1.Visible = true;
                Show();
                // If the Getting Started form did not mark the settings initialized, the app
                // exits. The return stops the poller from being created.
                if (!settings.Default.Initialized)
                {
                    // user canceled from the Getting Started form
                    Application.Exit();
                    return;
                }
            }
            else
            {
                // otherwise, check what is already saved and use that.
                try
                {
                    // Reload the list of templates in case the user wants to change the host.
                    CurrentConfig.Instance.LoadKnownTemplates();

                    // Reload the credentials from drive to avoid stale data.
                    WmiCredManager.Deserialize();
                    // Settings are reloaded after the credentials, so that the credential name and
                    // template name used below come from the saved file.
                    settings.Default.Reload();

                    CurrentConfig.Instance.WmiCredential = WmiCredManager.GetCredentialByName(settings.Default.Wmi_Credential_Name);
                    // Any failure here, such as a template name that is not in Templates or a
                    // missing credential file, falls to the catch. The catch clears Initialized
                    // and exits, so the next start goes through the first-run path.
                    CurrentConfig.Instance.Template = CurrentConfig.Instance.Templates[settings.Default.TemplateName];
                }
                catch
                {
                    // ensure that it gets created for the next run if it's been deleted for some reason.
                    settings.Default.Initialized = false;
                    settings.Default.Save();

                    Application.Exit();
                    return;
                }
            }

            // The order matters. The label is set and the poller is built before StartPolling,
            // which calls poller.Start without a null check. The poller reports back through
            // OnWmiReady and OnPollerError.
            SetAddrLabel(settings.Default.HostAddr);


            // launch polling for this host at the rate configured.
            poller = new WMIPoller(this, new WMIResultsReady(OnWmiReady), new WMIError(OnPollerError));

            SetupContextMenuOptions();
            if (topMosttoolStripMenuItem.Checked)
                TopMost = true;

            // Applies the saved Transparency in place of the designer's 0.85 opacity.
            SetMainfrmBackground();

            StartPolling();
            AutoSizeForm();
        }

        /// <summary>
        /// The trimmed text is shown at once. The reverse DNS lookup runs on a pool thread so that
        /// a slow lookup does not freeze the window. The input must not be null.
        /// </summary>
        private void SetAddrLabel(string input)
        {
            string parsedText = input.Trim();
            addrLabel.Text = parsedText;
            ThreadPool.QueueUserWorkItem(new WaitCallback(ResolveServerName), parsedText);
        }

        /// <summary>
        /// Runs on a thread-pool thread and must not touch controls directly. Empty input leaves
        /// the label as SetAddrLabel set it.
        /// </summary>
        private void ResolveServerName(object state)
        {
            string name = state as string;
            if ( String.IsNullOrEmpty(name) )
                return;
            
            name = name.Trim();

            // try to parse it into an ip address
            IPAddress address;
            // Only literal IP addresses are looked up. A host name such as "srv01" is passed
            // through unchanged.
            if ( IPAddress.TryParse(name, out address) )
            {
                // use the async method to prevent a timeout if the DNS entry isn't found - FB64612
                _dnsAsyncResult = DnsHelperWrapper.BeginGetHostEntry(address, null, null);
                IPHostEntry hostEntry = DnsHelperWrapper.EndGetHostEntry(_dnsAsyncResult);
                if (hostEntry != null && hostEntry.HostName != null)
                    name = String.Format("{0} - [{1}]", hostEntry.HostName, address.ToString());
            }

            // BeginInvoke queues the label update onto the UI thread without blocking this worker
            // thread.
            BeginInvoke(new UpdateControlWithStringDelegate(MarshallProcessedServerNameToAddressLabel), new object[] { name });
        }

        // delegate to marshall the text process in the work item to the UI thread
        private void MarshallProcessedServerNameToAddressLabel(string name)
        {
            addrLabel.Text = name;
        }

        /// <summary>
        /// Matches MarshallProcessedServerNameToAddressLabel, so the method can be used with
        /// BeginInvoke.
        /// </summary>
        private delegate void UpdateControlWithStringDelegate(string name);

        /// <summary>
        /// stop it and start it again
        /// </summary>
        private void StartPolling()
        {
            // Every start first clears any error and shows the spinner. The panels stay hidden
            // until OnWmiReady or OnPollerError runs.
            ClearError();
            ShowLoading();

            // stop polling
            if (null != poller)
                poller.Stop(true);

            // start polling
            poller.Start();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The flag is set before stopping, so a configuration dialog closing at the same time
            // will not start the poller again.
            _pendingStop = true;
            // stop any polling - no wait.
            if (null != poller)
                poller.Stop(true);

            Application.Exit();
        }

        /// <summary>
        /// Looks up an open form named aboutFrm, so a second click does not open a second dialog.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // prevent a.dlg from appearing twice
            if (Application.OpenForms["aboutFrm"] == null)
            {
                using (var aboutFrm = new aboutFrm())
                {
                    aboutFrm.ShowDialog();
                }
            }
        }

        private void mainFrm_VisibleChanged(object sender, EventArgs e)
        {
            // Forces the window hidden whenever it becomes visible while stayHidden is set.
            // Setting Visible to false raises this event again with no further change, so there is
            // no loop.
            if (stayHidden)
            {
                this.Visible = false;
            }

            if (Visible)
                AutoSizeForm();
        }

        /// <summary>
        /// Each toggle is saved right away and applied through ConfigureTopMost.
        /// </summary>
        private void topMosttoolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            settings.Default.TopMost = topMosttoolStripMenuItem.Checked;
            settings.Default.Save();
            ConfigureTopMost();
        }

        /// <summary>
        /// Looks up the form by the name "MainForm" that InitializeComponent gives this instance.
        /// If that form is not open, nothing is changed.
        /// </summary>
        public void ConfigureTopMost()
        {
            Form mainfrm = Application.OpenForms["MainForm"];
            if (mainfrm != null)
            {
                mainfrm.TopMost = settings.Default.TopMost;
            }
        }

         public void SetMainfrmBackground()
        {
            Form mainfrm = Application.OpenForms["MainForm"];

            // Transparency is a percentage. For example, 85 gives Opacity 0.85, and 100 gives
            // fully opaque with TransparencyOn false. TransparencyOn is changed in memory only;
            // this method does not call Save.
            int transparency = settings.Default.Transparency;
            if (transparency != 100)
            {
                if (mainfrm != null)
                {
                    mainfrm.Opacity = transparency / 100.0;
                }
                settings.Default.TransparencyOn = true;
            }
            else
            {
                if (mainfrm != null)
                {
                    mainfrm.Opacity = 1;
                }
                settings.Default.TransparencyOn = false;
            }
        }

        /// <summary>
        /// Clears stayHidden first. Otherwise Show would raise VisibleChanged and the window would
        /// hide again at once.
        /// </summary>
        private void restoreMenuItem_Click(object sender, EventArgs e)
        {
            stayHidden = false;
            WindowState = FormWindowState.Normal;
            Show();
            this.BringToFront();
        }

        /// <summary>
        /// Start-with-Windows is on when the current user's Run key has a value with this app's
        /// name. Only UnauthorizedAccessException is caught here.
        /// </summary>
        private bool GetWinStartupState()
        {
            // User has to be an administrator to query this Registry key
            try
            {
                RegistryKey rkApp = Registry.CurrentUser;

                using (RegistryKey rkRun = rkApp.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run\\", false))
                {
                    return (null != rkRun.GetValue("ValteMexWmiMonitor"));
                }
            }
            catch (UnauthorizedAccessException)
            {
                // do nothing
                return false;
            }
        }

        /// <summary>
        /// Returns false only when access to the Run key is refused, and shows a message in that
        /// case. Errors while setting or deleting the value are ignored, and the method still
        /// returns true.
        /// </summary>
        public bool ConfigureWinStartup(bool winStartup)
        {
            // User has to be an administrator to query this Registry key
            // May need a UAC shield indicator at some point in the future.
            try
            {
                RegistryKey rkApp = Registry.CurrentUser;

                RegistryKey rkRun = rkApp.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run\\");
                if (winStartup)
                {
                    try 
                    { 
                        // The executable path is wrapped in quotes so that a path containing
                        // spaces is read as a single command.
                        rkRun.SetValue("ValteMexWmiMonitor", "\"" + Application.ExecutablePath + "\""); 
                    }
                    catch (Exception) 
                    { 
                        // do nothing
                    }
                }
                else
                {
                    try 
                    { 
                        rkRun.DeleteValue("ValteMexWmiMonitor"); 
                    }
                    catch (Exception) 
                    { 
                        // do nothing
                    }
                }
                // The key from CreateSubKey is closed here by hand, because it is not inside a
                // using block.
                rkRun.Close();
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("You must run as Administrator to configure this application to run when Windows starts.", "ValteMex WMI Monitor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A failed registry write sets Checked back, which fires this handler again. Checked then
        /// equals settings.WinStartup, so the second call does nothing and the loop stops.
        /// </summary>
        private void startupMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // check to see if we're different than the config - if so, apply the change
            if (settings.Default.WinStartup != startupMenuItem.Checked)
            {
                if (ConfigureWinStartup(startupMenuItem.Checked))
                {
                    // save the result
                    settings.Default.WinStartup = startupMenuItem.Checked;
                    settings.Default.Save();
                }
                else
                {
                    // undo the operation
                    startupMenuItem.Checked = !startupMenuItem.Checked;
                }
            }
        }

        /// <summary>
        /// Saved at once. The constructor reads this setting on the next start.
        /// </summary>
        private void minimizeOnStartToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            settings.Default.StartInSystray = minimizeOnStartToolStripMenuItem.Checked;
            settings.Default.Save();
        }

        /// <summary>
        /// Hiding leaves the poller running and the tray icon in place. Exit is only reachable from
        /// the tray menu.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            // undock
            Hide();
        }

        private void minimizeButton_Click(object sender, EventArgs e)
        {
            // minimize window
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Collection runs after the modal dialog closes, so the disposed dialog's memory can be
        /// reclaimed.
        /// </summary>
        private void settingsButton_Click(object sender, EventArgs e)
        {
            LaunchConfigDlg();

            // free as much memory as possible
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            MainForm.ShowHelp(this);
        }

        /// <summary>
        /// Opens help\WmiMonitor.htm under the startup folder as a file URL. Any exception shows
        /// the missing-file message instead.
        /// </summary>
        public static void ShowHelp(System.Windows.Forms.Control parent)
        {
            try
            {
                Help.ShowHelp(parent, "file://" + Path.Combine(Application.StartupPath, @"help\WmiMonitor.htm"));
            }
            catch
            {
                MessageBox.Show("Help file is missing.  Please repair or reinstall WMI Free Tool.", "Missing File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Resize window to fit stuff, or force
        /// </summary>
        void AutoSizeForm()
        {
            // if window is minimized, sizing to 
            // contents breaks
            if (WindowState == FormWindowState.Minimized)
                return;

            // calculate non-adjustable height based on current window settings
            int chromeHeight = this.Height - maincontentWrapper.Height;

            // auto-size window
            // find all visible children and add its height to matrix
            int minimumHeight = maincontentPanel.Padding.Top + maincontentPanel.Padding.Bottom;
            // The height needed is the content panel's padding plus the heights of its visible
            // children. Hidden loading, error or query panels add nothing.
            foreach (Control ctrl in maincontentPanel.Controls)
            {
                // if visible add the height
                if (ctrl.Visible)
                    minimumHeight += ctrl.Height;

                // enforce layout for fit. A docked control takes its width from the dock layout;
                // setting it here as well resizes it back and forth, and each resize of a panel
                // calls this method again.
                if (ctrl.Dock == DockStyle.None)
                    ctrl.Width = maincontentPanel.ClientRectangle.Width - maincontentPanel.Padding.Horizontal - ctrl.Margin.Horizontal;
            }

            // suspend layout logic in the various components before changing up dimensions
            SuspendLayout();
            // Both levels are suspended so that changing the form height and then the panel
            // heights does not relayout in between.
            maincontentPanel.SuspendLayout();

            // apply upper bounds to height (80% of working area), resize from chrome
            Height = Math.Min(minimumHeight + chromeHeight, SystemInformation.WorkingArea.Height * 8 / 10);

            // resize content panel (actual viewport)
            maincontentPanel.Height = minimumHeight;
            // The form height is capped at 80% of the working area, with integer math applied in
            // that order (for example, 1040 * 8 / 10 = 832). If the chrome is 72 and the content
            // is 946, the form becomes 800 and the wrapper 728. The content then overflows and the
            // scroll bar is shown.
            maincontentWrapper.Height = Height - chromeHeight;

            // apply lower bounds in components, or if we are exceeding the size of the container (scrolling needed)
            if (minimumHeight > maincontentWrapper.Height)
            {
                // enable scroll
                ultraScrollBar.Visible = true;
                // The content panel narrows by the scroll bar's width. Continuing the example, the
                // scroll range runs from 0 to 946 - 728 = 218 pixels, with a step of 25 and the
                // 728-pixel visible height.
                maincontentPanel.Width = Width - maincontentWrapper.Location.X * 2 - ultraScrollBar.Width;

                // calculate slider size in pixels
                int scrollStep = 25;
                int viewableHeight = maincontentWrapper.Height;

                // configure scroll bar
                ultraScrollBar.Initialize(0, maincontentPanel.Height - viewableHeight, scrollStep, viewableHeight);
            }
            else // don't overflow, don't scroll
            {
                // disable and reset scroll bar
                ultraScrollBar.Visible = false;
                maincontentPanel.Width = Width - maincontentWrapper.Location.X * 2;
                // Resetting both Top and the scroll value keeps content that now fits from staying
                // scrolled partly out of view.
                maincontentPanel.Top = ultraScrollBar.Value = 0;
            }

            // resume layout logic
            maincontentPanel.ResumeLayout();
            ResumeLayout();
        }

        /// <summary>
        /// Expanding or collapsing a query panel changes the content height, so the window is
        /// refitted.
        /// </summary>
        private void Panel_ExpandedChanged(object sender, EventArgs e)
        {
            // ensure form sizing is correct
            AutoSizeForm();
        }

        private void Panel_SizeChanged(object sender, EventArgs e)
        {
            // ensure form sizing is correct
            AutoSizeForm();
        }

        /// <summary>
        /// Failure to open the link is only traced. A broken browser association does not raise an
        /// error to the user.
        /// </summary>
        private void mktButton_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(CurrentConfig.MoreFreeToolsLink);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("**Exception in launching the web page. Ignoring the exception. " + ex.Message);
            }
        }

        private void upsellOrionButton_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(CurrentConfig.MonitorMoreAppsLink);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("**Exception in launching the web page. Ignoring the exception. " + ex.Message);
            }
        } 

        /// <summary>
        /// The logo is drawn against the right edge, inside the right padding of 9, and centered
        /// vertically. IsMouseOverLogo must use the same position.
        /// </summary>
        private void footerPanel_Paint(object sender, PaintEventArgs e)
        {
            // Each read of the resource makes a new bitmap, which is released once drawn.
            using (Image logoImage = Properties.Resources.logo_valtemex)
            {
                Rectangle clientBounds = footerPanel.ClientRectangle;
                e.Graphics.DrawImage(logoImage, clientBounds.Width - logoImage.Width - footerPanel.Padding.Right, (clientBounds.Height - logoImage.Height) / 2);
            }
        }

        /// <summary>
        /// Only clicks inside the logo's rectangle open the link. Other footer clicks do nothing.
        /// </summary>
        private void footerPanel_MouseClick(object sender, MouseEventArgs e)
        {
            if (IsMouseOverLogo(e))
            {
                try
                {
                    Process.Start(CurrentConfig.LogoLink);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("**Exception in launching the web page. Ignoring the exception. " + ex.Message);
                }
            }
        }

        private void footerPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMouseOverLogo(e))
            {
                footerPanel.Cursor = Cursors.Hand;
            }
            else
            {
                footerPanel.Cursor = Cursors.Default;
            }
        }

        private void footerPanel_MouseLeave(object sender, EventArgs e)
        {
            footerPanel.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Rebuilds the rectangle that footerPanel_Paint draws the logo in. If the drawing position
        /// changes, this must change with it.
        /// </summary>
        private bool IsMouseOverLogo(MouseEventArgs e)
        {
            using (Image logoImage = Properties.Resources.logo_valtemex)
            {
                Rectangle clientBounds = footerPanel.ClientRectangle;
                Rectangle logoBounds = new Rectangle(clientBounds.Width - logoImage.Width - footerPanel.Padding.Right, (footerPanel.ClientRectangle.Height - logoImage.Height) / 2,
                    logoImage.Width, logoImage.Height);
                return logoBounds.Contains(new Point(e.X, e.Y));
            }
        }


        private void ultraScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            maincontentWrapper.SuspendLayout();
            // The wrapper clips the content panel, so a negative Top scrolls it up. For example, a
            // value of 100 puts the panel at -100.
            maincontentPanel.Top = -ultraScrollBar.Value;
            maincontentWrapper.ResumeLayout();
        }


        #endregion

        /// <summary>
        /// Takes the worst status: an error panel forces Critical, any Critical panel stops the
        /// search, Warning overrides OK, and Unknown panels change nothing. For example, panel
        /// statuses of OK, Warning and Unknown give Warning.
        /// </summary>
        void UpdateGlobalStatus()
        {
            // find worst of children
            StatusType globalStatus = StatusType.Unknown;

            if (errorPanel.Visible)
            {
                globalStatus = StatusType.Critical;
            }
            else
            {
                foreach (BaseQueryType panel in _queryTypes)
                {
                    if (panel.Status == StatusType.Critical)
                    {
                        globalStatus = StatusType.Critical;
                        break;
                    }
                    else if (panel.Status == StatusType.Warning)
                    {
                        globalStatus = StatusType.Warning;
                    }
                    else if (panel.Status == StatusType.OK && globalStatus != StatusType.Warning)
                    {
                        globalStatus = StatusType.OK;
                    }
                }
            }

            // dispose existing notify icon
            if (null != notifyIcon1.Icon)
            {
                // Each Resources read returns a new icon or bitmap. The previous one is disposed
                // before being replaced, so graphics handles do not pile up across polls. The
                // first call also disposes the icon set in InitializeComponent.
                Icon oldIcon = notifyIcon1.Icon;
                notifyIcon1.Icon = null;
                oldIcon.Dispose();
            }
            // dispose existing global status icon
            if (null != globalstatusPic.Image)
            {
                Image oldImg = globalstatusPic.Image;
                globalstatusPic.Image = null;
                oldImg.Dispose();
            }

            // update global icons
            switch (globalStatus)
            {
                // Each status sets both the header picture and the tray icon, so the two always
                // match.
                case StatusType.OK:
                    globalstatusPic.Image = Properties.Resources.green_32x32;
                    notifyIcon1.Icon = Properties.Resources.sw_status_icon_green;
                    break;
                case StatusType.Warning:
                    globalstatusPic.Image = Properties.Resources.yellow_32x32;
                    notifyIcon1.Icon = Properties.Resources.sw_status_icon_yellow;
                    break;
                case StatusType.Critical:
                    globalstatusPic.Image = Properties.Resources.red_32x32;
                    notifyIcon1.Icon = Properties.Resources.sw_status_icon_red;
                    break;
                case StatusType.Unknown:
                default:
                    globalstatusPic.Image = Properties.Resources.gray_32x32;
                    notifyIcon1.Icon = Properties.Resources.sw_status_icon_gray;
                    break;
            }
        }

        /// <summary>
        /// Raised by a query panel when its own status changes between polls.
        /// </summary>
        private void Panel_StatusChanged(object sender, EventArgs e)
        {
            UpdateGlobalStatus();
        }

        /// <summary>
        /// Measures the message wrapped to the label's width and sizes the band to fit. The band's
        /// height is the larger of text height + 3 and the icon height, plus the 13 + 8 padding.
        /// For example, text 26 pixels high with a shorter icon gives 29 + 21 = 50.
        /// </summary>
        private void errorLabel_TextChanged(object sender, EventArgs e)
        {
            int h;
            using (Graphics g = errorLabel.CreateGraphics())
                h = (int)g.MeasureString(errorLabel.Text, errorLabel.Font, errorLabel.Width).Height;
            errorLabel.Height = h;
            this.errorPanel.Height = Math.Max(h + 3, errorImage.Image.Height) + errorPanel.Padding.Top + errorPanel.Padding.Bottom;
        }

        /// <summary>
        /// Showing or hiding the error band changes the content height, so the window is refitted.
        /// </summary>
        private void errorPanel_VisibleChanged(object sender, EventArgs e)
        {
            AutoSizeForm();
        }

        private void infoPanel_Paint(object sender, PaintEventArgs e)
        {
            Panel panel = sender as Panel;
            Graphics g = e.Graphics;

            // define the limits of our gradient
            int top, bottom;
            // The band starts 3 pixels above the top padding and ends 3 pixels below the bottom
            // padding. For the error panel's 13/8 padding at height 63, it runs from 10 to 58.
            top = panel.Padding.Top - 3;
            bottom = panel.Height - panel.Padding.Bottom + 3;
            using (SolidBrush myBrush = new SolidBrush(Color.FromArgb(51, 91, 100)))
            {
                // draw a backgound
                g.FillRectangle(myBrush, 0, top, panel.Width, bottom - top);
            }

            using (Pen pen = new Pen(Color.FromArgb(100, 119, 122)))
            {
                g.DrawLine(pen, 0, top, panel.Width, top);
                g.DrawLine(pen, 0, bottom, panel.Width, bottom);
            }
        }

        /// <summary>
        /// Stops the poller when the form closes, even if Exit was not used.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // this is necessary to break out of the lp if there's no notify to finish processing
            if (null != poller)
                poller.Stop(true);
        }


    }
}
