/*
 * Shows the wizard's intro page: static text, two bullet rows and a registration link. The
 * constructor builds the controls first and then creates an IntroductoryWizardViewPresenter, which
 * localizes the text and chooses whether the link is visible. A left mouse press on the link is
 * passed to the presenter to open the registration link. Moving forward from this page always goes
 * to the "intro-account" view, and the view never blocks activation or deactivation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DalnoVan.Common.Controls;
using DalnoVan.Forms;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
	public class IntroductoryWizardView : UserControl, IView, IWizardView, IWizardViewRefactored, IIntroductoryWizardView, ILocalizableView
	{
		#region IWizardView Members

		/// <summary>
		/// The next step from this page is fixed, and no data is passed along to it.
		/// </summary>
		void IWizardView.NextView()
		{
			Controller.GoTo("intro-account","initialization", null);
		}

		bool IWizardView.IsFocusOnNext()
		{
			return false;
		}

		#endregion

		#region IView Members

		/// <summary>
		/// This page holds no state to check or save, so activation and deactivation are always
		/// allowed and the hooks below do nothing.
		/// </summary>
		bool IView.CanActivate(bool onActivation)
		{
			return true;
		}

		void IView.BeforeActivate()
		{
		}

		void IView.Activated()
		{
		}

		bool IView.CanDeactivate(bool onDeactivation)
		{
			return true;
		}

		void IView.Deactivated()
		{
		}

		#endregion

		#region properties
		/// <summary>
		/// Write-only. It shows or hides the registration link label, and the presenter sets it in
		/// OnViewReady.
		/// </summary>
		public bool UseRegistrationLink
		{
			set { this.RegistrationLabel.Visible = value; }
		}
		#endregion
		#region declares
		private PaintPanel MainPanel;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label lblStep1;
		private System.Windows.Forms.Label lblGo;
		internal System.Windows.Forms.LinkLabel RegistrationLabel;
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblAction;
		private System.Windows.Forms.Label lblStep2;
		private System.Windows.Forms.Label lblButtonsExplained;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private bool m_acceptLinkclick;
		private IntroductoryWizardViewPresenter presenter;
		#endregion

		#region construct destruct
		/// <summary>
		/// InitializeComponent must run before ActivatePresenter. OnViewReady at once calls
		/// Localize and sets UseRegistrationLink, and both write to controls that would otherwise
		/// still be null.
		/// </summary>
		public IntroductoryWizardView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//finally the presenter is needed for handling data flow and event flow
			//NOTE! The presenter must always be constructed after the view when constructing the presenter, since
			// the presenter use constructs inside the view.
			ActivatePresenter();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion


		#region components

		#region IWizardView
		/// <summary>
		/// The presenter is created and wired back to this view only once, but OnViewReady runs on
		/// every call, so the text is localized again each time.
		/// </summary>
		private void ActivatePresenter()
		{
			if (this.presenter == null)
			{
				this.presenter = new IntroductoryWizardViewPresenter();
				this.presenter.View = this;
			}

			this.presenter.OnViewReady();
		}

		public IWizardPresenter Presenter
		{
			get { return this.presenter; }
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.MainPanel = new PaintPanel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblGo = new System.Windows.Forms.Label();
			this.lblAction = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lblStep1 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lblStep2 = new System.Windows.Forms.Label();
			this.RegistrationLabel = new System.Windows.Forms.LinkLabel();
			this.lblButtonsExplained = new System.Windows.Forms.Label();
			this.MainPanel.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainPanel
			// 
			this.MainPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(244)), ((System.Byte)(247)), ((System.Byte)(250)));
			this.MainPanel.Controls.Add(this.flowLayoutPanel1);
			this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainPanel.Location = new System.Drawing.Point(0, 0);
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Size = new System.Drawing.Size(589, 356);
			this.MainPanel.TabIndex = 10;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.lblGo);
			this.flowLayoutPanel1.Controls.Add(this.lblAction);
			this.flowLayoutPanel1.Controls.Add(this.tableLayoutPanel1);
			this.flowLayoutPanel1.Controls.Add(this.RegistrationLabel);
			this.flowLayoutPanel1.Controls.Add(this.lblButtonsExplained);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Padding = new Padding(18
				, 28
				, 18
				, 28);
			this.flowLayoutPanel1.Size = new System.Drawing.Size(589, 356);
			this.flowLayoutPanel1.TabIndex = 32;
			// 
			// lblGo
			// 
			this.lblGo.AutoSize = true;
			this.lblGo.BackColor = System.Drawing.Color.Transparent;
			this.lblGo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblGo.ForeColor = System.Drawing.Color.Black;
			this.lblGo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblGo.Location = new System.Drawing.Point(21, 28);
			this.lblGo.Name = "lblGo";
			this.lblGo.Size = new System.Drawing.Size(543, 26);
			this.lblGo.TabIndex = 0;
			this.lblGo.Text = "Get started right now with the DalnoVan Introductory Wizard, which will ask you" +
				"  questions to help you";
			// 
			// lblAction
			// 
			this.lblAction.AutoSize = true;
			this.lblAction.BackColor = System.Drawing.Color.Transparent;
			this.lblAction.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblAction.ForeColor = System.Drawing.Color.Black;
			this.lblAction.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblAction.Location = new System.Drawing.Point(21, 84);
			this.lblAction.Margin = new Padding(3, 30, 3, 0);
			this.lblAction.Name = "lblAction";
			this.lblAction.Size = new System.Drawing.Size(94, 13);
			this.lblAction.TabIndex = 30;
			this.lblAction.Text = "This wizard will:";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.lblStep1, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.label6, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblStep2, 1, 1);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(58, 107);
			this.tableLayoutPanel1.Margin = new Padding(40, 10, 3, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(212, 50);
			this.tableLayoutPanel1.TabIndex = 34;
			// 
			// lblStep1
			// 
			this.lblStep1.Anchor = AnchorStyles.Left;
			this.lblStep1.AutoSize = true;
			this.lblStep1.BackColor = System.Drawing.Color.Transparent;
			this.lblStep1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblStep1.ForeColor = System.Drawing.Color.Black;
			this.lblStep1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblStep1.Location = new System.Drawing.Point(20, 6);
			this.lblStep1.Margin = new Padding(6);
			this.lblStep1.Name = "lblStep1";
			this.lblStep1.Size = new System.Drawing.Size(186, 13);
			this.lblStep1.TabIndex = 2;
			this.lblStep1.Text = "Setup your account information";
			// 
			// label6
			// 
			this.label6.Anchor = AnchorStyles.Left;
			this.label6.AutoSize = true;
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Font = new System.Drawing.Font("Webdings", 3.75F);
			this.label6.ForeColor = System.Drawing.Color.Black;
			this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label6.Location = new System.Drawing.Point(3, 10);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(8, 5);
			this.label6.TabIndex = 6;
			this.label6.Text = "n";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Left;
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Webdings", 3.75F);
			this.label1.ForeColor = System.Drawing.Color.Black;
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(3, 35);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(8, 5);
			this.label1.TabIndex = 29;
			this.label1.Text = "n";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblStep2
			// 
			this.lblStep2.Anchor = AnchorStyles.Left;
			this.lblStep2.AutoSize = true;
			this.lblStep2.BackColor = System.Drawing.Color.Transparent;
			this.lblStep2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblStep2.ForeColor = System.Drawing.Color.Black;
			this.lblStep2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblStep2.Location = new System.Drawing.Point(20, 31);
			this.lblStep2.Margin = new Padding(6);
			this.lblStep2.Name = "lblStep2";
			this.lblStep2.Size = new System.Drawing.Size(186, 13);
			this.lblStep2.TabIndex = 28;
			this.lblStep2.Text = "Setup your account information";
			// 
			// RegistrationLabel
			// 
			this.RegistrationLabel.AutoSize = true;
			this.RegistrationLabel.BackColor = System.Drawing.Color.Transparent;
			this.RegistrationLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.RegistrationLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 336);
			this.RegistrationLabel.LinkColor = System.Drawing.Color.Black;
			this.RegistrationLabel.Location = new System.Drawing.Point(58, 168);
			this.RegistrationLabel.Margin = new Padding(40, 8, 3, 0);
			this.RegistrationLabel.Name = "RegistrationLabel";
			this.RegistrationLabel.Size = new System.Drawing.Size(80, 17);
			this.RegistrationLabel.TabIndex = 27;
			this.RegistrationLabel.TabStop = true;
			this.RegistrationLabel.Text = "registration link";
			this.RegistrationLabel.UseCompatibleTextRendering = true;
			this.RegistrationLabel.MouseDown += new MouseEventHandler(RegistrationLabel_MouseDown);
			// 
			// lblButtonsExplained
			// 
			this.lblButtonsExplained.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lblButtonsExplained.AutoSize = true;
			this.lblButtonsExplained.BackColor = System.Drawing.Color.Transparent;
			this.lblButtonsExplained.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblButtonsExplained.ForeColor = System.Drawing.Color.Black;
			this.lblButtonsExplained.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblButtonsExplained.Location = new System.Drawing.Point(21, 201);
			this.lblButtonsExplained.Margin = new Padding(3, 16, 3, 0);
			this.lblButtonsExplained.Name = "lblButtonsExplained";
			this.lblButtonsExplained.Size = new System.Drawing.Size(543, 13);
			this.lblButtonsExplained.TabIndex = 31;
			this.lblButtonsExplained.Text = "This wizard will:";
			// 
			// IntroductoryWizardView
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(186)), ((System.Byte)(211)), ((System.Byte)(233)));
			this.Controls.Add(this.MainPanel);
			this.Name = "IntroductoryWizardView";
			this.Size = new System.Drawing.Size(589, 356);
			this.MainPanel.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
		#endregion

		#region IIntroductoryWizardView Members

		/// <summary>
		/// Replaces the designer's placeholder text with localized strings. label6 is a Webdings
		/// bullet glyph whose colour is reset here.
		/// </summary>
		public void Localize()
		{
			this.RegistrationLabel.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("REGISTRATIONLINK");
			this.label6.ForeColor = Color.Black;

			this.lblGo.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("LBLGO");
			this.lblStep1.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("LBLSTEP1");
			this.lblStep2.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("LBLSTEP2");
			this.lblAction.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("LBLREGISTRATIONWIZARD_ACTION");
			this.lblButtonsExplained.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("BUTTONSEXPLAINED");
		}

		#endregion

		/// <summary>
		/// The link reacts on mouse down, not on a click event, and only to the left button.
		/// </summary>
		private void RegistrationLabel_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				presenter.OnOpenRegistrationLink();
		}
	}
}
