/*
 * Shows one item of a caller's ListView collection read-only and pages through its neighbours.
 * ShowItem fills the labels from sub-items 0 to 3 and the icon from the item's ImageList. The
 * Previous and Next handlers move the position by one and call ShowItem again, which resets the
 * button states so paging never leaves the list.
 */
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Facade
{
    /// <summary>
    /// Shows one row of the log list in full (type, date, time and message); Previous and Next
    /// step through the other rows of the same list.
    /// </summary>
    public class EventDetailsDlg : Form
    {
        /// <summary>
        /// Holds the caller's collection reference, so rows added or removed while the dialog is
        /// open change what index points at.
        /// </summary>
        private readonly ListView.ListViewItemCollection items;
        private int index;

        private PictureBox picType;
        private Label lblTypeHeader;
        private Label lblType;
        private Label lblDateHeader;
        private Label lblDate;
        private Label lblTimeHeader;
        private Label lblTime;
        private Label lblMessageHeader;
        private TextBox txtMessage;
        private Button btnPrevious;
        private Button btnNext;
        private Button btnClose;

        public EventDetailsDlg(ListView.ListViewItemCollection items, int index)
        {
            InitializeComponent();
            Localize();
            // Must be assigned before ShowItem, which indexes into it; a start index out of range
            // throws there.
            this.items = items;
            ShowItem(index);
        }

        private void Localize()
        {
            Icon = BAResources.Instance.GetTrayIcon("App.ico");
            Text = ResourceStrings.GetString("EVENTDETAILS_TITLE");
            lblTypeHeader.Text = ResourceStrings.GetString("TYPEHEADER");
            lblDateHeader.Text = ResourceStrings.GetString("DATEHEADER");
            lblTimeHeader.Text = ResourceStrings.GetString("TIMEHEADER");
            lblMessageHeader.Text = ResourceStrings.GetString("MESSAGEHEADER");
            btnPrevious.Text = ResourceStrings.GetString("EVENTDETAILS_PREVIOUS");
            btnNext.Text = ResourceStrings.GetString("EVENTDETAILS_NEXT");
            btnClose.Text = ResourceStrings.GetString("BTNCLOSE");
        }

        private void ShowItem(int newIndex)
        {
            index = newIndex;
            ListViewItem item = items[index];
            lblType.Text = SubItemText(item, 0);
            lblDate.Text = SubItemText(item, 1);
            lblTime.Text = SubItemText(item, 2);
            txtMessage.Text = SubItemText(item, 3);
            ImageList list = item.ImageList;
            // The icon is cleared when the item has no image list or its ImageIndex falls outside
            // it, as with -1.
            picType.Image = list != null && item.ImageIndex >= 0 && item.ImageIndex < list.Images.Count ? list.Images[item.ImageIndex] : null;
            btnPrevious.Enabled = index > 0;
            // With 5 items at index 4, Next is disabled and Previous enabled; with one item both
            // are off.
            btnNext.Enabled = index < items.Count - 1;
        }

        /// <summary>
        /// A missing column gives an empty string, so rows with fewer sub-items still display.
        /// </summary>
        private static string SubItemText(ListViewItem item, int column)
        {
            return column < item.SubItems.Count ? item.SubItems[column].Text : string.Empty;
        }

        private void btnPrevious_Click(object sender, System.EventArgs e)
        {
            ShowItem(index - 1);
        }

        private void btnNext_Click(object sender, System.EventArgs e)
        {
            ShowItem(index + 1);
        }

        private void InitializeComponent()
        {
            this.picType = new PictureBox();
            this.lblTypeHeader = new Label();
            this.lblType = new Label();
            this.lblDateHeader = new Label();
            this.lblDate = new Label();
            this.lblTimeHeader = new Label();
            this.lblTime = new Label();
            this.lblMessageHeader = new Label();
            this.txtMessage = new TextBox();
            this.btnPrevious = new Button();
            this.btnNext = new Button();
            this.btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.picType)).BeginInit();
            this.SuspendLayout();
            // 
            // picType
            // 
            this.picType.Location = new Point(12, 12);
            this.picType.Name = "picType";
            this.picType.Size = new Size(16, 16);
            this.picType.TabStop = false;
            // 
            // lblTypeHeader
            // 
            this.lblTypeHeader.Location = new Point(36, 14);
            this.lblTypeHeader.Name = "lblTypeHeader";
            this.lblTypeHeader.Size = new Size(70, 16);
            this.lblTypeHeader.Text = "Type";
            // 
            // lblType
            // 
            this.lblType.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            this.lblType.Location = new Point(110, 14);
            this.lblType.Name = "lblType";
            this.lblType.Size = new Size(290, 16);
            // 
            // lblDateHeader
            // 
            this.lblDateHeader.Location = new Point(36, 34);
            this.lblDateHeader.Name = "lblDateHeader";
            this.lblDateHeader.Size = new Size(70, 16);
            this.lblDateHeader.Text = "Date";
            // 
            // lblDate
            // 
            this.lblDate.Location = new Point(110, 34);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new Size(290, 16);
            // 
            // lblTimeHeader
            // 
            this.lblTimeHeader.Location = new Point(36, 54);
            this.lblTimeHeader.Name = "lblTimeHeader";
            this.lblTimeHeader.Size = new Size(70, 16);
            this.lblTimeHeader.Text = "Time";
            // 
            // lblTime
            // 
            this.lblTime.Location = new Point(110, 54);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new Size(290, 16);
            // 
            // lblMessageHeader
            // 
            this.lblMessageHeader.Location = new Point(12, 80);
            this.lblMessageHeader.Name = "lblMessageHeader";
            this.lblMessageHeader.Size = new Size(388, 16);
            this.lblMessageHeader.Text = "Message";
            // 
            // txtMessage
            // 
            this.txtMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtMessage.BackColor = SystemColors.Window;
            this.txtMessage.Location = new Point(12, 98);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.ScrollBars = ScrollBars.Vertical;
            this.txtMessage.Size = new Size(388, 140);
            this.txtMessage.TabIndex = 0;
            // 
            // btnPrevious
            // 
            this.btnPrevious.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnPrevious.Location = new Point(12, 250);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new Size(75, 23);
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.Text = "< Previous";
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnNext.Location = new Point(93, 250);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(75, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Next >";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(325, 250);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            // 
            // EventDetailsDlg
            // 
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(412, 285);
            this.Controls.Add(this.picType);
            this.Controls.Add(this.lblTypeHeader);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.lblDateHeader);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.lblTimeHeader);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.lblMessageHeader);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnClose);
            this.Font = new Font("Tahoma", 8.25F);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 240);
            this.Name = "EventDetailsDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Event details";
            ((System.ComponentModel.ISupportInitialize)(this.picType)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
