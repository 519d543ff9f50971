/*
 * Shows a modal countdown before an automatic update is installed and reports the outcome through
 * DialogResult. The result is OK from the Ok button or when the countdown runs out, Ignore from
 * the skip button, and otherwise Cancel, which the constructor sets first. PopupDialog stores the
 * version in a static field before building the form, because Localize, called from the
 * constructor, reads it for the title. A one-second WinForms timer drives UpdateCountDown, and
 * each button and the countdown stop the timer before closing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DalnoVan.Utils.Text;

using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Dialogs
{
	/// <summary>
	/// Summary description for AutomaticUpdateDlg.
	/// </summary>
	public class AutomaticUpdateDlg : System.Windows.Forms.Form
	{
		#region Fields
		private System.Windows.Forms.Panel _panel2;
		private System.Windows.Forms.Panel _panel3;
		public Exception exception;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Label _lblCountdown;
		private System.Windows.Forms.Label _lblExplanation;
		private System.Windows.Forms.Label _lblTime;
		/// <summary>
		/// Seconds left before the dialog closes itself with OK; the constructor resets it to 30
		/// and each tick lowers it by one.
		/// </summary>
		private int _remainingSeconds = 30;
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Timer countDownTimer;
		private System.Windows.Forms.Button _btnSkipUpdate;
		private static string _versionNumber;
		private delegate void SimpleCall();
		#endregion

		public AutomaticUpdateDlg()
		{
			InitializeComponent();
			Localize();
			this.DialogResult = DialogResult.Cancel;
			_remainingSeconds = 30;
			_lblTime.Text = _remainingSeconds.ToString();	
			// The first tick leaves the label at 30, so the automatic OK comes on the 31st tick,
			// about 31 seconds after construction.
			countDownTimer = new System.Windows.Forms.Timer();
			countDownTimer.Interval = 1000;
			countDownTimer.Tick += new EventHandler(countDownTimer_Tick);	
			countDownTimer.Start();			
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void countDownTimer_Tick(object sender, EventArgs e)
		{
			UpdateCountDown();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._panel2 = new System.Windows.Forms.Panel();
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._panel3 = new System.Windows.Forms.Panel();
			this._lblCountdown = new System.Windows.Forms.Label();
			this._lblExplanation = new System.Windows.Forms.Label();
			this._lblTime = new System.Windows.Forms.Label();
			this._btnSkipUpdate = new System.Windows.Forms.Button();
			this._panel2.SuspendLayout();
			this._panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel2
			// 
			this._panel2.Controls.Add(this._btnSkipUpdate);
			this._panel2.Controls.Add(this._btnOk);
			this._panel2.Controls.Add(this._btnCancel);
			this._panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._panel2.Location = new System.Drawing.Point(10, 92);
			this._panel2.Name = "_panel2";
			this._panel2.Size = new System.Drawing.Size(358, 40);
			this._panel2.TabIndex = 1;
			// 
			// _btnOk
			// 
			this._btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._btnOk.Location = new System.Drawing.Point(190, 9);
			this._btnOk.Name = "_btnOk";
			this._btnOk.Size = new System.Drawing.Size(80, 23);
			this._btnOk.TabIndex = 4;
			this._btnOk.Text = "Ok";
			this._btnOk.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._btnCancel.Location = new System.Drawing.Point(278, 9);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(80, 23);
			this._btnCancel.TabIndex = 3;
			this._btnCancel.Text = "Cancel";
			this._btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// panel3
			// 
			this._panel3.Controls.Add(this._lblCountdown);
			this._panel3.Controls.Add(this._lblExplanation);
			this._panel3.Controls.Add(this._lblTime);
			this._panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this._panel3.Location = new System.Drawing.Point(10, 10);
			this._panel3.Name = "_panel3";
			this._panel3.Size = new System.Drawing.Size(358, 82);
			this._panel3.TabIndex = 2;
			// 
			// _lblCountdown
			// 
			this._lblCountdown.AutoSize = true;
			this._lblCountdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._lblCountdown.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._lblCountdown.Location = new System.Drawing.Point(0, 56);
			this._lblCountdown.Name = "_lblCountdown";
			this._lblCountdown.Size = new System.Drawing.Size(127, 13);
			this._lblCountdown.TabIndex = 0;
			this._lblCountdown.Text = "Automatic update start in:";
			// 
			// _lblExplanation
			// 
			this._lblExplanation.Dock = System.Windows.Forms.DockStyle.Top;
			this._lblExplanation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._lblExplanation.Location = new System.Drawing.Point(0, 0);
			this._lblExplanation.Name = "_lblExplanation";
			this._lblExplanation.Size = new System.Drawing.Size(358, 48);
			this._lblExplanation.TabIndex = 3;
			this._lblExplanation.Text = "Automatic update will be installed automatically. Press Ok to start now or Cancel" +
				" if you want to postpone the installation.";
			// 
			// _lblTime
			// 
			this._lblTime.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._lblTime.Location = new System.Drawing.Point(248, 56);
			this._lblTime.Name = "_lblTime";
			this._lblTime.Size = new System.Drawing.Size(72, 16);
			this._lblTime.TabIndex = 2;
			this._lblTime.Text = "0";
			// 
			// skipUpdate
			// 
			this._btnSkipUpdate.AutoSize = true;
			this._btnSkipUpdate.Location = new System.Drawing.Point(4, 9);
			this._btnSkipUpdate.Name = "_btnSkipUpdate";
			this._btnSkipUpdate.Size = new System.Drawing.Size(97, 23);
			this._btnSkipUpdate.TabIndex = 5;
			this._btnSkipUpdate.Text = "Skip this update";
			this._btnSkipUpdate.UseVisualStyleBackColor = true;
			this._btnSkipUpdate.Click += new System.EventHandler(this.skipUpdate_Click);
			// 
			// AutomaticUpdateDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(378, 142);
			this.Controls.Add(this._panel3);
			this.Controls.Add(this._panel2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AutomaticUpdateDlg";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Automatic update";
			this.Layout += new LayoutEventHandler(this.AutomaticUpdateDlg_Layout);
			this._panel2.ResumeLayout(false);
			this._panel2.PerformLayout();
			this._panel3.ResumeLayout(false);
			this._panel3.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

        public static DialogResult PopupDialog(String version)
        {
            _versionNumber = version;
            AutomaticUpdateDlg dlg = new AutomaticUpdateDlg();
            dlg.ShowDialog();
            return dlg.DialogResult;
        }

		private void btnCancel_Click(object sender, EventArgs e)
		{
			StopTimer();
			this.Close();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			StopTimer();
			this.Close();
		}

		/// <summary>
		/// Stops ticking and detaches the handler. Removing a newly created delegate works because
		/// delegates with the same target and method compare equal. Any exception is ignored, so
		/// closing still goes ahead.
		/// </summary>
		private void StopTimer()
		{
			try
			{
				countDownTimer.Stop();
				countDownTimer.Tick -= new EventHandler(countDownTimer_Tick);	
			}
			catch (Exception)
			{
			}
		}

		protected void Localize()
		{
            this.Icon = BAResources.Instance.GetTrayIcon("App.ico");

            this.Text = ResourceStrings.GetString("AUTOMATICUPDATE_DLGTITLE") + " - " + _versionNumber;
			this._btnOk.Text = ResourceStrings.GetString("BTNOK");
			this._btnCancel.Text = ResourceStrings.GetString("CANCELBUTTON");
			this._btnSkipUpdate.Text = ResourceStrings.GetString("AUTOMATICUPDATE_SKIPUPDATE");
			this._lblExplanation.Text = ResourceStrings.GetString("AUTOMATICUPDATE_EXPLANATION");
			this._lblCountdown.Text = ResourceStrings.GetString("AUTOMATICUPDATE_COUNTDOWN");
		}

		private void UpdateCountDown()
		{
			try
			{
				// Shows the current value before lowering it, so with 3 left the ticks display 3,
				// 2, 1 and the fourth tick closes the form. A tick that arrives before the label's
				// handle exists changes nothing, which delays the countdown.
				if(_remainingSeconds > 0)
				{	
					if(_lblTime.IsHandleCreated)
					{		
						_lblTime.Invoke(new SimpleCall(delegate { _lblTime.Text = _remainingSeconds.ToString(); }));
						--_remainingSeconds;
					}
				}
				else
				{
					this.DialogResult = DialogResult.OK;
					StopTimer();
					this.Invoke(new SimpleCall(this.Close));
				}
			}
			catch (Exception)
			{
			}
		}

		private void AutomaticUpdateDlg_Layout(object sender, LayoutEventArgs e)
		{
			// The countdown caption auto-sizes to its localized text, so the number is moved to
			// sit 5 pixels after wherever that caption ends.
			_lblTime.Left = _lblCountdown.Left + _lblCountdown.Width + 5;
		}

		private void skipUpdate_Click(object sender, EventArgs e)
		{
			StopTimer();
			MessageBox.Show(ResourceStrings.GetString("AUTOMATICUPDATE_UPDATELINK"));
			this.DialogResult = DialogResult.Ignore;
			Close();
		}
    }
}
