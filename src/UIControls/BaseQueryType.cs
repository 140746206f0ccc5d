/*
 * A collapsible query section built on BaseExpandableItem. It starts collapsed and draws a border
 * line along the top and bottom of its outer panel. It calls RefreshControl whenever its expanded
 * state changes or it becomes visible. Reset clears it, collapses it and sets its status back to
 * Unknown.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace WmiMonitor.UIControls
{
    public class BaseQueryType : BaseExpandableItem
    {
        private System.ComponentModel.IContainer components = null;

        public BaseQueryType()
        {
            InitializeComponent();
            Expanded = false;
            MarketingLink = "";

            this.pnlOuterContainer.Paint += new PaintEventHandler(BaseQueryType_Paint);
            this.ExpandedChanged += new EventHandler(BaseQueryType_ExpandedChanged);
            this.VisibleChanged += new EventHandler(BaseQueryType_VisibleChanged);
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.MarketingButtonVisible = false;
            this.Name = "BaseQueryType";
            this.Size = new Size(1094, 47);
            this.Title = "BaseOperationType";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void BaseQueryType_Paint(Object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (Pen pen = new Pen(Color.FromArgb(100, 119, 122)))
            {
                Rectangle bounds = pnlOuterContainer.ClientRectangle;
                // Rectangle.Right and Bottom lie one pixel past the last column and row. Shrinking
                // by one keeps the lines inside the client area: on a 100x47 panel the bottom line
                // lands on y=46, not on y=47, where it would be clipped.
                bounds.Height -= 1;
                bounds.Width -= 1;

                g.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
                g.DrawLine(pen, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
            }
        }

        private void BaseQueryType_ExpandedChanged(Object sender, EventArgs e)
        {
            RefreshControl();
        }

        internal void Reset()
        {
            Clear();
            Expanded = false;
            Status = StatusType.Unknown;
        }

        private void BaseQueryType_VisibleChanged(Object sender, EventArgs e)
        {
            // Refreshing only when the control becomes visible skips work when it is hidden.
            if (Visible)
            {
                RefreshControl();
            }
        }
    }

}
