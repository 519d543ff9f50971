/*
 * Shows the wizard step where the user types a secret encryption key, either as a new key with
 * confirmation and reminder or as re-entry of an existing key. The constructor builds the
 * controls, then creates a presenter that localizes the text. On activation the presenter reloads
 * the fields and sets HasEncryptionKey, which decides which controls are visible and which checks
 * ValidateData runs. The presenter reads EncryptionKey and KeyReminder back and calls ValidateData
 * before moving on. Validating handlers show the same checks as error icons while typing, and
 * Enter walks through the fields and finally asks the presenter to advance.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Forms;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.System;
using DalnoVan.Views.Explorer;
using DalnoVan.Common.Controls;
using DalnoVan.Resources;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Entities;
using DalnoVan.Views.Interfaces.Interfaces.Wizard.RegistrationWizard;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
    public class IntroductoryWizardEncryptionTypeView : UserControl, IView, IWizardView, IWizardViewRefactored, IIntroductoryWizardEncryptionTypeView, ILocalizableView
    {
        #region Components

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox picInformation;
        internal System.Windows.Forms.Label lblRememberIt;
        internal System.Windows.Forms.Label KeyReminderLabel;
        internal System.Windows.Forms.LinkLabel ForgotKeyLabel;
        internal System.Windows.Forms.Label ConfirmSecretKeyLabel;
        internal System.Windows.Forms.Label SecretKeyLabel;
        internal System.Windows.Forms.Label lblExplanation1;
        internal System.Windows.Forms.Label lblExplanation2;
        internal System.Windows.Forms.TextBox textBoxSecretKey;
        internal System.Windows.Forms.TextBox textBoxConfirmKey;
        internal System.Windows.Forms.TextBox textBoxKeyReminder;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private PaintPanel MainPanel;
        #endregion

        #region Class attributes

        IntroductoryWizardEncryptionTypeViewPresenter presenter;
        /// <summary>
        /// Holds the last value given to HasEncryptionKey. False means a new key is being set, so
        /// confirmation and reminder are required and Enter on the key box moves to the confirm box
        /// instead of advancing.
        /// </summary>
        private bool hasEncryptionKey = false;

        #endregion

        #region Constructor

        public IntroductoryWizardEncryptionTypeView()
        {
            Singleton<ServerFolderSizeCache>.Instance.Reset();

            InitializeComponent();

            // Must follow InitializeComponent: the presenter's OnViewReady calls Localize, which
            // writes to the labels and picture box and would hit null fields if they did not exist
            // yet.
            ActivatePresenter();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MainPanel = new PaintPanel();
            this.lblExplanation2 = new System.Windows.Forms.Label();
            this.ForgotKeyLabel = new System.Windows.Forms.LinkLabel();
            this.ConfirmSecretKeyLabel = new System.Windows.Forms.Label();
            this.textBoxConfirmKey = new System.Windows.Forms.TextBox();
            this.SecretKeyLabel = new System.Windows.Forms.Label();
            this.textBoxSecretKey = new System.Windows.Forms.TextBox();
            this.lblExplanation1 = new System.Windows.Forms.Label();
            this.picInformation = new System.Windows.Forms.PictureBox();
            this.lblRememberIt = new System.Windows.Forms.Label();
            this.textBoxKeyReminder = new System.Windows.Forms.TextBox();
            this.KeyReminderLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.MainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picInformation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.BackColor = Color.FromArgb(244, 247, 250);
            this.MainPanel.Controls.Add(this.lblExplanation2);
            this.MainPanel.Controls.Add(this.ForgotKeyLabel);
            this.MainPanel.Controls.Add(this.ConfirmSecretKeyLabel);
            this.MainPanel.Controls.Add(this.textBoxConfirmKey);
            this.MainPanel.Controls.Add(this.SecretKeyLabel);
            this.MainPanel.Controls.Add(this.textBoxSecretKey);
            this.MainPanel.Controls.Add(this.lblExplanation1);
            this.MainPanel.Controls.Add(this.picInformation);
            this.MainPanel.Controls.Add(this.lblRememberIt);
            this.MainPanel.Controls.Add(this.textBoxKeyReminder);
            this.MainPanel.Controls.Add(this.KeyReminderLabel);
            this.MainPanel.Dock = DockStyle.Fill;
            this.MainPanel.Font = new Font("Tahoma", 8.25F);
            this.MainPanel.Location = new Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new Size(705, 484);
            this.MainPanel.TabIndex = 0;
            // 
            // lblExplanation2
            // 
            this.lblExplanation2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblExplanation2.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            this.lblExplanation2.ImeMode = ImeMode.NoControl;
            this.lblExplanation2.Location = new Point(16, 48);
            this.lblExplanation2.Name = "lblExplanation2";
            this.lblExplanation2.Size = new Size(681, 40);
            this.lblExplanation2.TabIndex = 1;
            this.lblExplanation2.Text = "Explanation 2";
            // 
            // ForgotKeyLabel
            // 
            this.ForgotKeyLabel.BackColor = Color.Transparent;
            this.ForgotKeyLabel.ImeMode = ImeMode.NoControl;
            this.ForgotKeyLabel.LinkArea = new LinkArea(0, 300);
            this.ForgotKeyLabel.LinkColor = Color.Black;
            this.ForgotKeyLabel.Location = new Point(40, 136);
            this.ForgotKeyLabel.Name = "ForgotKeyLabel";
            this.ForgotKeyLabel.Size = new Size(220, 16);
            this.ForgotKeyLabel.TabIndex = 4;
            this.ForgotKeyLabel.TabStop = true;
            this.ForgotKeyLabel.Text = "Forgot your encryption key?";
            this.ForgotKeyLabel.UseCompatibleTextRendering = true;
            this.ForgotKeyLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.ForgotKeyLabel_LinkClicked);
            // 
            // ConfirmSecretKeyLabel
            // 
            this.ConfirmSecretKeyLabel.Font = new Font("Tahoma", 8.25F);
            this.ConfirmSecretKeyLabel.ImeMode = ImeMode.NoControl;
            this.ConfirmSecretKeyLabel.Location = new Point(40, 160);
            this.ConfirmSecretKeyLabel.Name = "ConfirmSecretKeyLabel";
            this.ConfirmSecretKeyLabel.Size = new Size(433, 16);
            this.ConfirmSecretKeyLabel.TabIndex = 5;
            this.ConfirmSecretKeyLabel.Text = "Confirm your secret key:";
            this.ConfirmSecretKeyLabel.TextAlign = ContentAlignment.BottomLeft;
            // 
            // textBoxConfirmKey
            // 
            this.textBoxConfirmKey.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxConfirmKey.Font = new Font("Tahoma", 8.25F);
            this.textBoxConfirmKey.ImeMode = ImeMode.NoControl;
            this.textBoxConfirmKey.Location = new Point(40, 176);
            this.textBoxConfirmKey.MaxLength = 20;
            this.textBoxConfirmKey.Name = "textBoxConfirmKey";
            this.textBoxConfirmKey.PasswordChar = '*';
            this.textBoxConfirmKey.Size = new Size(192, 21);
            this.textBoxConfirmKey.TabIndex = 6;
            this.textBoxConfirmKey.KeyDown += new KeyEventHandler(this.textBoxConfirmKey_KeyDown);
            this.textBoxConfirmKey.Validating += new CancelEventHandler(this.textBoxConfirmKey_Validating);
            // 
            // SecretKeyLabel
            // 
            this.SecretKeyLabel.Font = new Font("Tahoma", 8.25F);
            this.SecretKeyLabel.ImeMode = ImeMode.NoControl;
            this.SecretKeyLabel.Location = new Point(40, 96);
            this.SecretKeyLabel.Name = "SecretKeyLabel";
            this.SecretKeyLabel.Size = new Size(433, 16);
            this.SecretKeyLabel.TabIndex = 2;
            this.SecretKeyLabel.Text = "Fill in your secret key:";
            this.SecretKeyLabel.TextAlign = ContentAlignment.BottomLeft;
            // 
            // textBoxSecretKey
            // 
            this.textBoxSecretKey.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxSecretKey.Font = new Font("Tahoma", 8.25F);
            this.textBoxSecretKey.ImeMode = ImeMode.NoControl;
            this.textBoxSecretKey.Location = new Point(40, 112);
            this.textBoxSecretKey.MaxLength = 20;
            this.textBoxSecretKey.Name = "textBoxSecretKey";
            this.textBoxSecretKey.PasswordChar = '*';
            this.textBoxSecretKey.Size = new Size(192, 21);
            this.textBoxSecretKey.TabIndex = 3;
            this.textBoxSecretKey.KeyDown += new KeyEventHandler(this.textBoxSecretKey_KeyDown);
            this.textBoxSecretKey.Validating += new CancelEventHandler(this.textBoxSecretKey_Validating);
            // 
            // lblExplanation1
            // 
            this.lblExplanation1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblExplanation1.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            this.lblExplanation1.ImeMode = ImeMode.NoControl;
            this.lblExplanation1.Location = new Point(16, 8);
            this.lblExplanation1.Name = "lblExplanation1";
            this.lblExplanation1.Size = new Size(681, 40);
            this.lblExplanation1.TabIndex = 0;
            this.lblExplanation1.Text = "Explanation 1";
            // 
            // picInformation
            // 
            this.picInformation.Location = new Point(8, 272);
            this.picInformation.Name = "picInformation";
            this.picInformation.Size = new Size(21, 21);
            this.picInformation.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picInformation.TabIndex = 40;
            this.picInformation.TabStop = false;
            // 
            // lblRememberIt
            // 
            this.lblRememberIt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblRememberIt.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            this.lblRememberIt.ImeMode = ImeMode.NoControl;
            this.lblRememberIt.Location = new Point(40, 272);
            this.lblRememberIt.Name = "lblRememberIt";
            this.lblRememberIt.Size = new Size(657, 42);
            this.lblRememberIt.TabIndex = 9;
            this.lblRememberIt.Text = "DalnoVan uses a secret key to encode your data during backup. Please, select encryption key type:";
            // 
            // textBoxKeyReminder
            // 
            this.textBoxKeyReminder.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxKeyReminder.Font = new Font("Tahoma", 8.25F);
            this.textBoxKeyReminder.ImeMode = ImeMode.NoControl;
            this.textBoxKeyReminder.Location = new Point(40, 224);
            this.textBoxKeyReminder.MaxLength = 50;
            this.textBoxKeyReminder.Name = "textBoxKeyReminder";
            this.textBoxKeyReminder.Size = new Size(192, 21);
            this.textBoxKeyReminder.TabIndex = 8;
            this.textBoxKeyReminder.KeyDown += new KeyEventHandler(this.textBoxKeyReminder_KeyDown);
            this.textBoxKeyReminder.Validating += new CancelEventHandler(this.textBoxKeyReminder_Validating);
            // 
            // KeyReminderLabel
            // 
            this.KeyReminderLabel.Font = new Font("Tahoma", 8.25F);
            this.KeyReminderLabel.ImeMode = ImeMode.NoControl;
            this.KeyReminderLabel.Location = new Point(40, 208);
            this.KeyReminderLabel.Name = "KeyReminderLabel";
            this.KeyReminderLabel.Size = new Size(433, 16);
            this.KeyReminderLabel.TabIndex = 7;
            this.KeyReminderLabel.Text = "Fill in your key reminder:";
            this.KeyReminderLabel.TextAlign = ContentAlignment.BottomLeft;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // IntroductoryWizardEncryptionTypeView
            // 
            this.BackColor = Color.FromArgb(186, 211, 233);
            this.Controls.Add(this.MainPanel);
            this.Name = "IntroductoryWizardEncryptionTypeView";
            this.Size = new Size(705, 484);
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picInformation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region IView interface

        void IWizardView.NextView()
        {
        }

        bool IWizardView.IsFocusOnNext()
        {
            //
            // This is the first of the wizard. The next bottom will preceded this method call
            //
            return false;
        }

        bool IView.CanActivate(bool onActivation)
        {
            return true;
        }

        void IView.BeforeActivate()
        {
        }

        void IView.Activated()
        {
            // Reloads the fields from the model first, which also sets HasEncryptionKey and so
            // shows or hides the confirm and reminder boxes before focus is set.
            presenter.OnViewActivated();
            
            // we must focus this or the default button will be disabled
            // the control is visible
            textBoxSecretKey.Focus();
        }

        bool IView.CanDeactivate(bool onDeactivation)
        {
            return true;
        }

        void IView.Deactivated()
        {
        }

        #endregion

        #region Private methods

        private void ActivatePresenter()
        {
            // Prevents creating a second presenter if this runs again; OnViewReady still runs on
            // every call.
            if (presenter == null)
            {
                presenter = new IntroductoryWizardEncryptionTypeViewPresenter();
                //
                // NOTE: Attach view to presenter here. View goes to the right
                //
                presenter.View = this;
            }

            // This call happens here. This is more consistent.
            // There is no reason the view to call its presenter -
            // this may look like the view knows how to configure its
            // own presenter which is bad - this is somehow the work
            // of the controller
            presenter.OnViewReady();
        }

        #endregion

        #region IWizardView interface

        public IWizardPresenter Presenter
        {
            get { return presenter; }
        }

        /// <summary>
        /// Returns true only when every check for the current mode passes, setting or clearing
        /// error icons as it goes. Length bounds are inclusive: a 5-character key fails, while 6
        /// and 20 pass, and the box's MaxLength of 20 keeps typed input within the upper bound.
        /// </summary>
        public bool ValidateData()
        {
            bool result = true;
            //
            // Validate that the lengts of the secret key is higher than 6 characters and lower than 20 characters
            //
            result &= ValidateTextBoxValueLength(textBoxSecretKey, 6, 20, ResourceStrings.GetString("SECRET_KEY_WRONGLENGTH"));
            //
            // Only if no key is available
            //
            if (result && !hasEncryptionKey)
            {
                //
                // Create a statement for code readability
                //
                result &= this.ValidateTextBoxValueIsNotEmpty(textBoxKeyReminder, ResourceStrings.GetString("REMINDER_EMPTY_VALIDATION_MESSAGE")) &&
                          ValidateTextBoxesValueEquivalence(textBoxConfirmKey, textBoxSecretKey, true, ResourceStrings.GetString("SECRETKEYNOTCONFIRMEDMSG")) &&
                          ValidateTextBoxesValueEquivalence(textBoxKeyReminder, textBoxSecretKey, false, ResourceStrings.GetString("REMINDER_NOTMATCH_KEY"));
            }

            // With an existing key only the length check applies, since confirm and reminder are
            // hidden. For a new key the && chain stops at the first failure, so later boxes keep
            // their old icons; for example, an empty reminder skips the confirm comparison.
            return result;
        }

        public void Localize()
        {
            lblExplanation1.Text = ResourceStrings.GetString("ENCYPTIONKEY_EXPLANATION1");
            lblExplanation2.Text = ResourceStrings.GetString("ENCYPTIONKEY_EXPLANATION2");
            lblRememberIt.Text = ResourceStrings.GetString("ENCYPTIONKEY_REMEMBERIT");
            SecretKeyLabel.Text = ResourceStrings.GetString("SECRETKEYLABEL");
            ConfirmSecretKeyLabel.Text = ResourceStrings.GetString("LBLCONFIRMKEY");
            ForgotKeyLabel.Text = ResourceStrings.GetString("FORGOTKEYLABEL");
            KeyReminderLabel.Text = ResourceStrings.GetString("KEYREMINDERLABEL");
            // The help image is set here rather than in the designer code, so it appears only once
            // Localize has run.
            picInformation.Image = BAResources.Instance.GetHelpLogo();
        }

        #endregion

        #region IIntroductoryWizardEncryptionTypeView interface

        public string EncryptionKey
        {
            get { return textBoxSecretKey.Text; }
            // Setting the key also empties the confirm box, so a confirmation typed for an earlier
            // value cannot match the new one. The presenter sets this to empty on each refresh.
            set { textBoxSecretKey.Text = value; textBoxConfirmKey.Text = string.Empty; }
        }

        public string KeyReminder
        {
            get { return textBoxKeyReminder.Text; }
            set { textBoxKeyReminder.Text = value; }
        }

        public bool HasEncryptionKey
        {
            set
            {
                // With an existing key, only the key box and the forgot-key link remain. For a new
                // key the link is hidden and the confirm and reminder fields are shown instead.
                ForgotKeyLabel.Visible = value;
                
                ConfirmSecretKeyLabel.Visible = !value;
                textBoxConfirmKey.Visible = !value;
                KeyReminderLabel.Visible = !value;
                textBoxKeyReminder.Visible = !value;

                // Kept for ValidateData and the Enter handler, because the property has no getter
                // to read the mode back.
                hasEncryptionKey = value;
            }
        }

        #endregion

        #region Events

        private void ForgotKeyLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Delegates to the presenter, which e-mails the key for the user name held in the
            // model.
            presenter.OnSendEncryptionKeyReminder();
        }

        private void textBoxSecretKey_Validating(object sender, CancelEventArgs e)
        {
            // Only shows or clears the error icon; e.Cancel is left unset, so focus still leaves
            // the box when the length is wrong.
            ValidateTextBoxValueLength(textBoxSecretKey, 6, 20, ResourceStrings.GetString("SECRET_KEY_WRONGLENGTH"));
        }


        /// <summary>
        /// Both out-of-range branches use the same message, so the user is not told whether the key
        /// is too short or too long. An in-range length clears the icon and returns true.
        /// </summary>
        private bool ValidateTextBoxValueLength(TextBox textBox, int min, int max, string errorMessage)
        {
            if (textBox.Text.Length < min)
            {
                errorProvider.SetError(textBox, errorMessage);
            }
            else if (textBox.Text.Length > max)
            {
                errorProvider.SetError(textBox, errorMessage);
            }
            else
            {
                errorProvider.SetError(textBox, string.Empty);
                return true;
            }

            return false;
        }

        private void textBoxConfirmKey_Validating(object sender, CancelEventArgs e)
        {
            ValidateTextBoxesValueEquivalence(textBoxConfirmKey, textBoxSecretKey, true, ResourceStrings.GetString("SECRETKEYNOTCONFIRMEDMSG"));
        }

        /// <summary>
        /// The comparison with the key runs only when the reminder is non-empty, in the same order
        /// that ValidateData uses.
        /// </summary>
        private void textBoxKeyReminder_Validating(object sender, CancelEventArgs e)
        {
            //
            // Validate that the key reminder is not empty.
            //
            if (ValidateTextBoxValueIsNotEmpty(textBoxKeyReminder, ResourceStrings.GetString("REMINDER_EMPTY_VALIDATION_MESSAGE")))
            {
                //
                // Validate that the key reminder is not the same as the encryption key
                //
                ValidateTextBoxesValueEquivalence(textBoxKeyReminder, textBoxSecretKey, false, ResourceStrings.GetString("REMINDER_NOTMATCH_KEY"));
            }
        }

        private bool ValidateTextBoxValueIsNotEmpty(TextBox textBox, string errorMessage)
        {
            if (string.IsNullOrEmpty(textBox.Text))
            {
                errorProvider.SetError(textBox, errorMessage);
                return false;
            }
            else
            {
                errorProvider.SetError(textBox, string.Empty);
                return true;
            }
        }

        /// <summary>
        /// assert states the wanted outcome: true requires equal text, false requires different
        /// text. The comparison is ordinal and case-sensitive, so reminder "Key123" against key
        /// "key123" passes with assert false. A failure marks both boxes and replaces any message
        /// the second box already had; success clears both.
        /// </summary>
        private bool ValidateTextBoxesValueEquivalence(TextBox textBox1, TextBox textBox2, bool assert, string errorMessage)
        {
            if (textBox1.Text.Equals(textBox2.Text) != assert)
            {
                errorProvider.SetError(textBox1, errorMessage);
                errorProvider.SetError(textBox2, errorMessage);
                return false;
            }
            else
            {
                errorProvider.SetError(textBox1, string.Empty);
                errorProvider.SetError(textBox2, string.Empty);
                return true;
            }
        }

        private void textBoxSecretKey_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter is marked handled so the text box does not process it further. With an
                // existing key there is no other field, so Enter advances the wizard. Otherwise it
                // moves to the confirm box, giving the order key, confirm, reminder, next.
                e.Handled = true;
                if (hasEncryptionKey)
                {
                    presenter.OnProceedToNextStep();
                }
                else 
                {
                    textBoxConfirmKey.Focus();
                }
            }
        }

        private void textBoxConfirmKey_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                textBoxKeyReminder.Focus();
            }
        }

        private void textBoxKeyReminder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                // Last field on the new-key path, so Enter hands over to the presenter to advance
                // the wizard.
                presenter.OnProceedToNextStep();
            }
        }
        #endregion
    }
}
