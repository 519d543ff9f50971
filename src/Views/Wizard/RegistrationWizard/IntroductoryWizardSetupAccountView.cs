/*
 * Provides the wizard page where the user enters a sign-in name and password, sees a read-only
 * computer name, and can follow a registration link or request a password e-mail. As on the server
 * page, the constructor builds the controls, creates the presenter and lets it localize them.
 * Activation goes to the presenter and then focuses the name box. Other code fills and reads the
 * fields through the UserName, Password, ComputerName and UseRegistrationLink properties. Enter
 * moves from the name box to the password box and from there asks the presenter to proceed; empty
 * fields only raise error icons and do not hold focus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DalnoVan.Forms;
using DalnoVan.Backup.Explorer.Control;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Common.Controls;
using DalnoVan.Remoting.Client.Factory;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
    /// <summary>
    /// Summary description for IntroductoryWizardSetupAccountView.
    /// </summary>
    public class IntroductoryWizardSetupAccountView : UserControl, IView, IWizardView, IWizardViewRefactored, IIntroductoryWizardSetupAccountView, ILocalizableView
    {
        internal Label lblComputer;
        internal Label lblPassword;
        internal Label lblUserName;

        private Label lblWhatToDo;
        private PaintPanel MainPanel;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Label lblInformationMessage;

        private PictureBox picInformation;
        /// <summary>
        /// Filled only through ComputerName and marked read-only, so the user cannot edit it.
        /// </summary>
        internal TextBox textBoxComputerName;
        internal TextBox textBoxPassword;
        internal System.Windows.Forms.TextBox textBoxUserName;
        /// <summary>
        /// Shown or hidden through UseRegistrationLink; a click opens the registration link taken
        /// from the resources.
        /// </summary>
        private LinkLabel linkLabelWhatToDo;

        private LinkLabel labelForgotPassword;
        /// <summary>
        /// Holds the per-field error icons set by the Validating handlers; setting an empty message
        /// removes an icon.
        /// </summary>
        private ErrorProvider errorProvider;

        /// <summary>
        /// Created once in ActivatePresenter; it receives activation, the Enter key on the password
        /// box, and supplies the URL for the password e-mail.
        /// </summary>
        private IntroductoryWizardSetupAccountViewPresenter presenter;

        public IntroductoryWizardSetupAccountView()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because OnViewReady localizes controls that
            // only exist once they are built.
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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MainPanel = new DalnoVan.Common.Controls.PaintPanel();
            this.labelForgotPassword = new System.Windows.Forms.LinkLabel();
            this.linkLabelWhatToDo = new System.Windows.Forms.LinkLabel();
            this.lblInformationMessage = new System.Windows.Forms.Label();
            this.picInformation = new System.Windows.Forms.PictureBox();
            this.textBoxComputerName = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.lblComputer = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblWhatToDo = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.MainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picInformation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(247)), ((byte)(250)));
            this.MainPanel.Controls.Add(this.labelForgotPassword);
            this.MainPanel.Controls.Add(this.linkLabelWhatToDo);
            this.MainPanel.Controls.Add(this.lblInformationMessage);
            this.MainPanel.Controls.Add(this.picInformation);
            this.MainPanel.Controls.Add(this.textBoxComputerName);
            this.MainPanel.Controls.Add(this.textBoxPassword);
            this.MainPanel.Controls.Add(this.textBoxUserName);
            this.MainPanel.Controls.Add(this.lblComputer);
            this.MainPanel.Controls.Add(this.lblPassword);
            this.MainPanel.Controls.Add(this.lblUserName);
            this.MainPanel.Controls.Add(this.lblWhatToDo);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(701, 479);
            this.MainPanel.TabIndex = 0;
            // 
            // labelForgotPassword
            // 
            this.labelForgotPassword.BackColor = System.Drawing.Color.Transparent;
            this.labelForgotPassword.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelForgotPassword.ForeColor = System.Drawing.Color.Black;
            this.labelForgotPassword.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelForgotPassword.LinkColor = System.Drawing.Color.Black;
            this.labelForgotPassword.Location = new System.Drawing.Point(135, 128);
            this.labelForgotPassword.Name = "labelForgotPassword";
            this.labelForgotPassword.Size = new System.Drawing.Size(192, 24);
            this.labelForgotPassword.TabIndex = 6;
            this.labelForgotPassword.TabStop = true;
            this.labelForgotPassword.Text = "Forgot your password?";
            this.labelForgotPassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ForgotPasswordLabel_LinkClicked);
            // 
            // linkLabelWhatToDo
            // 
            this.linkLabelWhatToDo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelWhatToDo.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelWhatToDo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.linkLabelWhatToDo.ForeColor = System.Drawing.Color.Black;
            this.linkLabelWhatToDo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.linkLabelWhatToDo.LinkColor = System.Drawing.Color.Black;
            this.linkLabelWhatToDo.Location = new System.Drawing.Point(26, 40);
            this.linkLabelWhatToDo.Name = "linkLabelWhatToDo";
            this.linkLabelWhatToDo.Size = new System.Drawing.Size(548, 24);
            this.linkLabelWhatToDo.TabIndex = 1;
            this.linkLabelWhatToDo.TabStop = true;
            this.linkLabelWhatToDo.Text = "Reseller link";
            this.linkLabelWhatToDo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelWhatToDo_LinkClicked);
            // 
            // lblInformationMessage
            // 
            this.lblInformationMessage.Location = new System.Drawing.Point(61, 214);
            this.lblInformationMessage.Name = "lblInformationMessage";
            this.lblInformationMessage.Size = new System.Drawing.Size(496, 25);
            this.lblInformationMessage.TabIndex = 9;
            this.lblInformationMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picInformation
            // 
            this.picInformation.Location = new System.Drawing.Point(30, 216);
            this.picInformation.Name = "picInformation";
            this.picInformation.Size = new System.Drawing.Size(21, 21);
            this.picInformation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picInformation.TabIndex = 30;
            this.picInformation.TabStop = false;
            // 
            // textBoxComputerName
            // 
            this.textBoxComputerName.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.textBoxComputerName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxComputerName.Location = new System.Drawing.Point(135, 157);
            this.textBoxComputerName.Name = "textBoxComputerName";
            this.textBoxComputerName.ReadOnly = true;
            this.textBoxComputerName.Size = new System.Drawing.Size(192, 20);
            this.textBoxComputerName.TabIndex = 8;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxPassword.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxPassword.Location = new System.Drawing.Point(135, 101);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(192, 20);
            this.textBoxPassword.TabIndex = 5;
            this.textBoxPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxPassword_KeyDown);
            this.textBoxPassword.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxPassword_Validating);
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxUserName.Location = new System.Drawing.Point(135, 69);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(192, 20);
            this.textBoxUserName.TabIndex = 3;
            this.textBoxUserName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxUserName_KeyDown);
            this.textBoxUserName.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxUserName_Validating);
            // 
            // lblComputer
            // 
            this.lblComputer.BackColor = System.Drawing.Color.Transparent;
            this.lblComputer.ForeColor = System.Drawing.Color.Black;
            this.lblComputer.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblComputer.Location = new System.Drawing.Point(24, 159);
            this.lblComputer.Name = "lblComputer";
            this.lblComputer.Size = new System.Drawing.Size(96, 16);
            this.lblComputer.TabIndex = 7;
            this.lblComputer.Text = "Computer:";
            // 
            // lblPassword
            // 
            this.lblPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblPassword.ForeColor = System.Drawing.Color.Black;
            this.lblPassword.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblPassword.Location = new System.Drawing.Point(24, 109);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(96, 16);
            this.lblPassword.TabIndex = 4;
            this.lblPassword.Text = "Password:";
            // 
            // lblUserName
            // 
            this.lblUserName.BackColor = System.Drawing.Color.Transparent;
            this.lblUserName.ForeColor = System.Drawing.Color.Black;
            this.lblUserName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblUserName.Location = new System.Drawing.Point(24, 69);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(105, 16);
            this.lblUserName.TabIndex = 2;
            this.lblUserName.Text = "Sign-in name:";
            // 
            // lblWhatToDo
            // 
            this.lblWhatToDo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWhatToDo.BackColor = System.Drawing.Color.Transparent;
            this.lblWhatToDo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblWhatToDo.ForeColor = System.Drawing.Color.Black;
            this.lblWhatToDo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblWhatToDo.Location = new System.Drawing.Point(26, 16);
            this.lblWhatToDo.Name = "lblWhatToDo";
            this.lblWhatToDo.Size = new System.Drawing.Size(548, 24);
            this.lblWhatToDo.TabIndex = 0;
            this.lblWhatToDo.Text = "Enter your sign-in name and password";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // IntroductoryWizardSetupAccountView
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((byte)(186)), ((byte)(211)), ((byte)(233)));
            this.Controls.Add(this.MainPanel);
            this.Name = "IntroductoryWizardSetupAccountView";
            this.Size = new System.Drawing.Size(701, 479);
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picInformation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region IView Members
        #region IWizardView Members

        void IWizardView.NextView()
        {
        }

        bool IWizardView.IsFocusOnNext()
        {
            return false;
        }

        #endregion

        #region IView Members

        bool IView.CanActivate(bool onActivation)
        {
            return true;
        }

        void IView.BeforeActivate()
        {
        }

        bool IView.CanDeactivate(bool onDeactivation)
        {
            return true;
        }

        void IView.Deactivated()
        {
        }

        void IView.Activated()
        {
            presenter.OnViewActivated();

            this.textBoxUserName.Focus();
        }

        #endregion
        #endregion

        private void ActivatePresenter()
        {
            if (presenter == null)
            {
                presenter = new IntroductoryWizardSetupAccountViewPresenter();
                presenter.View = this;
            }

            presenter.OnViewReady();
        }

        #region IIntroductoryWizardSetupAccountView Members

        public IWizardPresenter Presenter
        {
            get { return presenter; }
        }

        public string UserName
        {
            get { return this.textBoxUserName.Text; }
            set { this.textBoxUserName.Text = value; }
        }

        public string Password
        {
            get { return this.textBoxPassword.Text; }
            set { this.textBoxPassword.Text = value; }
        }

        /// <summary>
        /// Write-only: the text box is read-only and nothing here reads its value back.
        /// </summary>
        public string ComputerName
        {
            set { this.textBoxComputerName.Text = value; }
        }

        /// <summary>
        /// Affects only the link label; the information message and picture beside it stay visible
        /// either way.
        /// </summary>
        public bool UseRegistrationLink
        {
            set { linkLabelWhatToDo.Visible = value; }
        }

        #region ILocalizableView Members

        public void Localize()
        {
            lblUserName.Text = ResourceStrings.GetString("RW_LBLUSERNAME");
            lblPassword.Text = ResourceStrings.GetString("LBLPASSWORD");
            labelForgotPassword.Text = ResourceStrings.GetString("FORGOTPASSWORDLABEL");
            lblComputer.Text = ResourceStrings.GetString("LBLCOMPUTER");
            lblWhatToDo.Text = ResourceStrings.GetString("LBLWHATTODO");

            // The two resource strings are joined with no separator, so any spacing between them
            // must be inside the resources.
            this.linkLabelWhatToDo.Text = ResourceStrings.GetString("LBLRESELLER") + ResourceStrings.GetString("LBLRESELLER_CLICKHERE");
            this.lblInformationMessage.Text = ResourceStrings.GetString("LBLRESELLER_RESELLER");
            this.picInformation.Image = BAResources.Instance.GetHelpLogo();
        }

        #endregion

        /// <summary>
        /// Whitespace counts as filled, so a name made of a single space passes this check.
        /// </summary>
        public bool ValidateData()
        {
            return !String.IsNullOrEmpty(textBoxUserName.Text) && !String.IsNullOrEmpty(textBoxPassword.Text);
        }

        #endregion

        private void ForgotPasswordLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The try/finally makes EndUpdate run even when sending the e-mail or showing a
            // message throws.
            Forms.Controller.BeginUpdate();
            try
            {
                // An empty name gets a warning instead of a request; a name made only of spaces
                // still counts as present and is sent.
                if (this.textBoxUserName.Text.Length > 0)
                {
                    // The success handler is set before the send call, so it is in place when the
                    // e-mail service reports that the message was sent.
                    Singleton<FactoryManager>.Instance.RemoteObjectsFactory.EMailService.PasswordByEMailSentHandler = () =>
                                                                      {
                                                                          Utils.System.MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("EMAIL_SEND_SUCCESS"));
                                                                      };

                    Singleton<FactoryManager>.Instance.RemoteObjectsFactory.EMailService.SendPasswordByEmail(
                        this.textBoxUserName.Text,
                        this.presenter.BackupServiceUrl);
                }
                else
                {
                    Utils.System.MessageDialogs.ShowWarningMessage(ResourceStrings.GetString("USERNAME_QUERY"));
                }
            }
            finally
            {
                Forms.Controller.EndUpdate();
            }
        }
        private void linkLabelWhatToDo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Utils.System.Win32.Navigate(BAResources.Instance.RegistrationLink);
        }

        /// <summary>
        /// e.Cancel is never set, so an empty field only shows the error icon and focus can still
        /// leave the box; the password handler below works the same way.
        /// </summary>
        private void textBoxUserName_Validating(object sender, CancelEventArgs e)
        {
            if (String.IsNullOrEmpty(textBoxUserName.Text))
            {
                this.errorProvider.SetError(textBoxUserName, ResourceStrings.GetString("USERNAME_QUERY"));
            }
            else
            {
                this.errorProvider.SetError(textBoxUserName, String.Empty);
            }
        }

        private void textBoxPassword_Validating(object sender, CancelEventArgs e)
        {
            if (String.IsNullOrEmpty(textBoxPassword.Text))
            {
                this.errorProvider.SetError(textBoxPassword, ResourceStrings.GetString("PASSWORD_QUERY"));
            }
            else
            {
                this.errorProvider.SetError(textBoxPassword, String.Empty);
            }
        }

        private void textBoxUserName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the name box only moves focus to the password box and does not proceed.
            if (e.KeyCode == Keys.Return)
            {
                this.textBoxPassword.Focus();
                e.Handled = true;
            }
        }

        private void textBoxPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter in the password box is consumed and asks the presenter to move on;
                // ValidateData is not called here.
                e.Handled = true;
                this.presenter.OnProceedToNextStep();
            }
        }
    }
}
