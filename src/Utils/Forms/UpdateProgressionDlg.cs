using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.Text;
using DalnoVan.Utils.Update;
using DalnoVan.XPTaskBar;

namespace DalnoVan.Utils.Forms
{
    /// <summary>
    /// Shows how far the download of a software update got. Its methods may be called from any
    /// thread; they run on the owner form's thread. Closing it by hand only hides it, so that it
    /// can be shown again while the download goes on.
    /// </summary>
    public class UpdateProgressionDlg : Form
    {
        private readonly Form owner;
        private bool finished;
        private Label lblStatus;
        private ProgressBarBA progress;

        public UpdateProgressionDlg(Form owner)
        {
            this.owner = owner;
            InitializeComponent();
            Localize();
        }

        public void OnStartDownload()
        {
            OnOwnerThread(delegate
            {
                if (!Visible)
                    Show(owner);
                Activate();
            });
        }

        /// <summary>
        /// Shows the bytes downloaded so far. The status is not looked at: the main form hands on
        /// only Downloading here, and Done goes to OnFinishDownload.
        /// </summary>
        public void OnUpdateProgress(UpdateStatus status, long processedBytes, long totalBytes)
        {
            OnOwnerThread(delegate
            {
                progress.Value = totalBytes > 0 ? (int)(processedBytes * 100 / totalBytes) : 0;
                lblStatus.Text = MessageFormat.DoFormat(ResourceStrings.GetString("UPDATEPROGRESS_DOWNLOADING"),
                    StringUtils.DisplaySizeFromBytes(processedBytes), StringUtils.DisplaySizeFromBytes(totalBytes));
            });
        }

        public void OnFinishDownload()
        {
            OnOwnerThread(delegate
            {
                finished = true;
                Close();
            });
        }

        private void OnOwnerThread(MethodInvoker call)
        {
            if (owner.InvokeRequired)
                owner.BeginInvoke(call);
            else
                call();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!finished && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void Localize()
        {
            Icon = BAResources.Instance.GetTrayIcon("App.ico");
            Text = ResourceStrings.GetString("UPDATEPROGRESS_TITLE");
            lblStatus.Text = ResourceStrings.GetString("UPDATEPROGRESS_STARTING");
        }

        private void InitializeComponent()
        {
            this.lblStatus = new Label();
            this.progress = new ProgressBarBA();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new Point(12, 12);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(336, 20);
            // 
            // progress
            // 
            this.progress.BackColor = Color.LightSteelBlue;
            this.progress.Location = new Point(12, 38);
            this.progress.Name = "progress";
            this.progress.ProgressBarColor = Color.CornflowerBlue;
            this.progress.ProgressBarColorShade = Color.AliceBlue;
            this.progress.Size = new Size(336, 18);
            // 
            // UpdateProgressionDlg
            // 
            this.ClientSize = new Size(360, 70);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progress);
            this.Font = new Font("Tahoma", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateProgressionDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
