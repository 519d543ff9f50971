/*
 * Wizard page that shows completion text and a checkbox for starting the backup wizard. The
 * constructor creates the presenter, hands it this view, and lets it localize the controls at
 * once; on each activation the presenter sets FirstStart. StartBackupWizard is true only while the
 * checkbox is both visible and checked, so hiding it through FirstStart also turns the choice off.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DalnoVan.Forms;
using DalnoVan.Common.Controls;
using DalnoVan.Resources.Constants;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
	public class IntroductoryWizardCompleteView : System.Windows.Forms.UserControl, DalnoVan.Forms.IView, DalnoVan.Forms.IWizardView, IWizardViewRefactored, IIntroductoryWizardCompleteView, ILocalizableView
	{
        private DalnoVan.Common.Controls.PaintPanel MainPanel;
		private System.Windows.Forms.Label lblFinished;
		private System.Windows.Forms.CheckBox chkStartBackupWizard;
		private System.Windows.Forms.Label lblFinished2;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Created once by ActivatePresenter; Activated and the Presenter property rely on it.
		/// </summary>
		private IntroductoryWizardCompleteViewPresenter presenter;

		public IntroductoryWizardCompleteView()
		{
			this.InitializeComponent();
            // Must follow InitializeComponent because the presenter's OnViewReady localizes the
            // controls created there.
            this.ActivatePresenter();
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.MainPanel = new DalnoVan.Common.Controls.PaintPanel();
			this.lblFinished2 = new System.Windows.Forms.Label();
			this.chkStartBackupWizard = new System.Windows.Forms.CheckBox();
			this.lblFinished = new System.Windows.Forms.Label();
			this.MainPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainPanel
			// 
			this.MainPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(244)), ((System.Byte)(247)), ((System.Byte)(250)));
			this.MainPanel.Controls.Add(this.lblFinished2);
			this.MainPanel.Controls.Add(this.chkStartBackupWizard);
			this.MainPanel.Controls.Add(this.lblFinished);
			this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainPanel.Location = new System.Drawing.Point(0, 0);
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Size = new System.Drawing.Size(690, 468);
			this.MainPanel.TabIndex = 10;
			// 
			// lblFinished2
			// 
			this.lblFinished2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
				| System.Windows.Forms.AnchorStyles.Right;
			this.lblFinished2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblFinished2.ForeColor = System.Drawing.Color.Black;
			this.lblFinished2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblFinished2.Location = new System.Drawing.Point(24, 72);
			this.lblFinished2.Name = "lblFinished2";
			this.lblFinished2.Size = new System.Drawing.Size(627, 32);
			this.lblFinished2.TabIndex = 5;
			this.lblFinished2.Text = "You\'ve finished setting up your DalnoVan with Introduction Wizard! To setup a" +
				"ny areas you skipped, click [Back]. Otherwise click [Finish]";
			// 
			// chkStartBackupWizard
			// 
			this.chkStartBackupWizard.Checked = true;
			this.chkStartBackupWizard.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkStartBackupWizard.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.chkStartBackupWizard.ForeColor = System.Drawing.Color.Black;
			this.chkStartBackupWizard.Location = new System.Drawing.Point(30, 120);
			this.chkStartBackupWizard.Name = "chkStartBackupWizard";
			this.chkStartBackupWizard.Size = new System.Drawing.Size(626, 21);
			this.chkStartBackupWizard.TabIndex = 4;
			this.chkStartBackupWizard.Text = "Start Backup Wizard";
			// 
			// lblFinished
			// 
			this.lblFinished.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
				| System.Windows.Forms.AnchorStyles.Right;
			this.lblFinished.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblFinished.ForeColor = System.Drawing.Color.Black;
			this.lblFinished.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblFinished.Location = new System.Drawing.Point(26, 32);
			this.lblFinished.Name = "lblFinished";
			this.lblFinished.Size = new System.Drawing.Size(625, 32);
			this.lblFinished.TabIndex = 0;
			this.lblFinished.Text = "You\'ve finished setting up your DalnoVan with Introduction Wizard! To setup a" +
				"ny areas you skipped, click [Back]. Otherwise click [Finish]";
			// 
			// IntroductoryWizardCompleteView
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(186)), ((System.Byte)(211)), ((System.Byte)(233)));
			this.Controls.Add(this.MainPanel);
			this.Name = "IntroductoryWizardCompleteView";
			this.Size = new System.Drawing.Size(690, 468);
			this.MainPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        void DalnoVan.Forms.IWizardView.NextView()
        {
        }

        bool DalnoVan.Forms.IWizardView.IsFocusOnNext()
        {
            return false;
        }

        bool DalnoVan.Forms.IView.CanActivate(bool onActivation)
        {
            return true;
        }

        void DalnoVan.Forms.IView.BeforeActivate()
        {
        }

        /// <summary>
        /// Each activation re-evaluates FirstStart through the presenter, so the checkbox can
        /// change between visits.
        /// </summary>
        void DalnoVan.Forms.IView.Activated()
        {
            this.presenter.OnViewActivated();
        }

        bool DalnoVan.Forms.IView.CanDeactivate(bool onDeactivation)
        {
            return true;
        }

        void DalnoVan.Forms.IView.Deactivated()
        {
        }

        #region .Presenter Support.

        /// <summary>
        /// Reuses an existing presenter, but every call still localizes again through OnViewReady.
        /// </summary>
        private void ActivatePresenter()
        {
            if (this.presenter == null)
            {
                this.presenter = new IntroductoryWizardCompleteViewPresenter();
                this.presenter.View = this;
            }

            this.presenter.OnViewReady();
        }

        public IWizardPresenter Presenter
        {
            get
            {
                return this.presenter;
            }
        }

        #endregion

        #region ILocalizableView Members

        public void Localize()
        {
            lblFinished.Text = ResourceStrings.GetString("LBLFINISHED");
            this.lblFinished2.Text = ResourceStrings.GetString("LBLFINISHED2");
            this.chkStartBackupWizard.Text = ResourceStrings.GetString("STARTBACKUPWIZARD");
        }

        #endregion

        #region IIntroductoryWizardCompleteView Members

        /// <summary>
        /// False whenever the box is hidden, even if it is still checked.
        /// </summary>
        public bool StartBackupWizard
        {
            get
            {
                return this.chkStartBackupWizard.Visible && this.chkStartBackupWizard.Checked;
            }
        }

        /// <summary>
        /// Write-only: true hides and unchecks the box, false shows and checks it, so each
        /// activation resets the user's earlier choice.
        /// </summary>
        public bool FirstStart
        {
            set
            {
                this.chkStartBackupWizard.Visible = !value;
                this.chkStartBackupWizard.Checked = !value;
            }
        }

        #endregion
    }
}
