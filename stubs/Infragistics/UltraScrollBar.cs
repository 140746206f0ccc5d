// Stand-in for the Infragistics scroll bar (a commercial control library that is not served
// here): a plain vertical scroll bar with the members the designer code sets.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum UIElementButtonStyle
    {
        Default,
        Button
    }

    public enum DefaultableBoolean
    {
        Default,
        True,
        False
    }

    public class Appearance
    {
        public Image ImageBackground { get; set; }
    }
}

namespace Infragistics.Win.UltraWinScrollBar
{
    public class ScrollBarLook
    {
        public Infragistics.Win.Appearance Appearance { get; set; }
    }

    public class ScrollBarInfo
    {
        public Infragistics.Win.UIElementButtonStyle ButtonStyle { get; set; }
        public bool Enabled { get; set; }
        public Orientation Orientation { get; set; }
        public ScrollBarLook ScrollBarLook { get; set; }
        public bool SetFocusOnClick { get; set; }
    }

    public class UltraScrollBar : VScrollBar, ISupportInitialize
    {
        private readonly ScrollBarInfo _scrollBarInfo = new ScrollBarInfo();

        public Size NonAutoSize { get; set; }

        public Infragistics.Win.DefaultableBoolean UseOsThemes { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ScrollBarInfo ScrollBarInfo
        {
            get { return _scrollBarInfo; }
        }

        /// <summary>
        /// max is the largest value the user can scroll to, so the bar's Maximum leaves room for
        /// one large change (the visible part).
        /// </summary>
        public void Initialize(int min, int max, int smallChange, int largeChange)
        {
            Minimum = min;
            Maximum = max + largeChange - 1;
            SmallChange = smallChange;
            LargeChange = largeChange;
            if (Value > max)
            {
                Value = max;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
