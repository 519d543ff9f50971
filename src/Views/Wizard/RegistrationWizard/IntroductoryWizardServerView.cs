/*
 * Provides the wizard page where the user types a server address, tests it and presses Enter to
 * move on. The constructor builds the child controls, then creates the presenter and has it
 * localize the labels. On activation the presenter pushes the stored URL back through RefreshData.
 * The Test button and the Enter key hand control to the presenter, which reads ServerUrl and
 * reports the outcome through UpdateUrlTestResult. Apart from its controls, the view keeps only
 * the presenter it created.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

using DalnoVan.Forms;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.WebService.BAService;
using DalnoVan.Backup.Explorer.Control;
using DalnoVan.Common.Controls;
using DalnoVan.Service.Communication;

using Microsoft.Web.Services2.Security.Tokens;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
    public class IntroductoryWizardServerView : UserControl, IView, IWizardView, IWizardViewRefactored, IIntroductoryWizardServerView, ILocalizableView
    {
        private Label lblWhatToDo;
        private PaintPanel MainPanel;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        internal Label lblServer;

        private Button btnTest;
        /// <summary>
        /// Shows the outcome of the last test; RefreshData blanks it each time the page is
        /// activated.
        /// </summary>
        private Label lblFeedback;
        internal TextBox tbxServer;

        /// <summary>
        /// Created once by ActivatePresenter and not replaced afterwards; activation and every user
        /// action are forwarded to it.
        /// </summary>
        private IntroductoryWizardServerViewPresenter presenter;

        public IntroductoryWizardServerView()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because OnViewReady localizes labels that only
            // exist once the controls are built.
            ActivatePresenter();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // InitializeComponent here never creates a container, so components stays null and
                // this guard skips the call.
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
            this.MainPanel = new DalnoVan.Common.Controls.PaintPanel();
            this.lblFeedback = new System.Windows.Forms.Label();
            this.btnTest = new System.Windows.Forms.Button();
            this.tbxServer = new System.Windows.Forms.TextBox();
            this.lblServer = new System.Windows.Forms.Label();
            this.lblWhatToDo = new System.Windows.Forms.Label();
            this.MainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(247)), ((byte)(250)));
            this.MainPanel.Controls.Add(this.lblFeedback);
            this.MainPanel.Controls.Add(this.btnTest);
            this.MainPanel.Controls.Add(this.tbxServer);
            this.MainPanel.Controls.Add(this.lblServer);
            this.MainPanel.Controls.Add(this.lblWhatToDo);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(594, 430);
            this.MainPanel.TabIndex = 0;
            
            this.lblFeedback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFeedback.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFeedback.Location = new System.Drawing.Point(116, 163);
            this.lblFeedback.Name = "lblFeedback";
            this.lblFeedback.Size = new System.Drawing.Size(421, 53);
            this.lblFeedback.TabIndex = 4;
            this.lblFeedback.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTest.BackColor = System.Drawing.SystemColors.Control;
            this.btnTest.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnTest.Location = new System.Drawing.Point(120, 128);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(88, 23);
            this.btnTest.TabIndex = 3;
            this.btnTest.Text = "Test";
            this.btnTest.UseVisualStyleBackColor = false;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            this.tbxServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxServer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxServer.Location = new System.Drawing.Point(120, 91);
            this.tbxServer.Name = "tbxServer";
            this.tbxServer.Size = new System.Drawing.Size(259, 22);
            this.tbxServer.TabIndex = 2;
            this.tbxServer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbxServer_KeyDown);
            this.lblServer.BackColor = System.Drawing.Color.Transparent;
            this.lblServer.ForeColor = System.Drawing.Color.Black;
            this.lblServer.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblServer.Location = new System.Drawing.Point(16, 96);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new System.Drawing.Size(96, 16);
            this.lblServer.TabIndex = 1;
            this.lblServer.Text = "Sign-in name:";
            this.lblWhatToDo.BackColor = System.Drawing.Color.Transparent;
            this.lblWhatToDo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblWhatToDo.ForeColor = System.Drawing.Color.Black;
            this.lblWhatToDo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblWhatToDo.Location = new System.Drawing.Point(16, 24);
            this.lblWhatToDo.Name = "lblWhatToDo";
            this.lblWhatToDo.Size = new System.Drawing.Size(536, 48);
            this.lblWhatToDo.TabIndex = 0;
            this.lblWhatToDo.TabStop = true;
            this.lblWhatToDo.Text = "Enter your sign-in name and password";
            this.BackColor = System.Drawing.Color.FromArgb(((byte)(186)), ((byte)(211)), ((byte)(233)));
            this.Controls.Add(this.MainPanel);
            this.Name = "IntroductoryWizardServerView";
            this.Size = new System.Drawing.Size(594, 430);
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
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
            // The presenter's RefreshData refills the text box from the model and clears old
            // feedback before focus is set again here.
            presenter.OnViewActivated();

            tbxServer.Focus();
        }

        #endregion
        #endregion

        private void ActivatePresenter()
        {
            // The null check stops a repeat call from creating a second presenter, but OnViewReady
            // still runs on every call.
            if (presenter == null)
            {
                presenter = new IntroductoryWizardServerViewPresenter();
                presenter.View = this;
            }

            presenter.OnViewReady();
        }

        #region IIntroductoryWizardServerView Members

        public IWizardPresenter Presenter
        {
            get { return presenter; }
        }

        #region ILocalizableView Members

        public void Localize()
        {
            lblServer.Text = ResourceStrings.GetString("RW_LBLSERVER");
            btnTest.Text = ResourceStrings.GetString("RW_TESTBUTTON");
            lblWhatToDo.Text = ResourceStrings.GetString("LBLSERVER_WHATTODO");
        }

        #endregion

        /// <summary>
        /// Read by the presenter before each test and when leaving the step; the raw text is
        /// returned untrimmed, so leading or trailing spaces reach the model.
        /// </summary>
        public string ServerUrl
        {
            get { return this.tbxServer.Text; }
            set { this.tbxServer.Text = value; }
        }

        public void UpdateUrlTestResult(bool connectionIsValid, bool versionIsValid)
        {
            // A failed connection outranks a version mismatch: (false, true) and (false, false)
            // both show the connection message in red, (true, false) shows the version message in
            // red, and only (true, true) turns the text green.
            if (!connectionIsValid || !versionIsValid)
            {
                lblFeedback.ForeColor = Color.Red;

                if (!connectionIsValid)
                {
                    lblFeedback.Text = ResourceStrings.GetString("CONNECTION_FAILED");
                }
                else
                {
                    lblFeedback.Text = ResourceStrings.GetString("INVALID_SERVER_VERSION");
                }
            }
            else
            {
                lblFeedback.ForeColor = Color.Green;
                lblFeedback.Text = ResourceStrings.GetString("CONNECTION_SUCCESSFUL");
            }
        }

        public void RefreshData(string serverUrl)
        {
            this.tbxServer.Text = serverUrl;
            this.tbxServer.Focus();
            lblFeedback.Text = string.Empty;
        }

        #endregion

        private void btnTest_Click(object sender, EventArgs e)
        {
            this.presenter.OnTestConnection();
        }

        private void tbxServer_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Marking the key handled keeps the text box from processing Enter itself while
                // the presenter asks the controller for the next page.
                e.Handled = true;
                this.presenter.OnProceedToNextStep();
            }
        }
    }
}
