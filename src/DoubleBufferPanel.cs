using System.Linq;
using System.Windows.Forms;

namespace WmiMonitor
{
    /// <summary>
    /// This panel is optimized for repaint performance.
    /// 
    /// Winforms uses lots of flicker in some controls, i.e. checkbox, label, textbox, group control, etc.
    /// This panel is specifically optimized to be a group control with radio buttons, etc.
    /// 
    /// Situation: This control is embedded in a parent control that is embedded on a parent control known as a group container.
    /// The group container control could contain many of these child controls.  When the group container is repainted for whatever reason,
    /// it repaints ALL children, using lots of resources, but causing lots of flicker.  BUT, when you show/hide one of this child
    /// controls using Hide and Show methods on the parent container, there is a greatly reduced flicker or little/none at all.
    /// The parent is not being repainted all, but rather just these child controls that are being hidden or shown.
    /// 
    /// So, the idea in this control is to allow the control to control its own paint only one the portion it needs, and no other flicker,
    /// because we have added DoubleBuffer and AllPaintingInWmPaint settings from winforms.
    /// </summary>
    public class DoubleBufferPanel : System.Windows.Forms.Panel
    {
        private System.ComponentModel.IContainer components = null;

        public DoubleBufferPanel()
        {
            // UserPaint with AllPaintingInWmPaint skips the separate background erase, and
            // DoubleBuffer draws off-screen and copies once. DoubleBuffer only fully works with
            // both other flags set.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);
            // Applies the changed flags to the control now rather than at the next style update.
            UpdateStyles();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
