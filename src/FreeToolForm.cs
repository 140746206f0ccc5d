/*
 * Paints its own caption on a borderless form and lets the left mouse button drag the window by
 * its top 30 pixels. OnMouseDown records the grab point in client coordinates, OnMouseMove shifts
 * Location by the cursor's offset from that point, and OnMouseUp ends the drag for any button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WmiMonitor
{
    /// <summary>
    /// A borderless window that draws its own caption, Text in CaptionFont at the top left, and
    /// that the user moves by dragging its top strip.
    /// </summary>
    public class FreeToolForm : Form
    {
        private const int CaptionHeight = 30;

        private Font _captionFont;
        private Point _dragStart;
        private bool _dragging;

        public FreeToolForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.FromArgb(34, 60, 70);
            // Starts the caption in the form's own font, so the caption paints even before
            // CaptionFont is set.
            _captionFont = Font;
        }

        public Font CaptionFont
        {
            get { return _captionFont; }
            set
            {
                _captionFont = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, _captionFont, new Point(8, 8), ForeColor);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        #region Dragging by the caption

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.Y < CaptionHeight)
            {
                _dragging = true;
                _dragStart = e.Location;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_dragging)
            {
                // The grab point stays fixed in client coordinates, so moving by the offset puts
                // it back under the cursor; e.g. grabbed at (10,5), cursor now at (14,7), the form
                // moves 4 right and 2 down.
                Location = new Point(Location.X + e.X - _dragStart.X, Location.Y + e.Y - _dragStart.Y);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _dragging = false;
            base.OnMouseUp(e);
        }

        #endregion
    }
}
