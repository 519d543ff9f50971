/*
 * A WinForms control that lets the user browse the local machine through an embedded explorer and
 * edit which files, folders, Exchange stores, SQL databases, system state items, MAPI items and
 * VSS Exchange stores belong to the scheduled task held in the controller state. The constructor
 * hands the view's own collections to the explorer, so selections made there land directly in
 * these lists. Activation loads the task's resources into the collections, and a Yes on
 * deactivation or SaveDataInformation writes them back to the task when edits exist. Task update
 * and counting events from the parent form refresh the file count and size labels, marshalled to
 * the UI thread when needed. Paths typed in the address box are posted and followed on the next
 * idle pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.ExchangeVSS;
using DalnoVan.Explorer;
using DalnoVan.Exchange.Utils;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Plugins.Common;
using DalnoVan.Plugins.MAPI;
using DalnoVan.Reflection;
using DalnoVan.ResourceModel;
using DalnoVan.ResourceModel.Exchange;
using DalnoVan.Common.StateConstants;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.Helpers.IO;
using DalnoVan.Utils.System;
using DalnoVan.Utils.Text;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Views
{
    /// <summary>
    /// Serves as an IView, handling activation and deactivation, and as an IViewIdle, whose DoIdle
    /// refreshes the navigation buttons and performs posted navigation requests.
    /// </summary>
    public class LocalSystemView : UserControl, IView, IViewIdle
    {
        private IContainer components;

        private ComboBox URL;

        private ToolBar LocalSystemToolbar = null;

        private ToolBarButton BackButton;

        private ToolBarButton ForwardButton;

        private ToolBarButton UpButton;

        private ToolBarButton RefreshButton;

        private ToolBarButton Devider1;

        public DalnoVanExplorer rslLocal;

        private Panel pnlBottom;

        public Panel pnlResourceSelector;

        public Panel MainPanel;

        private Panel pnlLocalSystemToolbar;

        private Label lblNbFiles;

        private Label lblNbFilesValue;

        private Label lblSize;

        private Label lblSizeValue;

        /// <summary>
        /// Mirrors the explorer's refresh status event and gates only the F5 path; the toolbar
        /// Refresh button ignores it.
        /// </summary>
        private bool refreshEnabled = false;

        /// <summary>
        /// True only after InitializeView managed to enable SeBackupPrivilege; Deactivated,
        /// SaveDataInformation and UndoDataInformation disable the privilege only when this is set,
        /// then clear it.
        /// </summary>
        private bool privilegesUsed = false;

        /// <summary>
        /// Holds the answer to the missing-resources question: the question is shown only while
        /// this is Ask, and once it holds Delete or Decline nothing in this class sets it back.
        /// </summary>
        private MissResoucesResult missResourcesResult;
        /// <summary>
        /// These instances are given to the explorer in the constructor, so they are always cleared
        /// and refilled in place; replacing them would cut the link to the explorer.
        /// </summary>
        private readonly List<ResourceItem> resources = new List<ResourceItem>();
        private readonly ArrayList exchangeStoreResources = new ArrayList();
        private readonly ArrayList sqlServerResources = new ArrayList();
        private readonly ArrayList systemStateResources = new ArrayList();
        private readonly MAPIArrayList mapiResources = new MAPIArrayList();
        private readonly List<ExchangeStoreMetadata> vssExchangeResources = new List<ExchangeStoreMetadata>();
        /// <summary>
        /// Task being edited. Assigning through the ReflectedTask property writes pending edits of
        /// the previous task back first; assigning the field directly drops them.
        /// </summary>
        private ScheduleTask reflectedTask = null;
        /// <summary>
        /// Navigation posted from the address box, consumed and cleared by the next DoIdle.
        /// </summary>
        private string goToFolderPath = null;

        public LocalSystemView()
        {
            // Must run first because the explorer is added to pnlResourceSelector, which
            // InitializeComponent creates.
            InitializeComponent();
            rslLocal = new DalnoVanExplorer(this);
            rslLocal.Dock = DockStyle.Fill;
            rslLocal.Resources = resources;
            rslLocal.ExchangeStoreResources = exchangeStoreResources;
            rslLocal.SqlServerResources = sqlServerResources;
            rslLocal.SystemStateResources = systemStateResources;
            rslLocal.MAPIResources = mapiResources;
            rslLocal.ExchangeVssStores = vssExchangeResources;
            pnlResourceSelector.Controls.Add(rslLocal);
            // These three subscriptions are removed in Dispose.
            rslLocal.OnRefreshStatusUpdated += rslLocal_OnRefreshStatusUpdated;
            rslLocal.OnHistoryChanged += UpdateView;
            rslLocal.OnNodeChanged += UpdateView;
            Localize();
        }

        protected override void OnLoad(EventArgs e)
        {
            // ParentForm is only known once the control is loaded, so the parent's task events are
            // subscribed here; the direct cast requires the parent to be a BackupTabView.
            base.OnLoad(e);
            ((BackupTabView)ParentForm).TaskUpdated += TaskUpdated;
            ((BackupTabView)ParentForm).TaskCounting += TaskCounting;
        }
        protected override void Dispose(bool disposing)
        {
            // Unsubscribes from the explorer whether or not disposing is true.
            rslLocal.OnRefreshStatusUpdated -= rslLocal_OnRefreshStatusUpdated;
            rslLocal.OnHistoryChanged -= UpdateView;
            rslLocal.OnNodeChanged -= UpdateView;

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MainPanel = new System.Windows.Forms.Panel();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlResourceSelector = new System.Windows.Forms.Panel();
            this.pnlLocalSystemToolbar = new System.Windows.Forms.Panel();
            this.lblSizeValue = new System.Windows.Forms.Label();
            this.lblSize = new System.Windows.Forms.Label();
            this.lblNbFilesValue = new System.Windows.Forms.Label();
            this.lblNbFiles = new System.Windows.Forms.Label();
            this.LocalSystemToolbar = new System.Windows.Forms.ToolBar();
            this.BackButton = new System.Windows.Forms.ToolBarButton();
            this.ForwardButton = new System.Windows.Forms.ToolBarButton();
            this.Devider1 = new System.Windows.Forms.ToolBarButton();
            this.UpButton = new System.Windows.Forms.ToolBarButton();
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.URL = new System.Windows.Forms.ComboBox();
            this.MainPanel.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlLocalSystemToolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.BackColor = System.Drawing.Color.White;
            this.MainPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MainPanel.Controls.Add(this.pnlBottom);
            this.MainPanel.Controls.Add(this.pnlLocalSystemToolbar);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.DockPadding.All = 10;
            this.MainPanel.Location = new System.Drawing.Point(5, 5);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(622, 475);
            this.MainPanel.TabIndex = 0;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pnlResourceSelector);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottom.Location = new System.Drawing.Point(10, 35);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(600, 428);
            this.pnlBottom.TabIndex = 29;
            // 
            // pnlResourceSelector
            // 
            this.pnlResourceSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlResourceSelector.Location = new System.Drawing.Point(0, 0);
            this.pnlResourceSelector.Name = "pnlResourceSelector";
            this.pnlResourceSelector.Size = new System.Drawing.Size(600, 428);
            this.pnlResourceSelector.TabIndex = 26;
            // 
            // pnlLocalSystemToolbar
            // 
            this.pnlLocalSystemToolbar.BackColor = System.Drawing.Color.Transparent;
            this.pnlLocalSystemToolbar.Controls.Add(this.lblNbFilesValue);
            this.pnlLocalSystemToolbar.Controls.Add(this.lblSizeValue);
            this.pnlLocalSystemToolbar.Controls.Add(this.lblSize);
            this.pnlLocalSystemToolbar.Controls.Add(this.lblNbFiles);
            this.pnlLocalSystemToolbar.Controls.Add(this.LocalSystemToolbar);
            this.pnlLocalSystemToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLocalSystemToolbar.Location = new System.Drawing.Point(10, 10);
            this.pnlLocalSystemToolbar.Name = "pnlLocalSystemToolbar";
            this.pnlLocalSystemToolbar.Size = new System.Drawing.Size(600, 25);
            this.pnlLocalSystemToolbar.TabIndex = 2;
            // 
            // lblSizeValue
            // 
            this.lblSizeValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)); 
            this.lblSizeValue.Location = new System.Drawing.Point(543, 3);
            this.lblSizeValue.Name = "lblSizeValue";
            this.lblSizeValue.Size = new System.Drawing.Size(52, 21);
            this.lblSizeValue.TabIndex = 29;
            this.lblSizeValue.Text = "0";
            this.lblSizeValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSize
            // 
            this.lblSize.Location = new System.Drawing.Point(437, 3);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(102, 21);
            this.lblSize.TabIndex = 28;
            this.lblSize.Text = "Omvang:";
            this.lblSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblNbFilesValue
            // 
            this.lblNbFilesValue.AutoSize = true;
            this.lblNbFilesValue.Location = new System.Drawing.Point(397, 5);
            this.lblNbFilesValue.Name = "lblNbFilesValue";
            this.lblNbFilesValue.Size = new System.Drawing.Size(67, 17);
            this.lblNbFilesValue.TabIndex = 27;
            this.lblNbFilesValue.Text = "100 000 000";
            this.lblNbFilesValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNbFiles
            // 
            this.lblNbFiles.Location = new System.Drawing.Point(250, 3);
            this.lblNbFiles.Name = "lblNbFiles";
            this.lblNbFiles.Size = new System.Drawing.Size(142, 21);
            this.lblNbFiles.TabIndex = 26;
            this.lblNbFiles.Text = "Aantal bestanden:";
            this.lblNbFiles.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LocalSystemToolbar
            // 
            this.LocalSystemToolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.LocalSystemToolbar.BackColor = System.Drawing.Color.White;
            this.LocalSystemToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[]
                                                         {
                                                             this.BackButton,
                                                             this.ForwardButton,
                                                             this.Devider1,
                                                             this.UpButton,
                                                             this.RefreshButton
                                                         });
            this.LocalSystemToolbar.ButtonSize = new System.Drawing.Size(16, 16);
            this.LocalSystemToolbar.Divider = false;
            this.LocalSystemToolbar.Dock = System.Windows.Forms.DockStyle.None;
            this.LocalSystemToolbar.DropDownArrows = true;
            this.LocalSystemToolbar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LocalSystemToolbar.Location = new System.Drawing.Point(0, 0);
            this.LocalSystemToolbar.Name = "LocalSystemToolbar";
            this.LocalSystemToolbar.ShowToolTips = true;
            this.LocalSystemToolbar.Size = new System.Drawing.Size(280, 26);
            this.LocalSystemToolbar.TabIndex = 23;
            this.LocalSystemToolbar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.LocalSystemToolbar.Wrappable = false;
            this.LocalSystemToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.LocalSystemToolbar_ButtonClick);
            // 
            // BackButton
            // 
            this.BackButton.ToolTipText = "Back";
            // 
            // ForwardButton
            // 
            this.ForwardButton.ToolTipText = "Forward";
            // 
            // Devider1
            // 
            this.Devider1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // UpButton
            // 
            this.UpButton.ToolTipText = "Up";
            // 
            // RefreshButton
            // 
            this.RefreshButton.ToolTipText = "Refresh";
            this.URL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.URL.ItemHeight = 13;
            this.URL.Location = new System.Drawing.Point(53, 0);
            this.URL.Name = "URL";
            this.URL.Size = new System.Drawing.Size(484, 21);
            this.URL.TabIndex = 3;
            this.URL.KeyUp += new System.Windows.Forms.KeyEventHandler(this.URL_KeyUp);
            // 
            // LocalSystemView
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(244)), ((System.Byte)(247)), ((System.Byte)(250)));
            this.Controls.Add(this.MainPanel);
            this.DockPadding.All = 5;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Name = "LocalSystemView";
            this.Size = new System.Drawing.Size(632, 485);
            this.MainPanel.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlLocalSystemToolbar.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private ScheduleTask ReflectedTask
        {
            get { return reflectedTask; }
            // Setting the same task does nothing; a different task first saves the edits of the
            // current one into it, then switches.
            set
            {
                if (reflectedTask != value)
                {
                    ReflectSchedulerSettings();
                    reflectedTask = value;
                }
            }
        }

        public bool TaskModified
        {
            get { return rslLocal.TaskModified; }
        }

        #region (Explicitly) Implemented members of the IView Interface

        /// <summary>
        /// Returns true only when plugins are ready and the controller state holds data; while
        /// plugins are still loading it returns false and shows a waiting message if the main form
        /// is visible.
        /// </summary>
        bool IView.CanActivate(bool onActivation)
        {
            bool result = false;
            if (RemoteServiceSettings.Settings.PluginsReady)
            {
                result = Controller.State.Data != null;
            }
            else if (Controller.MainForm.Visible)
            {
                MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("WAITINGFORPLUGINS"), true);
            }
            return result;
        }

        void IView.BeforeActivate()
        {
            // Loads the task's resources, then shows its stored file count and size.
            this.DoInitTask();
            TaskUpdate();
        }

        void IView.Activated()
        {
            rslLocal.ShowHiddenFolders = Singleton<ClientSettingsEngine>.Instance.Settings.ShowHiddenFiles;
            URL.Text = rslLocal.GetSelectedPath();
            // History is cleared on every activation so Back and Forward start empty.
            rslLocal.ClearHistory();
            rslLocal.ShowContextMenu = true;
        }

        /// <summary>
        /// Only a real deactivation of a modified task asks the user; when onDeactivation is false
        /// the task is kept and true is returned.
        /// </summary>
        bool IView.CanDeactivate(bool onDeactivation)
        {
            // Scheduler view: if task was edited, ask user that what to do
            if (onDeactivation && 
                rslLocal.TaskModified && 
                ReflectedTask != null)
            {
                DialogResult question = MessageBox.Show(
                    MessageFormat.DoFormat(
                        ResourceStrings.GetString("SCHEDULE_TASK_EDITED_QUERY"),
                        ReflectedTask.TaskName),
                    MessageDialogs.CustomLogo,
                    MessageBoxButtons.YesNoCancel);

                // No drops the edits: the field is cleared directly so the setter does not write
                // them back.
                if (question == DialogResult.No)
                {
                    reflectedTask = null;
                }
                else if (question == DialogResult.Yes)
                {
                    // Task data is updated in the shared state information, but also locally displayed tasks must be updated.
                    // Locally displayed tasks modifications were not yet stored to state information.
                    // Hence, copy changes to the state information before asking for the task save
                    this.ReflectSchedulerSettings();
                    rslLocal.TaskModified = false;
                }
                // Deactivation is allowed only if task edit was discarded or it was saved
                return (question != DialogResult.Cancel);
            }
            else
            {
                if (onDeactivation)
                {
                    // Forgotten through the field, so unsaved edits are discarded without a
                    // write-back.
                    reflectedTask = null;
                }
                return true;
            }
        }

        void IView.Deactivated()
        {
            // Failures while dropping the privilege are swallowed so deactivation always
            // completes.
            try
            {
                if (privilegesUsed)
                    Win32.SetPrivilege("SeBackupPrivilege", false);
            }
            catch (Exception)
            {
                // Intentionally left blank
            }

            privilegesUsed = false;

            // The task is cleared in both branches; only with a created handle is the reset
            // wrapped in a controller update.
            if (MainPanel.IsHandleCreated)
            {
                Controller.BeginUpdate();
                reflectedTask = null;
                Controller.EndUpdate();
            }
            else
            {
                reflectedTask = null;
            }
        }

        void IViewIdle.DoIdle()
        {
            UpdateView();
            CheckForPostedRequests();
        }

        #endregion

        #region Unique members of the LocalSystemView

        /// <summary>
        /// Enabling the privilege is attempted only when the settings ask for it; any exception
        /// leaves privilegesUsed false so it is never disabled later.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void InitializeView()
        {
            privilegesUsed = false;
            try
            {
                if (RemoteServiceSettings.Settings.UsePrivileges)
                    privilegesUsed = Win32.SetPrivilege("SeBackupPrivilege", true);
            }
            catch (Exception)
            {
                privilegesUsed = false;
            };

            rslLocal.ShowHiddenFolders = Singleton<ClientSettingsEngine>.Instance.Settings.ShowHiddenFiles;

            DoInitTask();
            TaskUpdate();

            URL.Text = rslLocal.GetSelectedPath();
            rslLocal.ShowContextMenu = true;
            rslLocal.ClearHistory();
        }

        /// <summary>
        /// Gives the explorer new empty collections, detaching it from the view's own lists, so
        /// wizard selections do not reach LoadScheduledResources or SaveScheduledResources; the VSS
        /// Exchange store list stays shared.
        /// </summary>
        public void StartViewForWizard()
        {
            rslLocal.Resources = new List<ResourceItem>();
            rslLocal.ExchangeStoreResources = new ArrayList();
            rslLocal.SqlServerResources = new ArrayList();
            rslLocal.SystemStateResources = new ArrayList();
            rslLocal.MAPIResources = new MAPIArrayList();
            rslLocal.StartUpDirectory = StartDir.Root;
        }

        /// <summary>
        /// Prefers the task's final totals and falls back to the in-process totals when the final
        /// file count is 0; for example TotalFiles 0 and InProcessTotalFiles 120 shows 120 with
        /// InProcessTotalSize. With no task, or both counts 0, it shows 0 and the size of 0 bytes.
        /// </summary>
        private void TaskUpdate()
        {
            long nbFiles = 0;
            long size = 0;
            if (reflectedTask != null)
            {
                // Locks the task object so the totals are read together against other code locking
                // the same object.
                lock (reflectedTask)
                {
                    if (reflectedTask.TotalFiles > 0)
                    {
                        nbFiles = reflectedTask.TotalFiles;
                        size = reflectedTask.TotalSize;
                    }
                    else
                    {
                        if (reflectedTask.InProcessTotalFiles > 0)
                        {
                            nbFiles = reflectedTask.InProcessTotalFiles;
                            size = reflectedTask.InProcessTotalSize;
                        }
                    }
                }
            }

            lblNbFilesValue.Text = nbFiles.ToString();
            lblSizeValue.Text = StringUtils.DisplaySizeFromBytes(size);
        }

        /// <summary>
        /// Shows running totals from a TaskCounting event; called on the UI thread.
        /// </summary>
        private void UpdateCountingProgress(long size, long filesCount)
        {
            lblNbFilesValue.Text = filesCount.ToString();
            lblSizeValue.Text = StringUtils.DisplaySizeFromBytes(size);
        }
        
        /// <summary>
        /// No-op when no task is being edited.
        /// </summary>
        private void ReflectSchedulerSettings()
        {
            if (reflectedTask != null)
            {
                SaveScheduledResources(reflectedTask);
            }
        }

        private void InitScheduleTaskView(ScheduleTask task)
        {
            LoadScheduledResources(task);
            rslLocal.StartUpDirectory = StartDir.Root;
        }

        /// <summary>
        /// The task is first marked unmodified; every collection is emptied even for a null task,
        /// and only a non-null task triggers a forced explorer refresh.
        /// </summary>
        private void LoadScheduledResources(ScheduleTask task)
        {
            rslLocal.TaskModified = false;

            resources.Clear();
            exchangeStoreResources.Clear();
            sqlServerResources.Clear();
            systemStateResources.Clear();
            mapiResources.Clear();
            vssExchangeResources.Clear();

            if (task != null)
            {
                foreach (ClientFile file in task.Files)
                {
                    resources.Add(new ResourceItem(file.Name, ResourceType.File));
                }

                foreach (ClientFolder folder in task.Folders)
                {
                    resources.Add(new ResourceItem(folder.Name, ResourceType.Folder));
                }

                foreach (ClientExchangeStore store in task.ExchangeStores)
                {
                    exchangeStoreResources.Add(store.Name);
                }

                foreach (ClientSQLDatabase sql in task.SQLDatabases)
                {
                    sqlServerResources.Add(sql.Name);
                }

                foreach (ClientSystemstate systemstate in task.Systemstates)
                {
                    systemStateResources.Add(systemstate.Name);
                }

                foreach (ClientExchangeVssStore store in task.ExchangeVssStores)
                {
                    vssExchangeResources.Add(store.Data);
                }

                foreach (ClientMAPIResource resource in task.MAPIResources)
                {
                    // Rebuilds the explorer's MAPI element from the stored name, type, ID and ID
                    // path.
                    ELEMENT element = new ELEMENT
                                          {
                                              Path = resource.Name,
                                              Type = (PluginBackupItemType)resource.Type,
                                              ID = resource.ID,
                                              IDPath = resource.IDPath
                                          };
                    mapiResources.Add(element);
                }
                rslLocal.ForceResourcesRefresh = true;
            }
        }

        private void SaveScheduledResources(ScheduleTask task)
        {
            // Runs before the modified check because removing missing files or folders sets
            // TaskModified, which then forces the rewrite below.
            CheckNonExistingResources(task);
            if (!rslLocal.TaskModified)
            {
                return;
            }
            
            // The task's lists are rebuilt from scratch from the view's collections.
            task.Files.Clear(false);
            task.Folders.Clear(false);
            task.ExchangeStores.Clear(false);
            task.SQLDatabases.Clear(false);
            task.Systemstates.Clear(false);
            task.MAPIResources.Clear();
            task.ExchangeVssStores.Clear();

            foreach (ResourceItem item in resources)
            {
                // Resource items of any type other than File or Folder are not stored.
                if (item.Type == ResourceType.File)
                {
                    task.Files.Add(item.Name);
                }
                else if (item.Type == ResourceType.Folder)
                {
                    task.Folders.Add(item.Name);
                }
            }

            foreach (ELEMENT element in mapiResources)
            {
                task.MAPIResources.Add(element, task.ID, rslLocal.MapiRoot);
            }

            foreach (string item in exchangeStoreResources)
            {
                task.ExchangeStores.Add(item);
            }
            foreach (string item in sqlServerResources)
            {
                task.SQLDatabases.Add(item);
            }
            foreach (string item in systemStateResources)
            {
                task.Systemstates.Add(item);
            }
            // Reads the VSS stores through the explorer's property, which the constructor pointed
            // at vssExchangeResources.
            rslLocal.ExchangeVssStores.ForEach(item => task.ExchangeVssStores.Add(new ClientExchangeVssStore(item)));
        }

        /// <summary>
        /// Checks the files and folders stored in the task, not the view's current list, against
        /// the disk.
        /// </summary>
        private void CheckNonExistingResources(ScheduleTask task)
        {
            List<ResourceItem> nonExisting = new List<ResourceItem>();
            foreach (ClientFile file in task.Files)
            {
                if (!File.Exists(file.Name))
                {
                    nonExisting.Add(new ResourceItem(file.Name, ResourceType.File));
                }
            }
            foreach (ClientFolder folder in task.Folders)
            {
                if (!DirectoryHelper.Exists(folder.Name))
                {
                    nonExisting.Add(new ResourceItem(folder.Name, ResourceType.Folder));
                }
            }
            if (nonExisting.Count > 0)
            {
                if (missResourcesResult == MissResoucesResult.Ask)
                {
                    DialogResult dres = MessageBox.Show(ResourceStrings.GetString("REMOVE_NONEXISTINGRESOURCES_QUERY"), BAResources.Instance.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    missResourcesResult = (dres == DialogResult.Yes) ? MissResoucesResult.Delete : MissResoucesResult.Decline;
                }
                // Removal passes new ResourceItem instances, so which entries are found depends on
                // ResourceItem's equality.
                if (missResourcesResult == MissResoucesResult.Delete)
                {
                    foreach (ResourceItem item in nonExisting)
                    {
                        this.resources.Remove(item);
                    }
                    rslLocal.TaskModified = true;
                }
            }
        }

        private void UpdateView()
        {
            // Called on every idle pass and on explorer history and node changes, keeping the
            // buttons in step with the explorer.
            ForwardButton.Enabled = rslLocal.CanGoForward;
            BackButton.Enabled = rslLocal.CanGoBack;
            UpButton.Enabled = rslLocal.CanGoUp;
        }

        private void RequestGoToFolder(string path)
        {
            goToFolderPath = path;
        }

        private void CheckGoToFolderRequest()
        {
            // Null or empty requests are ignored; the field is cleared before navigating so each
            // request runs only once.
            if (String.IsNullOrEmpty(goToFolderPath)) return;
            string goTo = goToFolderPath;
            goToFolderPath = null;
            rslLocal.GoToFolder(goTo);
        }

        private void CheckForPostedRequests()
        {
            CheckGoToFolderRequest();
        }

        public void KeyF5Pressed()
        {
            // Refreshes only when the explorer last reported refresh as enabled.
            if (refreshEnabled)
                rslLocal.RefreshSelected();
        }
        #endregion

        #region Event handlers

        private void URL_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter only posts the path; navigation happens on the next DoIdle.
                RequestGoToFolder(URL.Text);
            }
        }

        /// <summary>
        /// Buttons are told apart by reference; the separator matches no branch and does nothing.
        /// </summary>
        private void LocalSystemToolbar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == BackButton)
            {
                rslLocal.GoBack();
            }
            else if (e.Button == ForwardButton)
            {
                rslLocal.GoForward();
            }
            else if (e.Button == UpButton)
            {
                rslLocal.GoUp();
            }
            else if (e.Button == RefreshButton)
            {
                rslLocal.RefreshSelected();
            }
        }

        /// <summary>
        /// Matches tasks by name and then takes the task from the controller state rather than from
        /// the event; the field is set directly so no write-back happens.
        /// </summary>
        private void TaskUpdated(object sender, TaskUpdatedEventArgs e)
        {
            if (reflectedTask != null && e.Task.TaskName == reflectedTask.TaskName)
            {
                reflectedTask = GetControllerData().Task;
                // The event may arrive off the UI thread, so the label update is marshalled with
                // Invoke when required.
                if (lblNbFilesValue.InvokeRequired)
                {
                    lblNbFilesValue.Invoke(new DalnoVan.Known.Objects.Framework.Action(TaskUpdate));
                }
                else
                {
                    TaskUpdate();
                }
            }
        }

        private void TaskCounting(object sender, TaskCountingArgs e)
        {
            // Ignores counting progress for any task other than the one being edited.
            if (reflectedTask != null && e.TaskName == reflectedTask.TaskName)
            {
                if (lblNbFilesValue.InvokeRequired)
                {
                    lblNbFilesValue.Invoke(new DalnoVan.Known.Objects.Framework.Action<long, long>(UpdateCountingProgress), e.Size, e.FilesCount);
                }
                else
                {
                    UpdateCountingProgress(e.Size, e.FilesCount);
                }
            }
        }

        /// <summary>
        /// Returns DateTime.Now when edits existed and DateTime.MinValue otherwise; the write-back
        /// still runs in both cases, so the missing-resource check can prompt even when nothing was
        /// edited.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public DateTime SaveDataInformation()
        {
            try
            {
                if (privilegesUsed)
                    Win32.SetPrivilege("SeBackupPrivilege", false);
            }
            catch (Exception)
            {
                // Intentionally left blank
            }

            privilegesUsed = false;

            DateTime returnValue = DateTime.MinValue;
            Controller.BeginUpdate();
            if (rslLocal.TaskModified)
            {
                returnValue = DateTime.Now;
            }
            ReflectSchedulerSettings();
            // Cleared after the write-back, since SaveScheduledResources only rewrites the task
            // while this flag is set.
            rslLocal.TaskModified = false;
            Controller.EndUpdate();
            return returnValue;
        }

        /// <summary>
        /// Only clears the modified flag; the collections keep their edits until the next load
        /// replaces them.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void UndoDataInformation()
        {
            try
            {
                if (privilegesUsed)
                    Win32.SetPrivilege("SeBackupPrivilege", false);
            }
            catch (Exception)
            {
                // Intentionally left blank
            }

            privilegesUsed = false;

            Controller.BeginUpdate();
            // The finally block keeps EndUpdate paired with BeginUpdate even if the setter throws.
            try
            {
                rslLocal.TaskModified = false;
            }
            finally
            {
                Controller.EndUpdate();
            }
        }
        
        // Event handler for RefreshStatusUpdated Event
        private void rslLocal_OnRefreshStatusUpdated(object sender, bool status)
        {
            // Read by KeyF5Pressed.
            refreshEnabled = status;
        }

        #endregion

        protected void Localize()
        {
            BackButton.ToolTipText = ResourceStrings.GetString("BACKBUTTON_TT");
            ForwardButton.ToolTipText = ResourceStrings.GetString("FORWARDBUTTON_TT");
            UpButton.ToolTipText = ResourceStrings.GetString("UPBUTTON_TT");
            RefreshButton.ToolTipText = ResourceStrings.GetString("REFRESHBUTTON_TT");

            lblNbFiles.Text = ResourceStrings.GetString("TASK_NBFILES");
            lblSize.Text = ResourceStrings.GetString("TASK_SIZE");

            // Indexes select images by position in the toolbar image list assigned below.
            BackButton.ImageIndex = 0;
            ForwardButton.ImageIndex = 1;
            UpButton.ImageIndex = 2;
            RefreshButton.ImageIndex = 3;

            LocalSystemToolbar.ImageList = BAResources.Instance.GetViewImageList("View.RemoteView.Toolbar");
        }

        /// <summary>
        /// Runs only when the controller state holds data.
        /// </summary>
        private void DoInitTask()
        {
            if (Controller.State.Data != null)
            {
                // Cleared before switching tasks, so the setter's write-back only performs the
                // missing-resource check and rewrites the old task only if that check removes
                // something.
                rslLocal.TaskModified = false;
                ReflectedTask = GetControllerData().Task;
                InitScheduleTaskView(reflectedTask);
            }
        } 

        private ScheduleTaskStateData GetControllerData()
        {
            // The as cast yields null when the state data is of another type.
            return Controller.State.Data as ScheduleTaskStateData;
        }

        /// <summary>
        /// Requires a task being edited, since it goes through the ReflectedTask getter; a null
        /// driveInfo is ignored.
        /// </summary>
        public void UpdateReflectedTask(MapDriveInfo driveInfo)
        {
            if (driveInfo != null)
            {
                ReflectedTask.MappedDrives.Add(driveInfo);
                RefreshRoot();
            }
        }

        public void RefreshRoot()
        {
            // Resetting to the root before the refresh makes a newly mapped drive show up.
            rslLocal.StartUpDirectory = StartDir.Root;
            rslLocal.RefreshSelected();
        }

        #region Dynamically resolved methods

        /// <summary>
        /// Each of these returns a single value from the remote service settings.
        /// </summary>
        private static UserProfileTypes GetUserProfileType()
        {
            return RemoteServiceSettings.Settings.UserProfile;
        }

        private static bool ActivateExchange()
        {
            return RemoteServiceSettings.Settings.ActivateExchange;
        }

        private static bool ActivateMAPI()
        {
            return RemoteServiceSettings.Settings.ActivateMAPI;
        }

        private static bool IsDomainController()
        {
            return RemoteServiceSettings.Settings.IsDomainController;
        }

        #endregion
    }
}
