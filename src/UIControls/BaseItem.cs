/*
 * A user control base class that stores a StatusType value and raises StatusChanged each time
 * Status is assigned.
 */
namespace WmiMonitor.UIControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class BaseItem : UserControl
    {
        private IContainer components = null;
        private StatusType _status;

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
            this.components = new Container();
            base.AutoScaleMode = AutoScaleMode.Font;
        }

        public BaseItem()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// DefaultValue only tells the designer which value needs no serialization; it does not
        /// initialise _status.
        /// </summary>
        [DefaultValue(StatusType.Unknown), Category("FreeTool")]
        public StatusType Status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
                // This fires on every assignment, even when the value is unchanged. It passes null
                // rather than EventArgs.Empty, so handlers must not read e.
                this.OnStatusChanged(null);
            }
        }

        [Category("FreeTool")]
        public event EventHandler StatusChanged;

        protected virtual void OnStatusChanged(EventArgs e)
        {
            // The null check covers the case where no handler has subscribed yet.
            if (this.StatusChanged != null)
            {
                this.StatusChanged(this, e);
            }
        }
    }
}
