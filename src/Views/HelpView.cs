/*
 * Shows support contact details (a heading, the application title, website, e-mail and telephone,
 * each with an icon) inside a bordered panel. The constructor builds the layout, then Localize
 * fills texts and icons from ResourceStrings and BAResources, and finally the direct children are
 * rescaled by comparing an 8.25pt font of the control's family with the control's own font.
 * Clicking the website link opens its text; clicking the e-mail link opens a mailto address built
 * from its text. The other handlers share m_acceptLinkclick: a mouse-down records whether the left
 * button was pressed, and the matching link-click reads and clears it.
 */
namespace DalnoVan.Views
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using DalnoVan.Utils.System;
	using DalnoVan.Resources;
	using DalnoVan.Resources.Constants.Language;

	/// <summary>
	/// Help module UI
	/// </summary>
	public class HelpView : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// True only between a left-button mouse-down and the next link-click handler that reads
		/// it, so a click acts only after a left press.
		/// </summary>
		private bool m_acceptLinkclick;

		#region Components

		private System.Windows.Forms.Label lblSupportMsg;

		private System.Windows.Forms.Label lblApplicationName;

		private System.Windows.Forms.PictureBox picSupportHome;
		private System.Windows.Forms.LinkLabel lnkSupportHome;

		private System.Windows.Forms.PictureBox picSupportContactMail;
		private System.Windows.Forms.LinkLabel lnkSupportContactMail;

		private System.Windows.Forms.PictureBox picSupportContactPhone;
		private System.Windows.Forms.Label lnkSupportContactPhone;

		private DalnoVan.Common.Controls.BAPanel baPanel1;
		public System.Windows.Forms.Panel MainPanel;
		private System.ComponentModel.Container components = null;
		#endregion Components

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public HelpView ()
		{
			// Must run before Localize, which writes into the controls created here.
			InitializeComponent();

			// localize
			Localize ();

			// attempt to get autoscaleobject os the font of the window;
			MainPanel.Dock = DockStyle.Fill;
			// Builds the reference font. If this.Font is already 8.25pt in the same family, both
			// autoscale sizes match, both ratios are 1 and no scaling happens; a larger own font
			// gives ratios below 1.
			float textSize = 8.25F;
			Font parentFont = new Font (Font.Name, textSize);
			SizeF parentFormAutoScaleDimension = Form.GetAutoScaleSize(parentFont);
			SizeF childFormAutoScaleDimension = Form.GetAutoScaleSize(this.Font);

			// scale the childs of the page
			ScaleChilds (this, parentFormAutoScaleDimension.Width / childFormAutoScaleDimension.Width, parentFormAutoScaleDimension.Height / childFormAutoScaleDimension.Height);
		}

		/// <summary>
		/// re scales all the child objects of a control
		/// </summary>
		private void ScaleChilds (Control ParentControl, float RatioX, float RatioY)
		{
			// Only ParentControl.Controls is iterated; the method itself does not recurse into
			// grandchildren.
			foreach (Control childControl in ParentControl.Controls)
			{
				// Skips the call when both ratios are exactly 1, so an unchanged layout is left
				// alone.
				if (!(1 == RatioX && 1 == RatioY))
				{
					childControl.Scale (RatioX, RatioY);
				}
			}
		}


		#endregion Constructor

		#region Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated methods
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.MainPanel = new System.Windows.Forms.Panel();
			this.lnkSupportContactPhone = new System.Windows.Forms.Label();
			this.picSupportContactPhone = new System.Windows.Forms.PictureBox();
			this.lnkSupportContactMail = new System.Windows.Forms.LinkLabel();
			this.picSupportContactMail = new System.Windows.Forms.PictureBox();
			this.lnkSupportHome = new System.Windows.Forms.LinkLabel();
			this.picSupportHome = new System.Windows.Forms.PictureBox();
			this.lblApplicationName = new System.Windows.Forms.Label();
			this.lblSupportMsg = new System.Windows.Forms.Label();
			this.baPanel1 = new DalnoVan.Common.Controls.BAPanel();
			this.MainPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picSupportContactPhone)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picSupportContactMail)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picSupportHome)).BeginInit();
			this.baPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainPanel
			// 
			this.MainPanel.AutoScroll = true;
			this.MainPanel.BackColor = System.Drawing.Color.FromArgb(186, 211, 233);
			this.MainPanel.Controls.Add(this.baPanel1);
			this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainPanel.Location = new System.Drawing.Point(0, 0);
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Size = new System.Drawing.Size(608, 493);
			this.MainPanel.TabIndex = 1;
			// 
			// lnkSupportContactPhone
			// 
			this.lnkSupportContactPhone.AutoSize = true;
			this.lnkSupportContactPhone.Location = new System.Drawing.Point(57, 142);
			this.lnkSupportContactPhone.Name = "lnkSupportContactPhone";
			this.lnkSupportContactPhone.Size = new System.Drawing.Size(38, 13);
			this.lnkSupportContactPhone.TabIndex = 2;
			this.lnkSupportContactPhone.Text = "Phone";
			// 
			// picSupportContactPhone
			// 
			this.picSupportContactPhone.Location = new System.Drawing.Point(33, 142);
			this.picSupportContactPhone.Name = "picSupportContactPhone";
			this.picSupportContactPhone.Size = new System.Drawing.Size(16, 16);
			this.picSupportContactPhone.TabIndex = 33;
			this.picSupportContactPhone.TabStop = false;
			// 
			// lnkSupportContactMail
			// 
			this.lnkSupportContactMail.Location = new System.Drawing.Point(57, 116);
			this.lnkSupportContactMail.Name = "lnkSupportContactMail";
			this.lnkSupportContactMail.Size = new System.Drawing.Size(432, 16);
			this.lnkSupportContactMail.TabIndex = 1;
			this.lnkSupportContactMail.TabStop = true;
			this.lnkSupportContactMail.Text = "Mail";
			this.lnkSupportContactMail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSupportContactMail_LinkClicked);
			// 
			// picSupportContactMail
			// 
			this.picSupportContactMail.Location = new System.Drawing.Point(33, 118);
			this.picSupportContactMail.Name = "picSupportContactMail";
			this.picSupportContactMail.Size = new System.Drawing.Size(16, 16);
			this.picSupportContactMail.TabIndex = 31;
			this.picSupportContactMail.TabStop = false;
			// 
			// lnkSupportHome
			// 
			this.lnkSupportHome.Location = new System.Drawing.Point(57, 93);
			this.lnkSupportHome.Name = "lnkSupportHome";
			this.lnkSupportHome.Size = new System.Drawing.Size(424, 16);
			this.lnkSupportHome.TabIndex = 0;
			this.lnkSupportHome.TabStop = true;
			this.lnkSupportHome.Text = "URL";
			this.lnkSupportHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSupportHome_LinkClicked);
			// 
			// picSupportHome
			// 
			this.picSupportHome.Location = new System.Drawing.Point(33, 94);
			this.picSupportHome.Name = "picSupportHome";
			this.picSupportHome.Size = new System.Drawing.Size(16, 16);
			this.picSupportHome.TabIndex = 29;
			this.picSupportHome.TabStop = false;
			// 
			// lblApplicationName
			// 
			this.lblApplicationName.AutoSize = true;
			this.lblApplicationName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblApplicationName.Location = new System.Drawing.Point(25, 46);
			this.lblApplicationName.Name = "lblApplicationName";
			this.lblApplicationName.Size = new System.Drawing.Size(105, 13);
			this.lblApplicationName.TabIndex = 4;
			this.lblApplicationName.Text = "Application Name";
			// 
			// lblSupportMsg
			// 
			this.lblSupportMsg.AutoSize = true;
			this.lblSupportMsg.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSupportMsg.Location = new System.Drawing.Point(25, 22);
			this.lblSupportMsg.Name = "lblSupportMsg";
			this.lblSupportMsg.Size = new System.Drawing.Size(180, 13);
			this.lblSupportMsg.TabIndex = 3;
			this.lblSupportMsg.Text = "For support, please contact us.";
			// 
			// baPanel1
			// 
			this.baPanel1.BackColor = System.Drawing.Color.White;
			this.baPanel1.BorderColor = System.Drawing.Color.FromArgb(186, 211, 233);
			this.baPanel1.Controls.Add(this.lnkSupportContactPhone);
			this.baPanel1.Controls.Add(this.lblSupportMsg);
			this.baPanel1.Controls.Add(this.picSupportContactPhone);
			this.baPanel1.Controls.Add(this.lblApplicationName);
			this.baPanel1.Controls.Add(this.lnkSupportContactMail);
			this.baPanel1.Controls.Add(this.picSupportHome);
			this.baPanel1.Controls.Add(this.picSupportContactMail);
			this.baPanel1.Controls.Add(this.lnkSupportHome);
			this.baPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.baPanel1.Location = new System.Drawing.Point(0, 0);
			this.baPanel1.Name = "baPanel1";
			this.baPanel1.Size = new System.Drawing.Size(608, 493);
			this.baPanel1.TabIndex = 35;
			// 
			// HelpView
			// 
			this.BackColor = System.Drawing.Color.Ivory;
			this.ClientSize = new System.Drawing.Size(608, 493);
			this.Controls.Add(this.MainPanel);
			this.Name = "HelpView";
			this.Text = "HelpView";
			this.MainPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picSupportContactPhone)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picSupportContactMail)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picSupportHome)).EndInit();
			this.baPanel1.ResumeLayout(false);
			this.baPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion Windows Form Designer generated methods

		/// <summary>
		/// fired on mouse down of the links
		/// </summary>
		private void linkSupport_MouseDown(object sender, MouseEventArgs e)
		{
			// A right or middle press sets the flag to false, so the following click is ignored.
			m_acceptLinkclick = e.Button == MouseButtons.Left;
		}

		/// <summary>
		/// fired on link click, launches the url
		/// </summary>
		private void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (m_acceptLinkclick)
			{
				// Opens the website from the resources, not the link's own text.
				Win32.Navigate(BAResources.Instance.Website);
			}
			// Cleared whether or not it navigated, so each click needs a new left press.
			m_acceptLinkclick = false;
		}

		/// <summary>
		/// fired on mouse down of the website label, accepts only left mouse button clicks
		/// </summary>
		private void lllWlWebsite_MouseDown(object sender, MouseEventArgs e)
		{
			m_acceptLinkclick = e.Button == MouseButtons.Left;
		}

		/// <summary>
		/// resets the registered leftclick
		/// </summary>
		private void lllWlWebsite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (m_acceptLinkclick)
			{
				// Only consumes the flag; nothing is opened here.
				m_acceptLinkclick = false;
			}
		}

		/// <summary>
		/// fired on mouse down of the Email label, accepts only left mouse button clicks
		/// </summary>
		private void lllWlEmail_MouseDown(object sender, MouseEventArgs e)
		{
			m_acceptLinkclick = e.Button == MouseButtons.Left;
		}

		/// <summary>
		/// intiate mail client on left mouseclick
		/// </summary>
		private void lllWlEmail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (m_acceptLinkclick)
			{
				// Opens the mail client with no recipient.
				Win32.Navigate("mailto:");
			}
			m_acceptLinkclick = false;
		}

		/// <summary>
		/// Localizes the control
		/// </summary>
		protected void Localize ()
		{
			lblSupportMsg.Text = ResourceStrings.GetString ("LBLWLTITLE");

			// Support Images
			picSupportHome.Image = BAResources.Instance.GetSupportImage (BAResources.SupportImages.HOME);
			picSupportContactMail.Image = BAResources.Instance.GetSupportImage (BAResources.SupportImages.EMAIL);
			picSupportContactPhone.Image = BAResources.Instance.GetSupportImage (BAResources.SupportImages.PHONE);
			// Support details
			lblApplicationName.Text = BAResources.Instance.Title;
			// A null or empty website leaves the label blank and hides only its icon; the same
			// rule applies to e-mail and telephone below.
			lnkSupportHome.Text = BAResources.Instance.Website;
			if (BAResources.Instance.Website == null || BAResources.Instance.Website.Length == 0)
			{
				picSupportHome.Hide();
			}

			lnkSupportContactMail.Text = BAResources.Instance.eMail;
			if (BAResources.Instance.eMail == null || BAResources.Instance.eMail.Length == 0)
			{
				picSupportContactMail.Hide();
			}

			lnkSupportContactPhone.Text = BAResources.Instance.Telephone;
			if (BAResources.Instance.Telephone == null || BAResources.Instance.Telephone.Length == 0)
			{
				picSupportContactPhone.Hide();
			}
		}

		private void lnkSupportHome_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Uses whatever text Localize assigned, which is the resource website.
			Win32.Navigate(lnkSupportHome.Text);
		}

		private void lnkSupportContactMail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// An empty address text yields just "mailto:".
			Win32.Navigate("mailto:" + lnkSupportContactMail.Text);
		}

		#endregion Methods
	}

}
