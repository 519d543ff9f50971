/*
 * Edits one scheduled backup task inside a parent BackupTabView form: its name, description,
 * active flag, shutdown-after-backup flag, and whether the backup goes online or to a local folder
 * with optional compression. On activation the view takes the task from the controller's session
 * data. It also attaches itself as an observer to the backup service and application subjects and
 * fills the controls through UpdateView; deactivation clears the task and detaches. UpdateView
 * copies task values into the controls, SaveEditTaskInformation copies them back, and
 * UndoEditTaskInformation simply redraws from the task. Edits to the name and to the backup type
 * are raised as events for the host.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections;

using DalnoVan.Forms;
using DalnoVan.Resources.Constants;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Interfaces;
using DalnoVan.Common;
using DalnoVan.Facade;
using DalnoVan.Backuper;
using DalnoVan.ResourceModel;
using DalnoVan.Common.StateConstants;
using DalnoVan.Reflection;
using DalnoVan.Common.Scheduler;
using DalnoVan.Utils.System;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;

namespace DalnoVan.Views
{
    [UIViewAttribute(SupportHistory=false)]
    public class TaskView : UserControl, IView, IViewIdle, IObserver
    {
        // Required designer variable.
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.TextBox TaskName;
        private System.Windows.Forms.ColumnHeader SizeHeader;
        private System.Windows.Forms.CheckBox Active;
        public System.Windows.Forms.Panel DetailsPanel;
        private System.Windows.Forms.Label TaskNameLabel;
        private System.Windows.Forms.Panel TaskTitlePanel;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox TaskDescription;
        private System.Windows.Forms.CheckBox IsShutDownComputerChecked;
        private RadioButton rdbOffline;
        private RadioButton rdbOnline;
        private Button btnLocation;
        private TextBox tbxLocation;
        private Panel panelLocation;
        private Label lblLocation;
        private Label lblBackupType;
        private CheckBox cbZipFiles;

        private bool m_acceptLinkclick = false;

        /// <summary>
        /// Task being edited, set by Activated or InitializeView and cleared by Deactivated; null
        /// means no task is loaded. SaveEditTaskInformation and TaskUpdated check for null, while
        /// UpdateView and rdbOffline_CheckedChanged require it to be set.
        /// </summary>
        private ScheduleTask editedTask = null;

        #region Events

        public delegate void TaskNameChangedHandler(object sender, string newTaskName);
        /// <summary>
        /// Raised on every edit of the name box with the current text, after a whitespace-only name
        /// has been emptied.
        /// </summary>
        public event TaskNameChangedHandler OnTaskNameChanged;
        /// <summary>
        /// Raised with rdbOnline.Checked each time either radio button changes state; one switch
        /// changes both buttons, so it can be raised twice.
        /// </summary>
        public event TaskTypeChanged OnTaskTypeChanged;

        #endregion

        #region .Construction.

        /// <summary>
        /// Localize must follow InitializeComponent because it writes to the controls that
        /// InitializeComponent creates.
        /// </summary>
        public TaskView()
        {
            this.InitializeComponent();

            this.Localize();

            this.InitializeComponentState();
        }

        /// <summary>
        /// When Win32 reports the computer cannot be shut down, the shutdown option is disabled and
        /// cleared so it does not start checked while disabled.
        /// </summary>
        private void InitializeComponentState()
        {
            this.IsShutDownComputerChecked.Enabled = Win32.CanShutDownComputer;
            if (!this.IsShutDownComputerChecked.Enabled)
            {
                this.IsShutDownComputerChecked.Checked = false;
            }
        }

        #endregion

        #region .Uyzynki.

        /// <summary>
        /// The cast requires the parent form to be a BackupTabView; any other parent makes it
        /// throw.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
            ((BackupTabView)this.ParentForm).TaskUpdated += new EventHandler<TaskUpdatedEventArgs>(TaskUpdated);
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
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainPanel = new System.Windows.Forms.Panel();
            this.DetailsPanel = new System.Windows.Forms.Panel();
            this.TaskTitlePanel = new System.Windows.Forms.Panel();
            this.panelLocation = new System.Windows.Forms.Panel();
            this.cbZipFiles = new System.Windows.Forms.CheckBox();
            this.btnLocation = new System.Windows.Forms.Button();
            this.tbxLocation = new System.Windows.Forms.TextBox();
            this.lblLocation = new System.Windows.Forms.Label();
            this.lblBackupType = new System.Windows.Forms.Label();
            this.IsShutDownComputerChecked = new System.Windows.Forms.CheckBox();
            this.TaskDescription = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.Active = new System.Windows.Forms.CheckBox();
            this.TaskNameLabel = new System.Windows.Forms.Label();
            this.TaskName = new System.Windows.Forms.TextBox();
            this.rdbOffline = new System.Windows.Forms.RadioButton();
            this.rdbOnline = new System.Windows.Forms.RadioButton();
            this.SizeHeader = new System.Windows.Forms.ColumnHeader();
            this.MainPanel.SuspendLayout();
            this.DetailsPanel.SuspendLayout();
            this.TaskTitlePanel.SuspendLayout();
            this.panelLocation.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.BackColor = System.Drawing.Color.Transparent;
            this.MainPanel.Controls.Add(this.DetailsPanel);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Padding = new System.Windows.Forms.Padding(10);
            this.MainPanel.Size = new System.Drawing.Size(744, 398);
            this.MainPanel.TabIndex = 2;
            // 
            // DetailsPanel
            // 
            this.DetailsPanel.BackColor = System.Drawing.Color.Transparent;
            this.DetailsPanel.Controls.Add(this.TaskTitlePanel);
            this.DetailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DetailsPanel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.DetailsPanel.Location = new System.Drawing.Point(10, 10);
            this.DetailsPanel.Name = "DetailsPanel";
            this.DetailsPanel.Padding = new System.Windows.Forms.Padding(8);
            this.DetailsPanel.Size = new System.Drawing.Size(724, 378);
            this.DetailsPanel.TabIndex = 28;
            // 
            // TaskTitlePanel
            // 
            this.TaskTitlePanel.BackColor = System.Drawing.Color.Transparent;
            this.TaskTitlePanel.Controls.Add(this.panelLocation);
            this.TaskTitlePanel.Controls.Add(this.lblBackupType);
            this.TaskTitlePanel.Controls.Add(this.IsShutDownComputerChecked);
            this.TaskTitlePanel.Controls.Add(this.TaskDescription);
            this.TaskTitlePanel.Controls.Add(this.lblDescription);
            this.TaskTitlePanel.Controls.Add(this.Active);
            this.TaskTitlePanel.Controls.Add(this.TaskNameLabel);
            this.TaskTitlePanel.Controls.Add(this.TaskName);
            this.TaskTitlePanel.Controls.Add(this.rdbOffline);
            this.TaskTitlePanel.Controls.Add(this.rdbOnline);
            this.TaskTitlePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TaskTitlePanel.Location = new System.Drawing.Point(8, 8);
            this.TaskTitlePanel.Name = "TaskTitlePanel";
            this.TaskTitlePanel.Size = new System.Drawing.Size(708, 362);
            this.TaskTitlePanel.TabIndex = 41;
            this.TaskTitlePanel.Resize += new System.EventHandler(this.TaskTitlePanel_Resize);
            // 
            // panelLocation
            // 
            this.panelLocation.Controls.Add(this.cbZipFiles);
            this.panelLocation.Controls.Add(this.btnLocation);
            this.panelLocation.Controls.Add(this.tbxLocation);
            this.panelLocation.Controls.Add(this.lblLocation);
            this.panelLocation.Location = new System.Drawing.Point(184, 226);
            this.panelLocation.Name = "panelLocation";
            this.panelLocation.Size = new System.Drawing.Size(432, 81);
            this.panelLocation.TabIndex = 41;
            this.panelLocation.Visible = false;
            // 
            // cbZipFiles
            // 
            this.cbZipFiles.AutoSize = true;
            this.cbZipFiles.Location = new System.Drawing.Point(22, 12);
            this.cbZipFiles.Name = "cbZipFiles";
            this.cbZipFiles.Size = new System.Drawing.Size(96, 17);
            this.cbZipFiles.TabIndex = 42;
            this.cbZipFiles.Text = "Add to archive";
            this.cbZipFiles.UseVisualStyleBackColor = true;
            // 
            // btnLocation
            // 
            this.btnLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnLocation.Location = new System.Drawing.Point(328, 42);
            this.btnLocation.Name = "btnLocation";
            this.btnLocation.Size = new System.Drawing.Size(75, 23);
            this.btnLocation.TabIndex = 10;
            this.btnLocation.Text = "Browse";
            this.btnLocation.Click += new System.EventHandler(this.btnLocation_Click);
            // 
            // tbxLocation
            // 
            this.tbxLocation.Location = new System.Drawing.Point(113, 44);
            this.tbxLocation.Name = "tbxLocation";
            this.tbxLocation.ReadOnly = true;
            this.tbxLocation.Size = new System.Drawing.Size(200, 21);
            this.tbxLocation.TabIndex = 9;
            // 
            // lblLocation
            // 
            this.lblLocation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblLocation.Location = new System.Drawing.Point(19, 47);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(88, 17);
            this.lblLocation.TabIndex = 41;
            this.lblLocation.Text = "Location:";
            // 
            // lblBackupType
            // 
            this.lblBackupType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblBackupType.Location = new System.Drawing.Point(8, 172);
            this.lblBackupType.Name = "lblBackupType";
            this.lblBackupType.Size = new System.Drawing.Size(168, 17);
            this.lblBackupType.TabIndex = 40;
            this.lblBackupType.Text = "Backup type:";
            // 
            // IsShutDownComputerChecked
            // 
            this.IsShutDownComputerChecked.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IsShutDownComputerChecked.Location = new System.Drawing.Point(184, 116);
            this.IsShutDownComputerChecked.Name = "IsShutDownComputerChecked";
            this.IsShutDownComputerChecked.Size = new System.Drawing.Size(348, 24);
            this.IsShutDownComputerChecked.TabIndex = 5;
            this.IsShutDownComputerChecked.Text = "Shutdown computer when backup completed";
            // 
            // TaskDescription
            // 
            this.TaskDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TaskDescription.Location = new System.Drawing.Point(184, 48);
            this.TaskDescription.Name = "TaskDescription";
            this.TaskDescription.Size = new System.Drawing.Size(520, 21);
            this.TaskDescription.TabIndex = 1;
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblDescription.Location = new System.Drawing.Point(8, 48);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(168, 17);
            this.lblDescription.TabIndex = 37;
            this.lblDescription.Text = "Description:";
            // 
            // Active
            // 
            this.Active.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Active.Location = new System.Drawing.Point(184, 92);
            this.Active.Name = "Active";
            this.Active.Size = new System.Drawing.Size(112, 24);
            this.Active.TabIndex = 4;
            this.Active.Text = "Active";
            // 
            // TaskNameLabel
            // 
            this.TaskNameLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.TaskNameLabel.Location = new System.Drawing.Point(8, 16);
            this.TaskNameLabel.Name = "TaskNameLabel";
            this.TaskNameLabel.Size = new System.Drawing.Size(168, 17);
            this.TaskNameLabel.TabIndex = 30;
            this.TaskNameLabel.Text = "Name:";
            // 
            // TaskName
            // 
            this.TaskName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TaskName.Location = new System.Drawing.Point(184, 13);
            this.TaskName.Name = "TaskName";
            this.TaskName.Size = new System.Drawing.Size(520, 21);
            this.TaskName.TabIndex = 0;
            this.TaskName.TextChanged += new System.EventHandler(this.TaskName_TextChanged);
            // 
            // rdbOffline
            // 
            this.rdbOffline.Location = new System.Drawing.Point(184, 196);
            this.rdbOffline.Name = "rdbOffline";
            this.rdbOffline.Size = new System.Drawing.Size(432, 18);
            this.rdbOffline.TabIndex = 8;
            this.rdbOffline.Text = "Default location";
            this.rdbOffline.CheckedChanged += new System.EventHandler(this.rdbOffline_CheckedChanged);
            // 
            // rdbOnline
            // 
            this.rdbOnline.Checked = true;
            this.rdbOnline.Location = new System.Drawing.Point(184, 172);
            this.rdbOnline.Name = "rdbOnline";
            this.rdbOnline.Size = new System.Drawing.Size(432, 18);
            this.rdbOnline.TabIndex = 7;
            this.rdbOnline.TabStop = true;
            this.rdbOnline.Text = "Default location";
            this.rdbOnline.CheckedChanged += new System.EventHandler(this.rdbOnline_CheckedChanged);
            // 
            // SizeHeader
            // 
            this.SizeHeader.Text = "Size";
            this.SizeHeader.Width = 104;
            // 
            // TaskView
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.MainPanel);
            this.Name = "TaskView";
            this.Size = new System.Drawing.Size(744, 398);
            this.MainPanel.ResumeLayout(false);
            this.DetailsPanel.ResumeLayout(false);
            this.TaskTitlePanel.ResumeLayout(false);
            this.TaskTitlePanel.PerformLayout();
            this.panelLocation.ResumeLayout(false);
            this.panelLocation.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

        #region .IView support.

        bool IView.CanActivate( bool onActivation )
        {
            // enable view only if we have task in the session
            return Controller.State.Data != null;
        }

        void IView.BeforeActivate()
        {
        }

        /// <summary>
        /// Attaches to both subjects so a backup-finished notification can refresh the view, then
        /// loads the session task and shows it at once.
        /// </summary>
        void IView.Activated()
        {
            BackupService.Instance.Subject.Attach(this);
            BAApplication.Subject.Attach(this);

            this.editedTask = this.GetControllerData().Task;
            this.UpdateView();
        }

        bool IView.CanDeactivate( bool onDeactivation )
        {
            return true;
        }

        /// <summary>
        /// Clears the task before detaching, so a later InitializeView reloads it from the session;
        /// detaches from the same two subjects that Activated attached to.
        /// </summary>
        void IView.Deactivated()
        {
            this.editedTask = null;
            BackupService.Instance.Subject.Detach(this);
            BAApplication.Subject.Detach(this);
        }

        #endregion

        #region .IViewIdle support

        void IViewIdle.DoIdle()
        {
        }

        /// <summary>
        /// Every notification is logged at the HARDCORE diagnostic level with this type's name and
        /// the mode. Only "backup-finished" leads to a redraw from editedTask; every other mode is
        /// ignored.
        /// </summary>
        void IObserver.Update(ISubject subject, string mode, object data)
        {
            DiagnosticsService diagnosticsCollector = DiagnosticsService.GetDiagnosticsService();
            diagnosticsCollector.ReportDiaganostigInformation(DiagnosticLevel.HARDCORE, new object[] {this.GetType().ToString(), mode}, "");

            switch (mode)
            {
                case "backup-finished":
                    this.UpdateView();
                    break;
            }
        }
        #endregion

        #region .Support.

        /// <summary>
        /// Loads and shows the session task only when none is loaded, so calling it after Activated
        /// keeps the current task and the user's unsaved edits in the controls.
        /// </summary>
        public void InitializeView()
        {
            if (this.editedTask == null)
            {
                this.editedTask = this.GetControllerData().Task;
                this.UpdateView();
            }
        }

        /// <summary>
        /// Returns null when the session data is absent or of another type; callers read .Task from
        /// the result directly.
        /// </summary>
        private ScheduleTaskStateData GetControllerData()
        {
            return Controller.State.Data as ScheduleTaskStateData;
        }

        #endregion

        /// <summary>
        /// Pushes editedTask into the view: it hands the task and DetailsPanel to
        /// Reflector.BinToControl, then sets the backup-type section from LocalBackupActive.
        /// Requires editedTask to be non-null.
        /// </summary>
        public void UpdateView()
        {
            Reflector.BinToControl(this.editedTask, this.DetailsPanel);
            foreach (ClientMAPIResource res in (ArrayList)this.editedTask.MAPIResources )
            {
                ListViewItem item = new ListViewItem(new string[]{ res.DisplayPath, res.DisplayType });
                item.Tag = res;
            }
            // location

            rdbOffline.Checked = editedTask.LocalBackupActive;
            // Setting the radio buttons fires their CheckedChanged handlers, which change the
            // location box and panel; the branch below then sets those controls to their final
            // values.
            rdbOnline.Checked = !editedTask.LocalBackupActive;
            // Offline: the stored folder and compression flag replace whatever
            // rdbOffline_CheckedChanged wrote, which may have been the desktop path.
            if (editedTask.LocalBackupActive)
            {
                rdbOffline.Checked = true;
                panelLocation.Visible = true;
                tbxLocation.Text = editedTask.LocalBackupLocation;
                cbZipFiles.Checked = editedTask.CompressionEnabled;
                btnLocation.Enabled = true;
            }
            else
            {
                // Online: the type label and both radio buttons show only when the offline-backup
                // setting is on. The offline branch leaves their visibility as it was.
                lblBackupType.Visible = SettingsEngine<ClientSettingsEngine, ClientSettings>.Instance.Settings.EnableOfflineBackupDependingOnLanguage;
                rdbOnline.Visible = SettingsEngine<ClientSettingsEngine, ClientSettings>.Instance.Settings.EnableOfflineBackupDependingOnLanguage;
                rdbOffline.Visible = SettingsEngine<ClientSettingsEngine, ClientSettings>.Instance.Settings.EnableOfflineBackupDependingOnLanguage;
                rdbOnline.Checked = true;
                panelLocation.Visible = false;
                tbxLocation.Text = string.Empty;
                btnLocation.Enabled = false;
            }
        }

        /// <summary>
        /// A whitespace-only name such as "   " becomes "". Setting Text re-enters this handler
        /// once, so subscribers may be told of the empty name twice.
        /// </summary>
        private void TaskName_TextChanged(object sender, EventArgs e)
        {
            if(TaskName.Text.Trim().Length == 0)
            {
                TaskName.Text = string.Empty;
            }
            // check task name
            if(this.OnTaskNameChanged != null)
            {
                this.OnTaskNameChanged(this, TaskName.Text);
            }
        }
        
        /// <summary>
        /// Acts only when the updated task has the same name as the edited one, and re-reads the
        /// task from the session rather than from the event args. The event may arrive on another
        /// thread, so UpdateView is marshalled to the UI thread via DetailsPanel.Invoke, which
        /// waits until it has run.
        /// </summary>
        private void TaskUpdated(object sender, TaskUpdatedEventArgs e)
        {
            if(this.editedTask != null && e.Task.TaskName == this.editedTask.TaskName)
            {
                editedTask = GetControllerData().Task;

                if (DetailsPanel.InvokeRequired)
                {
                    Known.Objects.Framework.Action act = new DalnoVan.Known.Objects.Framework.Action(this.UpdateView);
                    DetailsPanel.Invoke(act);
                }
                else
                {
                    this.UpdateView();
                }
            }
        }

        /// <summary>
        /// Replaces designer texts with strings looked up by key. Both radio buttons share one
        /// designer text, so this is what tells them apart.
        /// </summary>
        protected void Localize()
        {
            TaskNameLabel.Text = ResourceStrings.GetString("TASKNAMELABEL");
            lblDescription.Text = ResourceStrings.GetString("TASKDESCRIPTIONLABEL");
            Active.Text = ResourceStrings.GetString("ACTIVE");
            IsShutDownComputerChecked.Text = ResourceStrings.GetString("CBXSHUTDOWNCOMPUTER");

            // location
            btnLocation.Text = ResourceStrings.GetString("BROWSEBUTTON");
            rdbOffline.Text = ResourceStrings.GetString("BACKUP_OFFLINE");
            rdbOnline.Text = ResourceStrings.GetString("BACKUP_ONLINE");
            lblLocation.Text = ResourceStrings.GetString("LOCALBACKUP_LOCATION");
            lblBackupType.Text = ResourceStrings.GetString("LOCALBACKUP_TITLE");
            cbZipFiles.Text = ResourceStrings.GetString("LBL_ENABLE_COMPRESSION");
        }

        /// <summary>
        /// Discards unsaved edits by redrawing from editedTask, which only SaveEditTaskInformation
        /// changes.
        /// </summary>
        public void UndoEditTaskInformation()
        {
            this.UpdateView();
        }

        /// <summary>
        /// Copies control values into editedTask in memory and does nothing when no task is loaded.
        /// For an online task the location box is empty, so LocalBackupLocation is saved as "".
        /// </summary>
        public void SaveEditTaskInformation()
        {
            if (this.editedTask != null)
            {
                editedTask.Active = this.Active.CheckState == CheckState.Checked;
                editedTask.IsShutDownComputerChecked = this.IsShutDownComputerChecked.CheckState == CheckState.Checked;
                this.editedTask.TaskName = TaskName.Text;
                this.editedTask.TaskDescription = TaskDescription.Text;

                // location
                this.editedTask.LocalBackupActive = rdbOffline.Checked;
                this.editedTask.LocalBackupLocation = tbxLocation.Text;
                this.editedTask.CompressionEnabled = cbZipFiles.Checked;
            }
        }

        /// <summary>
        /// The picker opens at the current location only when it names an existing directory;
        /// otherwise null is passed. A null or empty result leaves the box unchanged.
        /// </summary>
        private void btnLocation_Click(object sender, EventArgs e)
        {
            string defPath = null;
            if (tbxLocation.Text.Length > 0 && Directory.Exists(tbxLocation.Text))
            {
                defPath = tbxLocation.Text;
            }

            // browse for folder
            string resultFolder = Win32.BrowseForFolder("", defPath);
            if (!string.IsNullOrEmpty(resultFolder))
            {
                tbxLocation.Text = resultFolder;
            }
        }

        private void RaiseTaskTypeChanged()
        {
            if(this.OnTaskTypeChanged != null)
            {
                this.OnTaskTypeChanged(rdbOnline.Checked);
            }
        }

        /// <summary>
        /// Runs on both checking and unchecking, so it also hides and clears the location controls
        /// when the button loses its check.
        /// </summary>
        private void rdbOnline_CheckedChanged(object sender, EventArgs e)
        {
            btnLocation.Enabled = false;
            panelLocation.Visible = false;
            tbxLocation.Text = string.Empty;
            RaiseTaskTypeChanged();
        }

        /// <summary>
        /// Fills the box with the stored folder, or with the user's desktop when that is empty. For
        /// example, a task saved as online has location "", so switching it to offline proposes the
        /// desktop. Requires editedTask and a non-null LocalBackupLocation.
        /// </summary>
        private void rdbOffline_CheckedChanged(object sender, EventArgs e)
        {
            btnLocation.Enabled = true;
            panelLocation.Visible = true;
            tbxLocation.Text = editedTask.LocalBackupLocation.Length > 0 ? editedTask.LocalBackupLocation : Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            RaiseTaskTypeChanged();
        }

        /// <summary>
        /// Keeps an 8-pixel right margin. With panel width 708 and left edge 184, the name and
        /// description boxes become 708 - 8 - 184 = 516 wide; the location panel is sized the same
        /// way from its own left edge.
        /// </summary>
        private void TaskTitlePanel_Resize(object sender, EventArgs e)
        {
            int w = this.TaskTitlePanel.Width - 8 - TaskName.Left;
            TaskName.Width = w;
            this.TaskDescription.Width = w;
            this.panelLocation.Width = this.TaskTitlePanel.Width - 8 - panelLocation.Left;
        }
    }
}
