/*
 * Shows a modal warning that the account's remaining space may not hold the selected data, with
 * the task name in the localized text, a link to the product website and a check box to stop the
 * warning. PopupDialog builds the form, blocks in ShowDialog and then returns the check box state.
 * The CheckedChanged handler copies that state into a static field, so it can still be read after
 * the form has closed. The link opens the website only after a left mouse press on it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DalnoVan.Utils.Text;
using DalnoVan.Utils.System;

using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Dialogs
{
	public class AccountToSmallWarningDlg : System.Windows.Forms.Form
	{
		#region Fields
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		public Exception exception;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lblExplanation;
		private System.Windows.Forms.LinkLabel linkSupport;
		private System.ComponentModel.Container components;
		private System.Windows.Forms.CheckBox checkBoxNeverShow;
		#region m_checked
		/// <summary>
		/// Static, so one value is shared by every instance and kept between popups. Only toggling
		/// the check box changes it, and PopupDialog returns it.
		/// </summary>
		static private bool m_checked = false;
		#endregion
		#region m_acceptLinkclick
		/// <summary>
		/// MouseDown on the link sets this flag and each LinkClicked clears it, so every navigation
		/// needs its own left press first.
		/// </summary>
		static private bool m_acceptLinkclick = false;
		#endregion
		#endregion

		public AccountToSmallWarningDlg(string taskName)
		{
			InitializeComponent();
			Localize(taskName);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel2 = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.lblExplanation = new System.Windows.Forms.Label();
			this.linkSupport = new System.Windows.Forms.LinkLabel();
			this.checkBoxNeverShow = new System.Windows.Forms.CheckBox();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnOK);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(10, 154);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(358, 40);
			this.panel2.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnOK.Location = new System.Drawing.Point(139, 9);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "Ok";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.lblExplanation);
			this.panel3.Controls.Add(this.linkSupport);
			this.panel3.Controls.Add(this.checkBoxNeverShow);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(10, 10);
			this.panel3.Name = "panel3";
			this.panel3.Padding = new System.Windows.Forms.Padding(5);
			this.panel3.Size = new System.Drawing.Size(358, 144);
			this.panel3.TabIndex = 2;
			// 
			// lblExplanation
			// 
			this.lblExplanation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblExplanation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblExplanation.Location = new System.Drawing.Point(5, 5);
			this.lblExplanation.Name = "lblExplanation";
			this.lblExplanation.Size = new System.Drawing.Size(348, 79);
			this.lblExplanation.TabIndex = 3;
			this.lblExplanation.Text = "The remaining size of your account may not be sufficient for the selected data. " +
				"You can get information on how to upgrade your account with the support link below.";

			//
			// linkSupport
			//
			this.linkSupport.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.linkSupport.Location = new System.Drawing.Point(5,84);
			this.linkSupport.Name = "linkSupport";
			this.linkSupport.Size = new System.Drawing.Size(348, 25);
			this.linkSupport.TabIndex = 4;
			this.linkSupport.TabStop = true;
			this.linkSupport.Text = "linkSupport";
			this.linkSupport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSupport_LinkClicked);
			this.linkSupport.MouseDown += new System.Windows.Forms.MouseEventHandler(this.linkSupport_MouseDown);

			//
			// checkBoxNeverShow
			//
			this.checkBoxNeverShow.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.checkBoxNeverShow.Location = new System.Drawing.Point(5, 109);
			this.checkBoxNeverShow.Name = "checkBoxNeverShow";
			this.checkBoxNeverShow.Size = new System.Drawing.Size(348, 30);
			this.checkBoxNeverShow.TabIndex = 5 ;
			this.checkBoxNeverShow.Text = "Do not show this dialog again" ;
			this.checkBoxNeverShow.CheckedChanged += new System.EventHandler(this.checkBoxNeverShow_CheckedChanged);

			// 
			// AccountToSmallWarningDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(378, 204);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AccountToSmallWarningDlg";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Automatic update";
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

        public static bool PopupDialog(string taskName)
        {
            AccountToSmallWarningDlg dlg = new AccountToSmallWarningDlg(taskName);
            dlg.ShowDialog();
            return m_checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
             this.Close();
        }

        protected void Localize(string taskName)
        {
            this.Icon = BAResources.Instance.GetTrayIcon("App.ico");
            
            this.Text = ResourceStrings.GetString("ACCOUNTOOSMALL_DLGTITLE");
            this.btnOK.Text = ResourceStrings.GetString("BTNOK");
            this.lblExplanation.Text = MessageFormat.DoFormat(ResourceStrings.GetString("ACCOUNTOOSMALL_EXPLANATION"), taskName);
            this.linkSupport.Text = BAResources.Instance.Website;
            this.checkBoxNeverShow.Text = ResourceStrings.GetString("ACCOUNTOOSMALL_DONOTSHOWDIALOG") ;
        }

        private void linkSupport_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A right or middle press sets the flag to false, so a click made with those buttons
            // does not open the site.
            m_acceptLinkclick = ( e.Button == MouseButtons.Left ) ;
        }

        private void linkSupport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if ( m_acceptLinkclick )
                Win32.Navigate(BAResources.Instance.Website);
            m_acceptLinkclick = false ;
        }

        private void checkBoxNeverShow_CheckedChanged(object sender, System.EventArgs e)
        {
            m_checked = checkBoxNeverShow.Checked ;
        }
    }
}
