/*
 * Builds a status row from an icon, a label, a value text and an optional progress bar, with
 * Status coming from BaseItem. Setting either MaximumStat or Stat goes through UpdateBar, so the
 * bar reflects both values whichever changes last, in any order. OnStatusChanged swaps the icon to
 * match the status, and the row starts with the gray icon until the first change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WmiMonitor.Properties;

namespace WmiMonitor.UIControls
{
    /// <summary>
    /// One row: the status icon, a label, the value, and, when MaximumStat is above 0, a bar of
    /// the value against MaximumStat.
    /// </summary>
    public class StatusItem : BaseItem
    {
        private PictureBox statusPic;
        private Label labelTxt;
        private Label descriptionTxt;
        private ProgressBar statBar;

        private int _maximumStat;
        private long _stat;

        public StatusItem()
        {
            InitializeComponent();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.statusPic = new PictureBox();
            this.labelTxt = new Label();
            this.descriptionTxt = new Label();
            this.statBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // statusPic
            // 
            this.statusPic.BackColor = Color.Transparent;
            this.statusPic.Image = Resources.gray_16x16;
            this.statusPic.Location = new Point(0, 2);
            this.statusPic.Name = "statusPic";
            this.statusPic.Size = new Size(16, 16);
            this.statusPic.TabStop = false;
            // 
            // labelTxt
            // 
            this.labelTxt.BackColor = Color.Transparent;
            this.labelTxt.ForeColor = Color.WhiteSmoke;
            this.labelTxt.Location = new Point(20, 2);
            this.labelTxt.Name = "labelTxt";
            this.labelTxt.Size = new Size(70, 16);
            // 
            // descriptionTxt
            // 
            this.descriptionTxt.BackColor = Color.Transparent;
            this.descriptionTxt.ForeColor = Color.WhiteSmoke;
            this.descriptionTxt.Location = new Point(90, 2);
            this.descriptionTxt.Name = "descriptionTxt";
            this.descriptionTxt.Size = new Size(90, 16);
            // 
            // statBar
            // 
            this.statBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.statBar.Location = new Point(184, 5);
            this.statBar.Name = "statBar";
            this.statBar.Size = new Size(96, 10);
            this.statBar.Visible = false;
            // 
            // StatusItem
            // 
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.statusPic);
            this.Controls.Add(this.labelTxt);
            this.Controls.Add(this.descriptionTxt);
            this.Controls.Add(this.statBar);
            this.Name = "StatusItem";
            this.Size = new Size(290, 20);
            this.ResumeLayout(false);
        }

        #endregion

        public string Label
        {
            get { return labelTxt.Text; }
            set { labelTxt.Text = value; }
        }

        public string Description
        {
            get { return descriptionTxt.Text; }
            set { descriptionTxt.Text = value; }
        }

        /// <summary>
        /// The top of the bar's scale; 0 hides the bar.
        /// </summary>
        public int MaximumStat
        {
            get { return _maximumStat; }
            set
            {
                _maximumStat = value;
                UpdateBar();
            }
        }

        public long Stat
        {
            get { return _stat; }
            set
            {
                _stat = value;
                UpdateBar();
            }
        }

        /// <summary>
        /// Clamps the value into 0..MaximumStat before assigning, since ProgressBar throws when
        /// Value lies outside its range; with MaximumStat 100, a Stat of 250 shows a full bar and
        /// -5 an empty one.
        /// </summary>
        private void UpdateBar()
        {
            // A MaximumStat of 0 or below hides the bar and leaves its Maximum and Value as they
            // were.
            statBar.Visible = _maximumStat > 0;
            if (_maximumStat > 0)
            {
                statBar.Maximum = _maximumStat;
                // The cast to int cannot overflow, because the long has already been clamped to at
                // most MaximumStat, which is an int.
                statBar.Value = (int)Math.Max(0, Math.Min(_stat, _maximumStat));
            }
        }

        /// <summary>
        /// Any status other than OK, Warning or Critical falls to the gray icon; the icon is
        /// swapped before the base call runs.
        /// </summary>
        protected override void OnStatusChanged(EventArgs e)
        {
            switch (Status)
            {
                case StatusType.OK:
                    statusPic.Image = Resources.green_16x16;
                    break;
                case StatusType.Warning:
                    statusPic.Image = Resources.yellow_16x16;
                    break;
                case StatusType.Critical:
                    statusPic.Image = Resources.red_16x16;
                    break;
                default:
                    statusPic.Image = Resources.gray_16x16;
                    break;
            }
            base.OnStatusChanged(e);
        }
    }
}
