/*
 * Shows one report event at a time from a list view's items, each item's Tag holding a
 * Reporter.ReportEvent, and lets the user step through them. The constructor localizes the fixed
 * labels, stores the collection and starting index, then calls UpdateView, which fills the date,
 * type, message and title from the current item. The up and down buttons move the shared
 * collectionIndex, wrapping from one end to the other only after the user answers Yes to a prompt,
 * and then call UpdateView again. The copy button puts the shown fields on the clipboard as
 * tab-separated text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DalnoVan.Utils.Text;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;

namespace DalnoVan.Facade
{
	/// <summary>
	/// Summary description for ReportDetailsDlg.
	/// </summary>
	public class ReportDetailsDlg : ScaledForm
	{
		#region Events
		#endregion

		#region Attributes
		/// <summary>
		/// Position of the shown item in itemCollection; UpdateView indexes with it, so it must
		/// stay within 0..Count-1.
		/// </summary>
		private int collectionIndex = -1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Event read from the current item's Tag, refreshed on every UpdateView.
		/// </summary>
		private Reporter.ReportEvent reportEvent = null;
		private System.Windows.Forms.ListView.ListViewItemCollection itemCollection = null;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.TextBox txtDate;
		private System.Windows.Forms.Label lblDate;
		private System.Windows.Forms.TextBox txtLogType;
		private System.Windows.Forms.TabControl tbcEvent;
		private System.Windows.Forms.TabPage tbpMain;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.Button btnDown;
		private System.Windows.Forms.Button btnCopy;
		private System.Windows.Forms.Label lblReport;
		private System.Windows.Forms.TextBox txtReport;
		private System.Windows.Forms.Label lblType;
		#endregion

		#region Methods

		/// <summary>
		/// currentIndex must be a valid index into items, or the first UpdateView call throws.
		/// </summary>
		public ReportDetailsDlg(ListView.ListViewItemCollection items, int currentIndex, bool isBackup)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Sets a title from isBackup, but UpdateView runs afterwards and replaces it with one
			// based on the event's own type.
			Localize(isBackup);

			this.itemCollection = items;
			this.collectionIndex = currentIndex;

			UpdateView();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportDetailsDlg));
			this.btnClose = new System.Windows.Forms.Button();
			this.tbcEvent = new System.Windows.Forms.TabControl();
			this.tbpMain = new System.Windows.Forms.TabPage();
			this.btnCopy = new System.Windows.Forms.Button();
			this.btnDown = new System.Windows.Forms.Button();
			this.btnUp = new System.Windows.Forms.Button();
			this.lblReport = new System.Windows.Forms.Label();
			this.txtDate = new System.Windows.Forms.TextBox();
			this.lblDate = new System.Windows.Forms.Label();
			this.txtReport = new System.Windows.Forms.TextBox();
			this.txtLogType = new System.Windows.Forms.TextBox();
			this.lblType = new System.Windows.Forms.Label();
			this.tbcEvent.SuspendLayout();
			this.tbpMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnClose.Location = new System.Drawing.Point(288, 360);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 23);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// tbcEvent
			// 
			this.tbcEvent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbcEvent.Controls.Add(this.tbpMain);
			this.tbcEvent.ItemSize = new System.Drawing.Size(42, 18);
			this.tbcEvent.Location = new System.Drawing.Point(16, 16);
			this.tbcEvent.Name = "tbcEvent";
			this.tbcEvent.SelectedIndex = 0;
			this.tbcEvent.Size = new System.Drawing.Size(352, 328);
			this.tbcEvent.TabIndex = 1;
			// 
			// tbpMain
			// 
			this.tbpMain.Controls.Add(this.btnCopy);
			this.tbpMain.Controls.Add(this.btnDown);
			this.tbpMain.Controls.Add(this.btnUp);
			this.tbpMain.Controls.Add(this.lblReport);
			this.tbpMain.Controls.Add(this.txtDate);
			this.tbpMain.Controls.Add(this.lblDate);
			this.tbpMain.Controls.Add(this.txtReport);
			this.tbpMain.Controls.Add(this.txtLogType);
			this.tbpMain.Controls.Add(this.lblType);
			this.tbpMain.Location = new System.Drawing.Point(4, 22);
			this.tbpMain.Name = "tbpMain";
			this.tbpMain.Size = new System.Drawing.Size(344, 302);
			this.tbpMain.TabIndex = 0;
			this.tbpMain.Text = "Event";
			// 
			// btnCopy
			// 
			this.btnCopy.Image = ((System.Drawing.Image)(resources.GetObject("btnCopy.Image")));
			this.btnCopy.Location = new System.Drawing.Point(272, 80);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new System.Drawing.Size(48, 23);
			this.btnCopy.TabIndex = 22;
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnDown
			// 
			this.btnDown.Image = ((System.Drawing.Image)(resources.GetObject("btnDown.Image")));
			this.btnDown.Location = new System.Drawing.Point(272, 40);
			this.btnDown.Name = "btnDown";
			this.btnDown.Size = new System.Drawing.Size(48, 23);
			this.btnDown.TabIndex = 21;
			this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
			// 
			// btnUp
			// 
			this.btnUp.Image = ((System.Drawing.Image)(resources.GetObject("btnUp.Image")));
			this.btnUp.Location = new System.Drawing.Point(272, 8);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(48, 23);
			this.btnUp.TabIndex = 20;
			this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
			// 
			// lblReport
			// 
			this.lblReport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblReport.Location = new System.Drawing.Point(8, 80);
			this.lblReport.Name = "lblReport";
			this.lblReport.Size = new System.Drawing.Size(112, 18);
			this.lblReport.TabIndex = 18;
			this.lblReport.Text = "Report:";
			// 
			// txtDate
			// 
			this.txtDate.BackColor = System.Drawing.SystemColors.Control;
			this.txtDate.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtDate.Location = new System.Drawing.Point(80, 16);
			this.txtDate.Name = "txtDate";
			this.txtDate.ReadOnly = true;
			this.txtDate.Size = new System.Drawing.Size(176, 14);
			this.txtDate.TabIndex = 16;
			// 
			// lblDate
			// 
			this.lblDate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblDate.Location = new System.Drawing.Point(8, 16);
			this.lblDate.Name = "lblDate";
			this.lblDate.Size = new System.Drawing.Size(56, 16);
			this.lblDate.TabIndex = 15;
			this.lblDate.Text = "Date:";
			// 
			// txtReport
			// 
			this.txtReport.BackColor = System.Drawing.Color.White;
			this.txtReport.Location = new System.Drawing.Point(16, 112);
			this.txtReport.Multiline = true;
			this.txtReport.Name = "txtReport";
			this.txtReport.ReadOnly = true;
			this.txtReport.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtReport.Size = new System.Drawing.Size(304, 176);
			this.txtReport.TabIndex = 11;
			// 
			// txtLogType
			// 
			this.txtLogType.BackColor = System.Drawing.SystemColors.Control;
			this.txtLogType.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtLogType.Location = new System.Drawing.Point(80, 48);
			this.txtLogType.Name = "txtLogType";
			this.txtLogType.ReadOnly = true;
			this.txtLogType.Size = new System.Drawing.Size(176, 14);
			this.txtLogType.TabIndex = 9;
			// 
			// lblType
			// 
			this.lblType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblType.Location = new System.Drawing.Point(8, 48);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(48, 16);
			this.lblType.TabIndex = 8;
			this.lblType.Text = "Type:";
			// 
			// ReportDetailsDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(386, 392);
			this.Controls.Add(this.tbcEvent);
			this.Controls.Add(this.btnClose);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReportDetailsDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Log Event Details ...";
			this.tbcEvent.ResumeLayout(false);
			this.tbpMain.ResumeLayout(false);
			this.tbpMain.PerformLayout();
			this.ResumeLayout(false);

		}

		private void UpdateView()
		{
			// The cast throws if an item's Tag is not a Reporter.ReportEvent.
			reportEvent = (Reporter.ReportEvent)itemCollection[collectionIndex].Tag;

			string dateStr = reportEvent.EventDate.ToLongDateString();
            
            // For Polish the culture's long date is replaced by year, month name and day; month 3
            // gives the key "MONTH_3".
            if (Singleton<ClientSettingsEngine>.Instance.Settings.Language == "PL")
			{
				string monthToDate = ResourceStrings.GetString("MONTH_" + reportEvent.EventDate.Month);

                dateStr = String.Format("{0} {1} {2}", reportEvent.EventDate.Year, monthToDate, reportEvent.EventDate.Day); 
			}
			txtLogType.Text = reportEvent.ReportType;
			txtDate.Text = MessageFormat.DoFormat(ResourceStrings.GetString("LOG_DATE_TIME"), 
													dateStr, 
													reportEvent.EventDate.ToLongTimeString());
			txtReport.Text = reportEvent.Message;
				
			// The title follows the event's own type, so stepping onto a restore event changes it.
			this.Text = GetWindowTitle(reportEvent.Type == Reporter.ReportType.Backup);
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Replaces the designer's English texts with resource strings.
		/// </summary>
		private void Localize(bool isBackup)
		{
			this.tbpMain.Text = ResourceStrings.GetString("TBPMAIN");
			this.btnClose.Text = ResourceStrings.GetString("BTNCLOSE");
			this.lblReport.Text = ResourceStrings.GetString("LBLREPORT");
			this.lblDate.Text = ResourceStrings.GetString("LBLDATE");
			this.lblType.Text = ResourceStrings.GetString("LBLTYPE");

			this.Text = GetWindowTitle(isBackup);
		}

		private void btnUp_Click(object sender, EventArgs e)
		{
			// At the first item, a Yes answer wraps to the last; No leaves the index and view
			// unchanged.
			if(collectionIndex == 0)
			{
				if (ClosingDialog("FIRSTLOG_MESSAGE")) return;
				collectionIndex = itemCollection.Count - 1;
			}
			else
			{
				collectionIndex--;
			}

			UpdateView();
		}

		private void btnDown_Click(object sender, EventArgs e)
		{
			// At the last item, a Yes answer wraps to the first; No leaves everything as it is.
			if(collectionIndex == itemCollection.Count - 1)
			{
				if (ClosingDialog("LASTLOG_MESSAGE")) return;
				collectionIndex = 0;
			}
			else
			{
				collectionIndex++;
			}

			UpdateView();
		}

		private void btnCopy_Click(object sender, EventArgs e)
		{
			// The report label gets one tab where the others get two, and every line ends in CRLF.
			string debugInfo = this.lblDate.Text + "\t\t" + this.txtDate.Text + "\r\n" +
							   this.lblType.Text + "\t\t" + this.txtLogType.Text + "\r\n" +
							   this.lblReport.Text + "\t" + this.txtReport.Text + "\r\n";
			
			ClipboardHelper.CopyToClipboard(debugInfo);
		}

		private string GetWindowTitle(bool isBackup)
		{
			return ResourceStrings.GetString(isBackup ? "BACKUPREPORT_DLGTITLE" : "RESTOREREPORT_DLGTITLE");
		}

		/// <summary>
		/// Returns true when the user answers No, meaning the caller should not move; nothing is
		/// closed here.
		/// </summary>
		private bool ClosingDialog(string message)
		{
			return (MessageBox.Show(ResourceStrings.GetString(message), 
									DalnoVan.Resources.BAResources.Instance.Title,
									MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
				DialogResult.No) ? true : false;
		}

		#endregion

	}
}
