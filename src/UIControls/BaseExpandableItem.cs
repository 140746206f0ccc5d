using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using WmiMonitor.Properties;

namespace WmiMonitor.UIControls
{
    /// <summary>
    /// This item may contains multiple child items (BaseItem types).
    /// Clicking on the toggle button expands the "children" container that shows the child items.
    /// </summary>
    [DefaultEvent("ExpandedChanged")]
    public class BaseExpandableItem : BaseItem
    {
        #region Designer fields

        private System.ComponentModel.IContainer components = null;
        internal FreeToolImageButton toggleBtn;
        internal System.Windows.Forms.PictureBox statusPic;
        internal DoubleBufferPanel pnlOuterContainer;
        internal Infragistics.Win.UltraWinScrollBar.UltraScrollBar ultraScrollBar;
        internal DoubleBufferPanel pnlContents;
        internal FreeToolImageButton mktButton;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiExpandAll;
        private System.Windows.Forms.Label titleTxt;
        private System.Windows.Forms.ToolStripMenuItem tsmiCollapseAll;

        #endregion

        /// <summary>
        /// Holds the children in layout order. Add and Remove keep it in step with
        /// pnlContents.Controls, and pnlContents_Layout positions only the items listed here.
        /// </summary>
        protected List<BaseItem> _Items;

        private static Image bgImage = Resources.background_settings;

        private string _mktLink = "www.vendor.example";

