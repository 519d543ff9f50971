/*
 * A modal question about one overdue task. The caller names the task with SetTaskProperties, shows
 * the dialog and, on OK, reads GetAnswer. The constructor builds the designer layout before
 * Localize swaps in the resource texts; the reverse order would reach controls that do not exist
 * yet.
 */
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Entities;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.Text;

namespace DalnoVan.Forms
{
    /// <summary>
    /// Asks what to do with a backup task that missed its scheduled time: run it now or skip it
    /// until its next time. GetAnswer gives the choice once the dialog closed with OK.
    /// </summary>
    public class StartBackupDlg : Form
    {
        private PictureBox picQuestion;
        private Label lblQuestion;
        private RadioButton radioRunNow;
        private RadioButton radioSkip;
        private Button btnOk;
        private Button btnCancel;

        public StartBackupDlg()
        {
            InitializeComponent();
            Localize();
            picQuestion.Image = SystemIcons.Question.ToBitmap();
        }

        /// <summary>Names the task in the question.</summary>
        public void SetTaskProperties(string taskName)
        {
            // MessageFormat fills the resource pattern with the task name. The label has
            // UseMnemonic off, so an ampersand in the name shows as written.
            lblQuestion.Text = MessageFormat.DoFormat(ResourceStrings.GetString("STARTBACKUPDLG_QUESTION"), taskName);
        }

        public BackupRunAnswers GetAnswer()
        {
            // Run now is checked in the designer, so pressing OK without touching the choice gives
            // RunNow. Both buttons share the form, so exactly one is checked.
            return radioRunNow.Checked ? BackupRunAnswers.RunNow : BackupRunAnswers.Skip;
        }

        private void Localize()
        {
            Icon = BAResources.Instance.GetTrayIcon("App.ico");
            Text = ResourceStrings.GetString("STARTBACKUPDLG_TITLE");
            radioRunNow.Text = ResourceStrings.GetString("STARTBACKUPDLG_RUNNOW");
            radioSkip.Text = ResourceStrings.GetString("STARTBACKUPDLG_SKIP");
            btnOk.Text = ResourceStrings.GetString("BTNOK");
            btnCancel.Text = ResourceStrings.GetString("CANCELBUTTON");
        }

        private void InitializeComponent()
        {
            this.picQuestion = new PictureBox();
            this.lblQuestion = new Label();
            this.radioRunNow = new RadioButton();
            this.radioSkip = new RadioButton();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.picQuestion)).BeginInit();
            this.SuspendLayout();
            // 
            // picQuestion
            // 
            this.picQuestion.Location = new Point(12, 12);
            this.picQuestion.Name = "picQuestion";
            this.picQuestion.Size = new Size(32, 32);
            this.picQuestion.TabStop = false;
            // 
            // lblQuestion
            // 
            this.lblQuestion.Location = new Point(56, 12);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new Size(320, 44);
            this.lblQuestion.UseMnemonic = false;
            // 
            // radioRunNow
            // 
            this.radioRunNow.Checked = true;
            this.radioRunNow.Location = new Point(56, 60);
            this.radioRunNow.Name = "radioRunNow";
            this.radioRunNow.Size = new Size(320, 22);
            this.radioRunNow.TabIndex = 0;
            this.radioRunNow.TabStop = true;
            this.radioRunNow.Text = "Start the backup now";
            // 
            // radioSkip
            // 
            this.radioSkip.Location = new Point(56, 84);
            this.radioSkip.Name = "radioSkip";
            this.radioSkip.Size = new Size(320, 22);
            this.radioSkip.TabIndex = 1;
            this.radioSkip.Text = "Skip it until its next scheduled time";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(220, 118);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(301, 118);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // StartBackupDlg
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(388, 153);
            this.Controls.Add(this.picQuestion);
            this.Controls.Add(this.lblQuestion);
            this.Controls.Add(this.radioRunNow);
            this.Controls.Add(this.radioSkip);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Font = new Font("Tahoma", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StartBackupDlg";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.picQuestion)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
