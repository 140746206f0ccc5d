using System;
using System.Drawing;
using System.Windows.Forms;

namespace WmiMonitor
{
    /// <summary>
    /// An image that acts as a button: HoverImage while the mouse is over it, NormalImage
    /// otherwise.
    /// </summary>
    public class FreeToolImageButton : PictureBox
    {
        public Image NormalImage { get; set; }

        public Image HoverImage { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (HoverImage != null)
            {
                Image = HoverImage;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (NormalImage != null)
            {
                Image = NormalImage;
            }
            base.OnMouseLeave(e);
        }
    }
}
