/*
 * Builds a 290 by 20 row with an error icon at the left and a white-smoke description label beside
 * it. Description reads and writes that label's text directly.
 */
using System.Drawing;
using System.Windows.Forms;
using WmiMonitor.Properties;

namespace WmiMonitor.UIControls
{
    /// <summary>
    /// One row: the error icon and the error's description.
    /// </summary>
    public class ErrorItem : BaseItem
    {
        private PictureBox errorPic;
        private Label descriptionTxt;

        public ErrorItem()
        {
            InitializeComponent();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.errorPic = new PictureBox();
            this.descriptionTxt = new Label();
            this.SuspendLayout();
            // 
            // errorPic
            // 
            this.errorPic.BackColor = Color.Transparent;
            this.errorPic.Image = Resources.error_16x16;
            this.errorPic.Location = new Point(0, 2);
            this.errorPic.Name = "errorPic";
            this.errorPic.Size = new Size(16, 16);
            this.errorPic.TabStop = false;
            // 
            // descriptionTxt
            // 
            this.descriptionTxt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.descriptionTxt.AutoEllipsis = true;
            this.descriptionTxt.BackColor = Color.Transparent;
            this.descriptionTxt.ForeColor = Color.WhiteSmoke;
            this.descriptionTxt.Location = new Point(20, 2);
            this.descriptionTxt.Name = "descriptionTxt";
            this.descriptionTxt.Size = new Size(270, 16);
            // 
            // ErrorItem
            // 
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.errorPic);
            this.Controls.Add(this.descriptionTxt);
            this.Name = "ErrorItem";
            this.Size = new Size(290, 20);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// The label is anchored left and right with AutoEllipsis, so text wider than the row ends
        /// in an ellipsis rather than wrapping.
        /// </summary>
        public string Description
        {
            get { return descriptionTxt.Text; }
            set { descriptionTxt.Text = value; }
        }
    }
}
