/*
 * Edits the advanced options of a scheduled backup task: the pre- and post-script paths, the
 * option to continue when the pre-script fails, Volume Shadow Copy, Exchange log truncation and
 * the forced full backup mode. The task comes from the controller's state data. InitializeView
 * copies its values into the controls. The checkbox and radio button handlers write each change
 * straight back to the task, while the script paths reach it only through DoSaveTask. Every
 * handler dereferences editedTask, so a task must be set before the controls change and after
 * Deactivated clears it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DalnoVan.Resources;
using System.IO;

using DalnoVan.WebService;
using DalnoVan.Profiles;
using DalnoVan.Utils.System;
using DalnoVan.Common.InternalVersioningSystem;

namespace DalnoVan.Views
{
    /// <summary>
    /// View for the advanced options of a scheduled backup task.
    /// </summary>
    public class AdvancedOptionsView : ScaledForm, Forms.IView, Forms.IViewIdle
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of AdvancedOptionsView
        /// </summary>
        public AdvancedOptionsView()
        {
            InitializeComponent();

            // Runs after InitializeComponent because it replaces the designer's texts on controls
            // that must already exist.
            Localize();
        }

        #endregion
        #region Control Declarations
        public Panel MainPanel;
        /// <summary>
        /// The designer adds nothing to this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private GroupBox ExchangeOptionsBox;
        private GroupBox gbForceFullBAckup;
        private RadioButton ForceFullBackupAuto;
        private RadioButton ForceFullBackupNever;
        private RadioButton ForceFullBackupAlways;
        private GroupBox groupBox1;
        private Label lblPostScript;
        private Label lblPreScript;
        private TextBox PostScript;
        private TextBox PreScript;
        private CheckBox chkContinueExecuting;
        private Button btnPostScript;
        private Button btnPreScript;
        private CheckBox VSSEnabled;
        private CheckBox TruncateLogs;
        private Label lblWarning;
        #endregion
        #region Variables
        /// <summary>
        /// The task shared by the handlers. BeforeActivate, AppointTask and InitializeView set it,
        /// and Deactivated sets it back to null.
        /// </summary>
        Common.Scheduler.ScheduleTask editedTask;
        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainPanel = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblWarning = new System.Windows.Forms.Label();
            this.VSSEnabled = new System.Windows.Forms.CheckBox();
            this.btnPostScript = new System.Windows.Forms.Button();
            this.btnPreScript = new System.Windows.Forms.Button();
            this.chkContinueExecuting = new System.Windows.Forms.CheckBox();
            this.PostScript = new System.Windows.Forms.TextBox();
            this.PreScript = new System.Windows.Forms.TextBox();
            this.lblPostScript = new System.Windows.Forms.Label();
            this.lblPreScript = new System.Windows.Forms.Label();
            this.gbForceFullBAckup = new System.Windows.Forms.GroupBox();
            this.ForceFullBackupNever = new System.Windows.Forms.RadioButton();
            this.ForceFullBackupAlways = new System.Windows.Forms.RadioButton();
            this.ForceFullBackupAuto = new System.Windows.Forms.RadioButton();
            this.ExchangeOptionsBox = new System.Windows.Forms.GroupBox();
            this.TruncateLogs = new System.Windows.Forms.CheckBox();
            this.MainPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbForceFullBAckup.SuspendLayout();
            this.ExchangeOptionsBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.AutoScroll = true;
            this.MainPanel.BackColor = System.Drawing.Color.White;
            this.MainPanel.Controls.Add(this.groupBox1);
            this.MainPanel.Controls.Add(this.gbForceFullBAckup);
            this.MainPanel.Controls.Add(this.ExchangeOptionsBox);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Padding = new System.Windows.Forms.Padding(7);
            this.MainPanel.Size = new System.Drawing.Size(688, 446);
            this.MainPanel.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lblWarning);
            this.groupBox1.Controls.Add(this.VSSEnabled);
            this.groupBox1.Controls.Add(this.btnPostScript);
            this.groupBox1.Controls.Add(this.btnPreScript);
            this.groupBox1.Controls.Add(this.chkContinueExecuting);
            this.groupBox1.Controls.Add(this.PostScript);
            this.groupBox1.Controls.Add(this.PreScript);
            this.groupBox1.Controls.Add(this.lblPostScript);
            this.groupBox1.Controls.Add(this.lblPreScript);
            this.groupBox1.Location = new System.Drawing.Point(6, 11);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(670, 178);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Backup Options";
            // 
            // lblWarning
            // 
            this.lblWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWarning.AutoEllipsis = true;
            this.lblWarning.Location = new System.Drawing.Point(9, 20);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(655, 38);
            this.lblWarning.TabIndex = 55;
            this.lblWarning.Text = "Only the following file extensions are allowed: cmd, bat, com, vbs, js, exe. Pleas" +
                "e be careful that your scripts do not open applications in the foreground!";
            // 
            // VSSEnabled
            // 
            this.VSSEnabled.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.VSSEnabled.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.VSSEnabled.Location = new System.Drawing.Point(150, 150);
            this.VSSEnabled.Name = "VSSEnabled";
            this.VSSEnabled.Size = new System.Drawing.Size(378, 16);
            this.VSSEnabled.TabIndex = 54;
            this.VSSEnabled.Text = "Enable Volume Shadow Copy";
            this.VSSEnabled.CheckedChanged += new System.EventHandler(this.VSSEnabled_CheckedChanged);
            // 
            // btnPostScript
            // 
            this.btnPostScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPostScript.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnPostScript.Location = new System.Drawing.Point(551, 114);
            this.btnPostScript.Name = "btnPostScript";
            this.btnPostScript.Size = new System.Drawing.Size(112, 23);
            this.btnPostScript.TabIndex = 53;
            this.btnPostScript.Text = "Browse";
            this.btnPostScript.Click += new System.EventHandler(this.btnPostScript_Click);
            // 
            // btnPreScript
            // 
            this.btnPreScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPreScript.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnPreScript.Location = new System.Drawing.Point(551, 61);
            this.btnPreScript.Name = "btnPreScript";
            this.btnPreScript.Size = new System.Drawing.Size(112, 23);
            this.btnPreScript.TabIndex = 52;
            this.btnPreScript.Text = "Browse";
            this.btnPreScript.Click += new System.EventHandler(this.btnPreScript_Click);
            // 
            // chkContinueExecuting
            // 
            this.chkContinueExecuting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkContinueExecuting.Location = new System.Drawing.Point(150, 85);
            this.chkContinueExecuting.Name = "chkContinueExecuting";
            this.chkContinueExecuting.Size = new System.Drawing.Size(378, 16);
            this.chkContinueExecuting.TabIndex = 51;
            this.chkContinueExecuting.Text = "Continue if PreScript fails";
            this.chkContinueExecuting.CheckedChanged += new System.EventHandler(this.chkContinueExecuting_CheckedChanged);
            // 
            // PostScript
            // 
            this.PostScript.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PostScript.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PostScript.Location = new System.Drawing.Point(150, 115);
            this.PostScript.Name = "PostScript";
            this.PostScript.Size = new System.Drawing.Size(395, 20);
            this.PostScript.TabIndex = 49;
            // 
            // PreScript
            // 
            this.PreScript.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PreScript.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PreScript.Location = new System.Drawing.Point(150, 62);
            this.PreScript.Name = "PreScript";
            this.PreScript.Size = new System.Drawing.Size(395, 20);
            this.PreScript.TabIndex = 48;
            // 
            // lblPostScript
            // 
            this.lblPostScript.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblPostScript.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblPostScript.Location = new System.Drawing.Point(3, 122);
            this.lblPostScript.Name = "lblPostScript";
            this.lblPostScript.Size = new System.Drawing.Size(182, 16);
            this.lblPostScript.TabIndex = 47;
            this.lblPostScript.Text = "Post-Script:";
            // 
            // lblPreScript
            // 
            this.lblPreScript.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblPreScript.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblPreScript.Location = new System.Drawing.Point(5, 69);
            this.lblPreScript.Name = "lblPreScript";
            this.lblPreScript.Size = new System.Drawing.Size(167, 16);
            this.lblPreScript.TabIndex = 46;
            this.lblPreScript.Text = "Pre-Script:";
            // 
            // gbForceFullBAckup
            // 
            this.gbForceFullBAckup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbForceFullBAckup.Controls.Add(this.ForceFullBackupNever);
            this.gbForceFullBAckup.Controls.Add(this.ForceFullBackupAlways);
            this.gbForceFullBAckup.Controls.Add(this.ForceFullBackupAuto);
            this.gbForceFullBAckup.Location = new System.Drawing.Point(6, 257);
            this.gbForceFullBAckup.Name = "gbForceFullBAckup";
            this.gbForceFullBAckup.Size = new System.Drawing.Size(672, 104);
            this.gbForceFullBAckup.TabIndex = 1;
            this.gbForceFullBAckup.TabStop = false;
            this.gbForceFullBAckup.Text = "Enforce Full Exchange Store/SQL Backup";
            // 
            // ForceFullBackupNever
            // 
            this.ForceFullBackupNever.Location = new System.Drawing.Point(8, 72);
            this.ForceFullBackupNever.Name = "ForceFullBackupNever";
            this.ForceFullBackupNever.Size = new System.Drawing.Size(656, 24);
            this.ForceFullBackupNever.TabIndex = 2;
            this.ForceFullBackupNever.Text = "Never";
            this.ForceFullBackupNever.CheckedChanged += new System.EventHandler(this.ForceFullBackupNever_CheckedChanged);
            // 
            // ForceFullBackupAlways
            // 
            this.ForceFullBackupAlways.Location = new System.Drawing.Point(8, 48);
            this.ForceFullBackupAlways.Name = "ForceFullBackupAlways";
            this.ForceFullBackupAlways.Size = new System.Drawing.Size(656, 24);
            this.ForceFullBackupAlways.TabIndex = 1;
            this.ForceFullBackupAlways.Text = "Always";
            this.ForceFullBackupAlways.CheckedChanged += new System.EventHandler(this.ForceFullBackupAlways_CheckedChanged);
            // 
            // ForceFullBackupAuto
            // 
            this.ForceFullBackupAuto.Location = new System.Drawing.Point(8, 24);
            this.ForceFullBackupAuto.Name = "ForceFullBackupAuto";
            this.ForceFullBackupAuto.Size = new System.Drawing.Size(656, 24);
            this.ForceFullBackupAuto.TabIndex = 0;
            this.ForceFullBackupAuto.Text = "Let [Reseller] decide";
            this.ForceFullBackupAuto.CheckedChanged += new System.EventHandler(this.ForceFullBackupAuto_CheckedChanged);
            // 
            // ExchangeOptionsBox
            // 
            this.ExchangeOptionsBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ExchangeOptionsBox.Controls.Add(this.TruncateLogs);
            this.ExchangeOptionsBox.Location = new System.Drawing.Point(6, 195);
            this.ExchangeOptionsBox.Name = "ExchangeOptionsBox";
            this.ExchangeOptionsBox.Size = new System.Drawing.Size(672, 56);
            this.ExchangeOptionsBox.TabIndex = 0;
            this.ExchangeOptionsBox.TabStop = false;
            this.ExchangeOptionsBox.Text = "Exchange Advanced Options";
            // 
            // TruncateLogs
            // 
            this.TruncateLogs.Checked = true;
            this.TruncateLogs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.TruncateLogs.Location = new System.Drawing.Point(8, 24);
            this.TruncateLogs.Name = "TruncateLogs";
            this.TruncateLogs.Size = new System.Drawing.Size(656, 24);
            this.TruncateLogs.TabIndex = 0;
            this.TruncateLogs.Text = "Truncate transaction logs after an full backup";
            this.TruncateLogs.CheckedChanged += new System.EventHandler(this.TruncateLogs_CheckedChanged);
            // 
            // AdvancedOptionsView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(688, 446);
            this.Controls.Add(this.MainPanel);
            this.Name = "AdvancedOptionsView";
            this.Text = "AdvancedView";
            this.MainPanel.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbForceFullBAckup.ResumeLayout(false);
            this.ExchangeOptionsBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns null when no view activation is in progress.
        /// </summary>
        public Common.Scheduler.ScheduleTask CurrentTask
        {
            get { return editedTask; }
        }
        #endregion

        #region Localize
        
        /// <summary>
        /// Localize
        /// </summary>
		protected void Localize()
		{
            this.TruncateLogs.Text = Resources.Constants.Language.ResourceStrings.GetString("EXCH_COPYMODE_OPTION");
            this.gbForceFullBAckup.Text = Resources.Constants.Language.ResourceStrings.GetString("GROUPBOX_FORCE_FULL");
            this.ForceFullBackupAlways.Text = Resources.Constants.Language.ResourceStrings.GetString("FORCE_FULL_BACKUP_ALWAYS");
            this.ForceFullBackupAuto.Text = Resources.Constants.Language.ResourceStrings.GetString("FORCE_FULL_BACKUP_AUTO");
            this.ForceFullBackupNever.Text = Resources.Constants.Language.ResourceStrings.GetString("FORCE_FULL_BACKUP_NEVER");
            this.VSSEnabled.Text = Resources.Constants.Language.ResourceStrings.GetString("VSS_ENABLED_OPTION");
            this.btnPreScript.Text = Resources.Constants.Language.ResourceStrings.GetString("BROWSEBUTTON");
            this.btnPostScript.Text = Resources.Constants.Language.ResourceStrings.GetString("BROWSEBUTTON");
            this.lblPreScript.Text = Resources.Constants.Language.ResourceStrings.GetString("LBLPRESCRIPT_TITLE");
            this.lblPostScript.Text = Resources.Constants.Language.ResourceStrings.GetString("LBLPOSTSCRIPT_TITLE");
            this.chkContinueExecuting.Text = Resources.Constants.Language.ResourceStrings.GetString("CHK_CONTINUE_EXECUTING");

            // The allowed extensions are joined with ", " and substituted for any {0} placeholder
            // in this resource string, for example {"bat","cmd"} gives "bat, cmd".
            string retreivedString = Resources.Constants.Language.ResourceStrings.GetString("ALLOWED_FILES_WARNING");
            this.lblWarning.Text = String.Format(retreivedString, String.Join(", ", RemoteServiceSettings.Settings.AllowedScriptExtensions));
        }

        #endregion
        #region Forms.IView
		bool Forms.IView.CanActivate(bool onActivation)
		{
			// Refusing activation without state data keeps BeforeActivate from casting null.
			if (DalnoVan.Forms.Controller.State.Data == null)
			{
                return false;
			}
			return true;
		}


		void Forms.IView.BeforeActivate()
		{
            // The cast throws InvalidCastException if the state holds data of another type.
            editedTask = ((Common.StateConstants.ScheduleTaskStateData)DalnoVan.Forms.Controller.State.Data).Task;

            this.AppointTask(editedTask);
		}


		void Forms.IView.Activated()
		{
		}


		bool Forms.IView.CanDeactivate(bool onDeactivation)
		{
			return true;
		}


		void Forms.IView.Deactivated()
		{
            // After this, a CheckedChanged handler would throw until a new task is set.
            editedTask = null;
        }


		#endregion
        #region Forms.IViewIdle
		void Forms.IViewIdle.DoIdle()
		{
		}


		#endregion
        #region AppointTask

		/// <summary>
		/// InitializeView
		/// </summary>
		public void InitializeView() {
            // Reads the task from the controller state again instead of using editedTask, so the
            // state must still hold ScheduleTaskStateData.
            editedTask = ((Common.StateConstants.ScheduleTaskStateData)DalnoVan.Forms.Controller.State.Data).Task;

            // Log truncation applies only when Exchange is active, and the full backup choice
            // applies when Exchange or SQL Server is active. The controls are still loaded with
            // the task's values when they are disabled.
            this.TruncateLogs.Enabled = RemoteServiceSettings.Settings.ActivateExchange;
            bool forceFullBackup = RemoteServiceSettings.Settings.ActivateExchange ||
                                   RemoteServiceSettings.Settings.ActivateSQLServer;
            this.ForceFullBackupAlways.Enabled = forceFullBackup;
            this.ForceFullBackupAuto.Enabled = forceFullBackup;
            this.ForceFullBackupNever.Enabled = forceFullBackup;

            this.TruncateLogs.Checked = editedTask.ExchangeTruncateLogs;
            // Setting Checked raises the CheckedChanged handlers below, which write to editedTask.
            // The order of the assignments in each case therefore decides which value those
            // handlers write last.
            switch (editedTask.ForceFullBackupMethod)
            {
                case Common.Scheduler.ForceFullBackupType.ForceFullBackup:
                    ForceFullBackupAlways.Checked = true;
                    ForceFullBackupAuto.Checked = false;
                    ForceFullBackupNever.Checked = false;
                    break;
                case Common.Scheduler.ForceFullBackupType.Auto:
                    ForceFullBackupAlways.Checked = false;
                    ForceFullBackupAuto.Checked = true;
                    ForceFullBackupNever.Checked = false;
                    break;
                case Common.Scheduler.ForceFullBackupType.ForceNoFullBackup:
                    ForceFullBackupAlways.Checked = false;
                    ForceFullBackupAuto.Checked = false;
                    ForceFullBackupNever.Checked = true;
                    break;

                // Any value not listed above is shown as Auto.
                default:
                    ForceFullBackupAlways.Checked = false;
                    ForceFullBackupAuto.Checked = true;
                    ForceFullBackupNever.Checked = false;
                    break;
            }           

            this.chkContinueExecuting.Checked = editedTask.ContinueExecuting;

            // When VSS is unavailable, the box is disabled and shown unchecked whatever the task
            // holds. DoSaveTask then stores false.
            VSSEnabled.Enabled = VSSHelperWrapper.VSSClient.IsVssEnabled;
            VSSEnabled.Checked = VSSHelperWrapper.VSSClient.IsVssEnabled ? 
                editedTask.VSSEnabled : false;
            
            // The text boxes have no change handlers, so edits to them reach the task only in
            // DoSaveTask.
            this.PreScript.Text = this.editedTask.PreScript;
            this.PostScript.Text = this.editedTask.PostScript;
        }

        public void DoPopulateWizardStyle(bool restoreWizard)
        {
        }

        /// <summary>
        /// Only stores the reference. The controls keep showing the previous values until
        /// InitializeView runs.
        /// </summary>
        public void AppointTask(Common.Scheduler.ScheduleTask task)
        {
            this.editedTask = task;
        }

        #endregion
        #region Event handlers
        private void TruncateLogs_CheckedChanged(object sender, System.EventArgs e)
        {
            // Writes only when the value differs, so loading the control from the task leaves the
            // task as it was.
            if (this.editedTask.ExchangeTruncateLogs != this.TruncateLogs.Checked)
            {
                this.editedTask.ExchangeTruncateLogs = this.TruncateLogs.Checked;
            }
        }

        /// <summary>
        /// Assigns Auto on every CheckedChanged of this button, whether it became checked or
        /// unchecked. The other two radio handlers work the same way.
        /// </summary>
        private void ForceFullBackupAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            editedTask.ForceFullBackupMethod = Common.Scheduler.ForceFullBackupType.Auto;
        }

        private void ForceFullBackupNever_CheckedChanged(object sender, System.EventArgs e)
        {
            editedTask.ForceFullBackupMethod = Common.Scheduler.ForceFullBackupType.ForceNoFullBackup;
        }

        private void ForceFullBackupAlways_CheckedChanged(object sender, System.EventArgs e)
        {
            editedTask.ForceFullBackupMethod = Common.Scheduler.ForceFullBackupType.ForceFullBackup;
        }

        private void chkContinueExecuting_CheckedChanged(object sender, System.EventArgs e)
        {
            this.editedTask.ContinueExecuting = this.chkContinueExecuting.Checked;
        }

        private void VSSEnabled_CheckedChanged(object sender, System.EventArgs e)
        {
            this.editedTask.VSSEnabled = this.VSSEnabled.Checked;
        }


        /// <summary>
        /// Must run before the task is persisted, because the script paths are not copied while the
        /// user types.
        /// </summary>
        public void DoSaveTask()
        {
            editedTask.PreScript = this.PreScript.Text;
            editedTask.PostScript = this.PostScript.Text;
            editedTask.VSSEnabled = this.VSSEnabled.Checked;
        }

        #endregion

        /// <summary>
        /// Opens a file dialog and returns the chosen path, or scriptText unchanged if the dialog
        /// returns null or empty. If scriptText names an existing file, for example C:\s\pre.bat,
        /// the dialog opens in C:\s with pre.bat preselected. Otherwise it opens on the desktop
        /// with no name preselected.
        /// </summary>
        private string GetFilePath(string scriptText)
        {
            string fileName = null;
            string initialDialogFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

            // File.Exists returns false for a malformed or missing path, so such text falls back
            // to the desktop.
            if (!String.IsNullOrEmpty(scriptText) && File.Exists(scriptText))
            {
                FileInfo scriptFileInfo = new FileInfo(scriptText);
                fileName = scriptFileInfo.Name;
                initialDialogFolder = scriptFileInfo.DirectoryName;
            }

            string filePath = Win32.BrowseForFile(initialDialogFolder,
                PresentationHelper.GetFilterForAllowedExtensions(),
                fileName);

            if (String.IsNullOrEmpty(filePath))
            {
                return scriptText;
            }
            return filePath;
        }

        private void btnPreScript_Click(object sender, System.EventArgs e)
        {
            // The result lands only in the text box. The task receives it in DoSaveTask.
            this.PreScript.Text = GetFilePath(this.PreScript.Text);
        }

        private void btnPostScript_Click(object sender, System.EventArgs e)
        {
            this.PostScript.Text = GetFilePath(this.PostScript.Text);
        }
        public void InitPanelsDependOnUserProfile(WebService.BAService.UserProfileTypes userProfileTypes)
        {
            // The chained assignment shows both the Exchange group and the full backup group only
            // for the Always profile type, and hides both for any other type.
            ExchangeOptionsBox.Visible = gbForceFullBAckup.Visible =(userProfileTypes == WebService.BAService.UserProfileTypes.Always);
        }
    }
}
