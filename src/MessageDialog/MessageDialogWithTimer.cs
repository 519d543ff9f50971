/*
 * A modal countdown before a shutdown. The constructor shows 60 and starts a one-second Windows
 * Forms timer, whose ticks run on the dialog's thread and lower the count. PopupDialog shows the
 * form, returns its DialogResult and disposes it afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.MessageDialog
{
    /// <summary>
    /// Tells that the computer is about to be shut down after the backup and counts down. OK, or
    /// the end of the countdown, agrees to the shutdown; Cancel or closing the window refuses it.
    /// </summary>
    public class MessageDialogWithTimer : Form
    {
        /// <summary>Length of the countdown in seconds.</summary>
        private const int CountdownSeconds = 60;

        private Label lblExplanation;
        private Label lblCountdown;
        private Button btnOk;
        private Button btnCancel;
        private Timer countDownTimer;
        private int remainingSeconds;

        public MessageDialogWithTimer()
        {
            InitializeComponent();
            Localize();
            remainingSeconds = CountdownSeconds;
            ShowRemaining();
            countDownTimer = new Timer();
            // At 1000 milliseconds per tick, 60 seconds is roughly a minute; ticks delayed by a
            // busy UI thread stretch it.
            countDownTimer.Interval = 1000;
            countDownTimer.Tick += new EventHandler(countDownTimer_Tick);
            countDownTimer.Start();
        }

        /// <summary>
        /// Shows the dialog until the user answers or the countdown ends; OK means shut down.
        /// </summary>
        public static DialogResult PopupDialog()
        {
            using (MessageDialogWithTimer dlg = new MessageDialogWithTimer())
            {
                return dlg.ShowDialog();
            }
        }

        private void countDownTimer_Tick(object sender, EventArgs e)
        {
            // Sixty ticks take the count from 60 to 0. On that tick the timer stops, and setting
            // DialogResult closes the modal dialog with OK.
            --remainingSeconds;
            ShowRemaining();
            if (remainingSeconds <= 0)
            {
                countDownTimer.Stop();
                DialogResult = DialogResult.OK;
            }
        }

        private void ShowRemaining()
        {
            // Math.Max keeps the shown number at 0 or above. The resource text must contain {0} to
            // receive the seconds.
            lblCountdown.Text = string.Format(ResourceStrings.GetString("SHUTDOWN_TIMER_COUNTDOWN"), Math.Max(0, remainingSeconds));
        }

        private void Localize()
        {
            Icon = BAResources.Instance.GetTrayIcon("App.ico");
            Text = ResourceStrings.GetString("SHUTDOWN_TIMER_TITLE");
            lblExplanation.Text = ResourceStrings.GetString("SHUTDOWN_TIMER_EXPLANATION");
            btnOk.Text = ResourceStrings.GetString("BTNOK");
            btnCancel.Text = ResourceStrings.GetString("CANCELBUTTON");
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The timer is created in code, not held by a designer components container, so
            // closing is where it is stopped and disposed.
            countDownTimer.Stop();
            countDownTimer.Dispose();
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.lblExplanation = new Label();
            this.lblCountdown = new Label();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblExplanation
            // 
            this.lblExplanation.Location = new Point(12, 12);
            this.lblExplanation.Name = "lblExplanation";
            this.lblExplanation.Size = new Size(336, 44);
            this.lblExplanation.Text = "The backup has finished. The computer will be shut down when the countdown ends. " +
                "Press OK to shut it down now or Cancel to keep it running.";
            // 
            // lblCountdown
            // 
            this.lblCountdown.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lblCountdown.Location = new Point(12, 60);
            this.lblCountdown.Name = "lblCountdown";
            this.lblCountdown.Size = new Size(336, 24);
            this.lblCountdown.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(187, 96);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(273, 96);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            // 
            // MessageDialogWithTimer
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(360, 131);
            this.Controls.Add(this.lblExplanation);
            this.Controls.Add(this.lblCountdown);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Font = new Font("Tahoma", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageDialogWithTimer";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Shut down computer";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