        private bool _expanded = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseExpandableItem()
        {
			InitializeComponent();

			_Items = new List<BaseItem>();

			// force recalculation of the scrollbars
			pnlContents.Layout += new LayoutEventHandler(pnlContents_Layout);

			// background image for entire items
			tsmiCollapseAll.BackgroundImage = bgImage;
			tsmiExpandAll.BackgroundImage = bgImage;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook1 = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.titleTxt = new System.Windows.Forms.Label();
            this.pnlOuterContainer = new DoubleBufferPanel();
            this.pnlContents = new DoubleBufferPanel();
            this.mktButton = new FreeToolImageButton();
            this.ultraScrollBar = new Infragistics.Win.UltraWinScrollBar.UltraScrollBar();
            this.statusPic = new System.Windows.Forms.PictureBox();
            this.toggleBtn = new FreeToolImageButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiExpandAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlOuterContainer.SuspendLayout();
            this.pnlContents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mktButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraScrollBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleBtn)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleTxt
            // 
            this.titleTxt.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.titleTxt.AutoSize = true;
            this.titleTxt.BackColor = System.Drawing.Color.Transparent;
            this.titleTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleTxt.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.titleTxt.Location = new System.Drawing.Point(45, 8);
            this.titleTxt.Name = "titleTxt";
            this.titleTxt.Size = new System.Drawing.Size(46, 13);
            this.titleTxt.TabIndex = 77;
            this.titleTxt.Text = "<Title>";
            // 
            // pnlOuterContainer
            // 
            this.pnlOuterContainer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlOuterContainer.BackColor = System.Drawing.Color.FromArgb(51, 91, 100);
            this.pnlOuterContainer.Controls.Add(this.pnlContents);
            this.pnlOuterContainer.Controls.Add(this.ultraScrollBar);
            this.pnlOuterContainer.Location = new System.Drawing.Point(0, 26);
            this.pnlOuterContainer.Name = "pnlOuterContainer";
            this.pnlOuterContainer.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.pnlOuterContainer.Size = new System.Drawing.Size(711, 156);
            this.pnlOuterContainer.TabIndex = 79;
            this.pnlOuterContainer.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlContainer_Paint);
            this.pnlOuterContainer.Layout += new System.Windows.Forms.LayoutEventHandler(this.pnlOuterContainer_Layout);
            // 
            // pnlContents
            // 
            this.pnlContents.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlContents.Controls.Add(this.mktButton);
            this.pnlContents.Location = new System.Drawing.Point(0, 0);
            this.pnlContents.Name = "pnlContents";
            this.pnlContents.Padding = new System.Windows.Forms.Padding(17, 3, 0, 3);
            this.pnlContents.Size = new System.Drawing.Size(689, 155);
            this.pnlContents.TabIndex = 82;
            // 
            // mktButton
            // 
            this.mktButton.BackColor = System.Drawing.Color.Transparent;
            this.mktButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mktButton.HoverImage = Resources.btn_mrkt_moreTool_mo;
            this.mktButton.Image = Resources.btn_mrkt_moreTool;
            this.mktButton.Location = new System.Drawing.Point(17, 127);
            this.mktButton.Name = "mktButton";
            this.mktButton.NormalImage = Resources.btn_mrkt_moreTool;
            this.mktButton.Size = new System.Drawing.Size(672, 25);
            this.mktButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.mktButton.TabIndex = 79;
            this.mktButton.TabStop = false;
            this.mktButton.Click += new System.EventHandler(this.mktButton_Click);
            // 
            // ultraScrollBar
            // 
            this.ultraScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.ultraScrollBar.Location = new System.Drawing.Point(695, 0);
            this.ultraScrollBar.Name = "ultraScrollBar";
            this.ultraScrollBar.NonAutoSize = new System.Drawing.Size(80, 16);
            this.ultraScrollBar.ScrollBarInfo.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button;
            this.ultraScrollBar.ScrollBarInfo.Enabled = true;
            this.ultraScrollBar.ScrollBarInfo.Orientation = System.Windows.Forms.Orientation.Vertical;
            appearance1.ImageBackground = Resources.scroll_full;
            scrollBarLook1.Appearance = appearance1;
            this.ultraScrollBar.ScrollBarInfo.ScrollBarLook = scrollBarLook1;
            this.ultraScrollBar.ScrollBarInfo.SetFocusOnClick = true;
            this.ultraScrollBar.Size = new System.Drawing.Size(16, 156);
            this.ultraScrollBar.TabIndex = 80;
            this.ultraScrollBar.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.ultraScrollBar.Visible = false;
            this.ultraScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ultraScrollBar_Scroll);
            // 
            // statusPic
            // 
            this.statusPic.BackColor = System.Drawing.Color.Transparent;
            this.statusPic.Image = Resources.gray_16x16;
            this.statusPic.Location = new System.Drawing.Point(24, 5);
            this.statusPic.Name = "statusPic";
            this.statusPic.Padding = new System.Windows.Forms.Padding(1);
            this.statusPic.Size = new System.Drawing.Size(18, 18);
            this.statusPic.TabIndex = 76;
            this.statusPic.TabStop = false;
            // 
            // toggleBtn
            // 
            this.toggleBtn.BackColor = System.Drawing.Color.Transparent;
            this.toggleBtn.HoverImage = Resources.button_expanded_mo;
            this.toggleBtn.Image = Resources.button_expanded;
            this.toggleBtn.Location = new System.Drawing.Point(6, 7);
            this.toggleBtn.Margin = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.toggleBtn.Name = "toggleBtn";
            this.toggleBtn.NormalImage = Resources.button_expanded;
            this.toggleBtn.Size = new System.Drawing.Size(15, 15);
            this.toggleBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.toggleBtn.TabIndex = 75;
            this.toggleBtn.TabStop = false;
            this.toggleBtn.Click += new System.EventHandler(this.toggleBtn_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiExpandAll,
            this.tsmiCollapseAll});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(140, 48);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // tsmiExpandAll
            // 
            this.tsmiExpandAll.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.tsmiExpandAll.Image = Resources.button_collapsed_mo;
            this.tsmiExpandAll.Name = "tsmiExpandAll";
            this.tsmiExpandAll.Size = new System.Drawing.Size(139, 22);
            this.tsmiExpandAll.Text = "&Expand All";
            this.tsmiExpandAll.Click += new System.EventHandler(this.tsmiExpandAll_Click);
            // 
            // tsmiCollapseAll
            // 
            this.tsmiCollapseAll.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.tsmiCollapseAll.Image = Resources.button_expanded_mo;
            this.tsmiCollapseAll.Name = "tsmiCollapseAll";
            this.tsmiCollapseAll.Size = new System.Drawing.Size(139, 22);
            this.tsmiCollapseAll.Text = "&Collapse All";
            this.tsmiCollapseAll.Click += new System.EventHandler(this.tsmiCollapseAll_Click);
            // 
            // BaseExpandableItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.pnlOuterContainer);
            this.Controls.Add(this.titleTxt);
            this.Controls.Add(this.statusPic);
            this.Controls.Add(this.toggleBtn);
            this.DoubleBuffered = true;
            this.Name = "BaseExpandableItem";
            this.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.Size = new System.Drawing.Size(714, 182);
            this.pnlOuterContainer.ResumeLayout(false);
            this.pnlContents.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mktButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraScrollBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleBtn)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// The title (or name) of this particular item
        /// </summary>
        [DefaultValue("FreeToolExpansionPanel"), Category("FreeTool")]
        public string Title
        {
            get { return this.titleTxt.Text; }
            set {
                if (value == null)
                    value = string.Empty;

                // Longer titles are cut to 100 characters in all: a 150-character name keeps its
                // first 97 characters plus "...".
                if (value.Length > 100)
                    value = value.Substring(0, 97) + "...";

                this.titleTxt.Text = value;
            }
        }

        /// <summary>
        /// The icon to show on the left side of the item
        /// </summary>
        [Category("FreeTool")]
        public Image StatusIcon
        {
            get { return statusPic.Image; }
            set { statusPic.Image = value; }
        }

        /// <summary>
        /// Where the marketing button points when clicked
        /// </summary>
        [DefaultValue("www.vendor.example"), Category("FreeTool")]
        public string MarketingLink
        {
            get { return _mktLink; }
            set { _mktLink = value; }
        }

        /// <summary>
        /// Determines if the marketing button should be shown at the bottom of the "children panel"
        /// </summary>
        [Category("FreeTool")]
        public bool MarketingButtonVisible
        {
            get { return mktButton.Visible; }
            set { mktButton.Visible = value; }
        }
        /// <summary>
        /// Controls whether the child panel is expanded or hidden from view.
        /// </summary>
        [DefaultValue(true), Category("FreeTool")]
        public bool Expanded
        {
            get { return _expanded; }
            set{
                // Goes through toggleBtn_Click so the toggle images and ExpandedChanged stay in
                // step with the panel, and setting the current value does nothing. The state is
                // kept in a field, because Visible reads false while any ancestor is hidden.
                if (_expanded != value)
                    toggleBtn_Click(toggleBtn, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Read-only. Height of container holding child items.
        /// </summary>
        private int InternalHeight
        {
            get
            {
                // Margins are not counted. With top and bottom padding of 3, a 25-pixel marketing
                // button and two visible 30-pixel children, this gives 91.
                int h = (mktButton.Visible ? mktButton.Height : 0) + pnlContents.Padding.Top + pnlContents.Padding.Bottom;
                foreach (BaseItem bi in _Items)
                    if(bi.Visible)
                        h += bi.Height;

                return h;
            }
        }

        /// <summary>
        /// Occurs when the children container is expanded or collapsed
        /// </summary>
        [Category("FreeTool")]
        public event EventHandler ExpandedChanged;
        #region ExpandedChanged event wirer
        /// <summary>
        /// Occurs when the children container is expanded or collapsed
        /// </summary>
        protected virtual void OnExpandedChanged(EventArgs e)
        {
            if (ExpandedChanged != null)
                ExpandedChanged(this, e);
        }
        #endregion

        #endregion

        /// <summary>
        /// Event handler to launch a web browser pointed to MarketingLink
        /// </summary>
        private void mktButton_Click(object sender, System.EventArgs e)
        {
            Process.Start(_mktLink);
        }

        /// <summary>
        /// Methods to expand contract programmatically
        /// </summary>
        #region Expand/Contract area methods
        public void Expand()
        {
            // Toggles only on a real change, so a no-op Expand or Collapse never raises
            // ExpandedChanged.
            if (!Expanded)
                toggleBtn_Click(this, EventArgs.Empty);
        }
        public void Collapse()
        {
            if (Expanded)
                toggleBtn_Click(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// The collapse/expand button was click, so toggle it's status/visibility.
        /// </summary>
        private void toggleBtn_Click(object sender, EventArgs e)
        {
            // The visibility flips first, so ExpandedChanged handlers that resize the parent group
            // read the new state.
            pnlOuterContainer.Visible = _expanded = !_expanded;

            if (_expanded)
            {
                toggleBtn.HoverImage = Resources.button_expanded_mo;
                toggleBtn.Image = toggleBtn.NormalImage = Resources.button_expanded;
            }
            else
            {
                toggleBtn.HoverImage = Resources.button_collapsed_mo;
                toggleBtn.Image = toggleBtn.NormalImage = Resources.button_collapsed;
            }
            OnExpandedChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Callback for the ultraScrollBar scroll event
        /// </summary>
        private void ultraScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            this.pnlOuterContainer.SuspendLayout();
            // Moving the contents panel to a negative Top scrolls it inside the outer panel. A
            // scroll value of 40 puts Top at -40.
            this.pnlContents.Top = -this.ultraScrollBar.Value; // Scroll up/down the y-value of our contents
            this.pnlOuterContainer.ResumeLayout();
        }

        /// <summary>
        /// Sink to callback new display/painting logic when a new item is rendered to this group.
        /// </summary>
        private void pnlContainer_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// The status of one of the child items has changed; reflect this through our event handler
        /// </summary>
        private void item_StatusChanged(object sender, EventArgs e)
        {
            CalculateRollupStatus();
        }

        /// <summary>
        /// A child expandable container has been expanded/collapsed; need to resize our container to compenstate
        /// </summary>
        private void childItem_ExpandedChanged(object sender, EventArgs e)
        {
            // A nested group changed height, so repaint and redraw the status icon.
            RefreshControl();
        }

        /// <summary>
        /// The child expandable container has changed its size.
        /// </summary>
        private void childItem_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Because the child container is set to expand to fit our items, we need to reflow where items are.
        /// </summary>
        private void pnlContents_Layout(object sender, LayoutEventArgs e)
        {
            pnlContents.SuspendLayout();

			// Establish our starting point.
			Point startingPoint = pnlContents.ClientRectangle.Location;
			// Items are placed inside the padding. With the designer's 17-pixel left padding and a
			// 689-pixel client width, a child with no margin is 672 pixels wide.
			startingPoint.Offset(pnlContents.Padding.Left, pnlContents.Padding.Top);

			// Layout our items
			foreach (BaseItem item in _Items)
			{
				// Hidden children take no space and keep their old position.
				if (item.Visible)
				{
					// Set the new location
					item.Top = startingPoint.Y + item.Margin.Top;
					item.Left = startingPoint.X + item.Margin.Left;

					// Set the width
					item.Width = (pnlContents.ClientRectangle.Width - pnlContents.Padding.Horizontal - item.Margin.Horizontal);

					//increment our starting point.
					startingPoint.Y += item.Height + item.Margin.Bottom;
				}
			}
			// The contents grow to fit their children and the marketing button docked below them.
			// With top padding 3, two 30-pixel children, bottom padding 3 and no button, the height
			// is 66. Changing the height here triggers the outer panel's layout, which sizes itself
			// from this panel.
			pnlContents.Height = startingPoint.Y + pnlContents.Padding.Bottom + (mktButton.Visible ? mktButton.Height : 0);
			pnlContents.ResumeLayout();
        }

        /// <summary>
        /// Because the outerContainerPanel can contain its child items, resize the entire extchange panel
        /// </summary>
        private void pnlOuterContainer_Layout(object sender, LayoutEventArgs e)
        {
            pnlOuterContainer.SuspendLayout();
            // With no contents margin and no outer vertical padding, this equals the contents
            // height.
            pnlOuterContainer.Height = pnlContents.Height + pnlContents.Margin.Vertical + pnlOuterContainer.Padding.Vertical;
            pnlOuterContainer.ResumeLayout();
        }

        /// <summary>
        /// Removes all child items from this expandable group
        /// </summary>
        public void Clear()
        {
            // Iterate over a copy, because Remove edits _Items and changing a List<T> during
            // foreach throws InvalidOperationException.
            List<BaseItem> targets = new List<BaseItem>();
            foreach (BaseItem target in this._Items)
                targets.Add(target);

            foreach (BaseItem target in targets)
            {
                Remove(target);
                // Unlike Remove, Clear also disposes each child.
                target.Dispose();
            }
        }

        /// <summary>
        /// Adds a child item to this expandable group
        /// </summary>
        public void Add(BaseItem item)
        {
			// Add our item
			_Items.Add(item);

			// Sets the width at once, using the same rule as pnlContents_Layout, so the item has
			// its width before the next layout pass.
			item.Width = (pnlContents.ClientRectangle.Width - pnlContents.Padding.Horizontal - item.Margin.Horizontal);
			item.Anchor =  AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlContents.Controls.Add(item);
            // Status changes of any child feed the rollup. Adding the same item twice lists it
            // twice in _Items and doubles these subscriptions.
            item.StatusChanged += new EventHandler(item_StatusChanged);

			if (item is BaseExpandableItem)
			{
				BaseExpandableItem expItem = item as BaseExpandableItem;
				// Nested groups also report expansion, so this group can resize and repaint.
				expItem.ExpandedChanged += new EventHandler(childItem_ExpandedChanged);
				expItem.SizeChanged += new EventHandler(childItem_SizeChanged);
			}

			item.BringToFront();
            // The rollup runs first, so RefreshControl draws the icon for the new set of children.
            this.CalculateRollupStatus();
            RefreshControl();
        }

        /// <summary>
        /// Removes an item from the group. This does not call Dispose()
        /// </summary>
        public void Remove(BaseItem item)
        {
            // The caller keeps ownership of the removed item and must dispose it.
            _Items.Remove(item);
            pnlContents.Controls.Remove(item);
            item.StatusChanged -= new EventHandler(item_StatusChanged);
            if (item is BaseExpandableItem)
            {
                BaseExpandableItem expItem = item as BaseExpandableItem;
                expItem.ExpandedChanged -= new EventHandler(childItem_ExpandedChanged);
                expItem.SizeChanged -= new EventHandler(childItem_SizeChanged);
            }
            this.CalculateRollupStatus();
            RefreshControl();
        }

        /// <summary>
        /// Positions the title row and resizes the item to fit its child container.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
			// titleTxt could be null because a child item could have its OnLayout get called
			// from an InitializeComponent (protected const), before titleTxt gets set.
			if (titleTxt != null)
			{
				this.SuspendLayout();

                // Reserve space for the text
				this.titleTxt.MaximumSize = new Size(this.Width - this.Padding.Right - titleTxt.Left, 0);
				int titleHeight = this.titleTxt.GetPreferredSize(new Size(this.Width - this.Padding.Right - titleTxt.Left, 0)).Height + titleTxt.Margin.Vertical;
				int statusHeight = statusPic.Height + statusPic.Margin.Vertical;
				int toggleHeight = toggleBtn.Height + toggleBtn.Margin.Vertical;

				// The header row is as tall as the tallest of title, status icon and toggle
				// button, margins included.
				int childTop = Math.Max(titleHeight, Math.Max(statusHeight, toggleHeight));
                
				Control[] controls = new Control[] { statusPic, toggleBtn, titleTxt };

				// Each header control is centred vertically in that row. Math.Round rounds halves
				// to even: with a 24-pixel row, a 15-pixel toggle button and 2+0 margins, the
				// offset is Round(3.5) = 4.
				foreach (Control c in controls)
					c.Top = this.Padding.Top + c.Margin.Top + (int)Math.Round(((childTop - c.Margin.Vertical - c.Height) / 2.0));

                // pnlContents.Visible also reads false when pnlOuterContainer is hidden, so this
                // branch follows Expanded. A collapsed item shrinks to the header row.
                if (pnlContents.Visible)
                {
                    this.Height = childTop + this.pnlOuterContainer.Height + this.pnlOuterContainer.Margin.Vertical + this.Padding.Vertical;

                    // Height is set first, and the outer panel's height is then derived back from
                    // it.
                    this.pnlOuterContainer.Top = this.Padding.Top + childTop + pnlContents.Margin.Top;
                    this.pnlOuterContainer.Width = this.ClientRectangle.Width - this.Padding.Horizontal;
                    this.pnlOuterContainer.Height = this.Height - this.pnlOuterContainer.Top - this.Padding.Bottom - pnlOuterContainer.Margin.Bottom;
                }
                else
                {
                    this.Height = childTop + this.Padding.Vertical;
                }

				this.ResumeLayout();
			}
            // Base layout runs after the size is final, so anchored children use the final size.
            base.OnLayout(e);
        }

        /// <summary>
        /// Calculates the rollup status of this expandable item. This lookes through all child items
        /// and does the following:
        /// - If any child item is Critical, this item is marked as Critical
        /// - If no child items are Critical but a Warning state is found, this item is marked as Warning
        /// - If no child items are Critical or in a Warning state but an OK state is found, this item is marked as OK
        /// - Otherwise, this item is marked as Unknown
        /// </summary>
        private void CalculateRollupStatus()
        {
            // Starting from Unknown means an empty group, or one whose children are all Unknown,
            // rolls up to Unknown. Critical wins at once, and Warning is never lowered to OK:
            // children that are OK, Warning and Unknown give Warning.
            StatusType rollupStatus = StatusType.Unknown;
            foreach (BaseItem item in _Items)
            {
                if (item.Status == StatusType.Critical)
                {
                    rollupStatus = StatusType.Critical;
                    break;
                }
                else if (item.Status == StatusType.Warning)
                {
                    rollupStatus = StatusType.Warning;
                }
                else if (item.Status == StatusType.OK && rollupStatus != StatusType.Warning)
                {
                    rollupStatus = StatusType.OK;
                }
            }

            // Status is assigned only when it differs.
            if (this.Status != rollupStatus) 
                this.Status = rollupStatus;
        }

        /// <summary>
        /// Updates the status image and forces a refresh.
        /// </summary>
        public void RefreshControl()
        {
            RefreshRollupStatus();
            this.Refresh();
        }

        /// <summary>
        /// Updates the status image on the group; this is what displays the rollup status that
        /// says how child items are doing collectively; not individually.
        /// </summary>
        private void RefreshRollupStatus()
        {
            // Any other status value leaves the icon as it was.
            switch (this.Status)
            {
                case StatusType.Unknown:
                    this.StatusIcon = Resources.gray_16x16;
                    break;
                case StatusType.OK:
                    this.StatusIcon = Resources.green_16x16;
                    break;
                case StatusType.Warning:
                    this.StatusIcon = Resources.yellow_16x16;
                    break;
                case StatusType.Critical:
                    this.StatusIcon = Resources.red_16x16;
                    break;
            }
        }

        /// <summary>
        /// Refreshes the rollup status icon whenever the status of this item changes
        /// </summary>
        protected override void OnStatusChanged(EventArgs e)
        {
            // The icon is updated before base handling runs.
            RefreshRollupStatus();
            base.OnStatusChanged(e);
        }

		/// <summary>
		/// Eventhandler for expanding all children and sub children
		/// </summary>
		private void tsmiExpandAll_Click(object sender, EventArgs e)
		{
			this.SuspendLayout();
			// Expands itself first, then its direct children only. Deeper levels keep their state.
			Expand();

			if (_Items != null)
			{
				foreach (object o in _Items)
				{
					BaseExpandableItem ebi = o as BaseExpandableItem;
					if (ebi != null)
						ebi.Expand();
				}
			}

			this.ResumeLayout();
		}

		/// <summary>
		/// Eventhandler for collapsing all children and sub children
		/// </summary>
		private void tsmiCollapseAll_Click(object sender, EventArgs e)
		{
			this.SuspendLayout();

			// Collapses the direct children before itself, so each child is already collapsed when
			// this panel hides.
			if (_Items != null)
			{
				foreach (object o in _Items)
				{
					BaseExpandableItem ebi = o as BaseExpandableItem;
					if (ebi != null)
						ebi.Collapse();
				}
			}

			Collapse();

			this.ResumeLayout();
		}
		/// <summary>
		/// Eventhandler to determine which context menu should be pop'ed up
		/// </summary>
		private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The menu opens only on items that are a WmiQueryType. On all others, opening is
			// cancelled.
			if (!(this is WmiQueryType))
				e.Cancel = true;
		}
    }
}
