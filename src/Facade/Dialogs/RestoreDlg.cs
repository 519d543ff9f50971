/*
 * Modal restore-options dialog that builds a RestoreTask from the user's choices: which backup
 * version to restore, where to put the files, and, in database or MAPI mode, what to do with the
 * database. The constructor lays out the groups for the given mode, localizes the text and applies
 * default radio choices. Their CheckedChanged handlers fill the task before the mode-specific
 * setup overrides some of them and the version combo is filled. After that, every handler writes
 * its choice straight into m_rtRestoreTask, and EnableButtons decides whether OK may be pressed.
 * The caller reads IsCancelled and GetRestoreTask once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DalnoVan.Common.Controls;
using DalnoVan.Common;

using DalnoVan.Diagnostics;
using DalnoVan.WebService.BAService;

using DalnoVan.Resources.Constants.Language;
using DalnoVan.Resources;
using DalnoVan.Utils.System;

using DalnoVan.Plugins.SQLServer;

namespace DalnoVan.Facade.Dialogs
{
    /// <summary>
    /// The form is a WinForms dialog; all results are held in m_rtRestoreTask and m_bStoped rather
    /// than returned, so the caller inspects the properties after ShowDialog.
    /// </summary>
    public class RestoreDlg : Form
    {
        #region Class members

        private System.ComponentModel.Container components;
        private FolderBrowserDialog folderBrowser;

        private Button btnOK;
        private Button btnCancel;

        private RadioButton radioLatestVersion;
        private RadioButton radioByDate;

        private TextBox tbxAlternative;
        private RadioButton radioAlternativeLocation;
        private RadioButton radioOriginalLocation;
        private RadioButton radioDefaultLocation;
        private GroupBox gbVersions;
        private GroupBox gbLocation;

        private System.Windows.Forms.Button btnAlternative;
        private System.Windows.Forms.Panel panelDate;
        private System.Windows.Forms.Panel panelAlternative;
        private DateTimePicker dateTimePicker;
        /// <summary>
        /// Set while a handler changes other radios in code, so the CheckedChanged events those
        /// changes raise return early instead of overwriting the task again.
        /// </summary>
        private bool ignoreCheckEvents = false;

        /// <summary>
        /// Starts true, so closing the window any way other than OK counts as cancelled; only
        /// btnOK_Click clears it.
        /// </summary>
        private bool m_bStoped = true;

        private GroupBox gbDatabase;

        /// <summary>
        /// The single task object that every event handler edits in place and that GetRestoreTask
        /// hands to the caller.
        /// </summary>
        private RestoreTask m_rtRestoreTask = new RestoreTask();
        
        private RadioButton radioOriginalDatabase;
        private RadioButton radioNOSQLServerDatabase;
        private Panel panelCopyDatabase;
        private RadioButton radioCopyDatabase;
        private Label lblBeforeDate;

        private RadioButton radioVersionSpecific;
        private Label lblVersionSpecific;
        private System.Windows.Forms.ComboBox comboVersionSpecific;
        private System.Windows.Forms.Panel panelVersionSpecific;

        /// <summary>
        /// Regular file versions in the order they were added to comboVersionSpecific; null when
        /// none were supplied.
        /// </summary>
        private System.Collections.ArrayList m_Versions;
        /// <summary>
        /// MAPI versions, listed in comboVersionSpecific before the regular versions, so combo
        /// indexes below their count refer to this list.
        /// </summary>
        private System.Collections.ArrayList m_MAPIVersions;
        private Button btnAdvanced;
        private TextBox txtDatabaseName;
        private CheckBox chkCalculateRestoreSize;
        private OverwriteRuleControl overwriteRuleControl;
        private Panel panelOriginalDatabase;
        private Panel panelNOSQLServerDatabase;
        private TableLayoutPanel tableLayoutPanelSqlInstance;
        private Label lblSqlInstance;
        private ComboBox comboSqlInstances;

        #endregion Class members

        /// <summary>
        /// Selects the layout and which groups and radios are shown; values run from 1 for
        /// rdmSingleFile up to 8 for rdmExchange2010.
        /// </summary>
        public enum RestoreDialogMode
        {
            rdmSingleFile = 1,
            rdmFileSystemItems,
            rdmFolder,
            rdmDatabase,
            rdmMapi,
            rdmExchange,
            rdmSystemState,
            rdmExchange2010
        }
        private RestoreDialogMode m_Mode = RestoreDialogMode.rdmFileSystemItems;

        /// <summary>
        /// Is restore action cancelled
        /// </summary>
        public bool IsCancelled
        {
            // Reads true until OK is pressed; Dispose sets the flag back to true, so the value
            // read after disposal is true whichever button closed the form.
            get
            {
                return m_bStoped;
            }
        }

        public RestoreTask GetRestoreTask
        {
            get
            {
                return m_rtRestoreTask;
            }
        }

        private bool IsRestoreToSqlServerActive
        {
            // All three conditions must hold: SQL Server support switched on, a user profile other
            // than SBS, and at least one active instance; reading it fills the AvailableSqlServers
            // cache as a side effect.
            get
            {
                return RemoteServiceSettings.Settings.ActivateSQLServer &&
                    RemoteServiceSettings.Settings.UserProfile != UserProfileTypes.SBS &&
                    AvailableSqlServers.Count > 0;
            }
        }

        /// <summary>
        /// Available sql server instances 
        /// </summary>
        private System.Collections.Generic.List<string> availableSqlServers;
        private System.Collections.Generic.List<string> AvailableSqlServers
        {
            // Lazily built on first access and then cached for the life of the dialog, so plugins
            // activated later are not picked up. It holds the ServerName of each plugin whose
            // config is Active and serves as comboSqlInstances' data source.
            get
            {
                if (availableSqlServers != null)
                {
                    return availableSqlServers;
                }
                availableSqlServers = new System.Collections.Generic.List<string>();

                foreach (SqlServerPlugin p in PluginConstants.SqlServerPluginList.Values)
                {
                    if (p.SqlServerConfig.Active )
                    {
                        availableSqlServers.Add(p.SqlServerBackend.ServerName);
                    }
                }
                return availableSqlServers;
            }
        }

        #region Sql server utils

        
        /// <summary>
        /// Get sql server backend
        /// </summary>
        private static SQLServerBackend GetSqlServerBackend(string sqlInstanceName)
        {
            // Returns null when the plugin list is null, when no plugin is keyed by this instance
            // name, or when the found backend is not SqlActive, so callers must check for null
            // before use.
            if (PluginConstants.SqlServerPluginList != null && PluginConstants.SqlServerPluginList.ContainsKey(sqlInstanceName))
            {
                SQLServerBackend p = PluginConstants.SqlServerPluginList[sqlInstanceName].SqlServerBackend;
                if (p.SqlActive )
                {
                    return p;
                }
            }
            return null;
        }

        #endregion Sql server utils

        #region Settings

        /// <summary>
        /// Set default buttons states
        /// </summary>
        private void SetDefaultSettings()
        {
            // Runs after Localize and before the mode switch. Checking radioDefaultLocation and
            // radioLatestVersion raises their handlers, which seed the task with the DEFAULT
            // location path and the LATEST restore type.
            radioByDate.Enabled = true;
            radioVersionSpecific.Enabled = true;
            radioOriginalLocation.Enabled = true;
            radioNOSQLServerDatabase.Enabled = true;

            radioDefaultLocation.Enabled = true;
            radioDefaultLocation.Checked = true;

            radioLatestVersion.Enabled = true;
            radioLatestVersion.Checked = true;

            gbLocation.Visible = true;
            gbDatabase.Visible = true;
            gbVersions.Visible = true;
        }
        #endregion Settings

        /// <summary>
        /// False when the instance has no active backend; otherwise true when the backend's
        /// GetDatabase returns a non-null result for the name.
        /// </summary>
        public static bool IsDataBaseExistsInInstance(string sqlDataBaseName, string sqlInstanceName) 
        {
            bool value = false;

            SQLServerBackend sqlserver = GetSqlServerBackend(sqlInstanceName);
            if (sqlserver != null)
            {
                value = sqlserver.GetDatabase(sqlDataBaseName) != null;
            }
            return value;
        }
        #region Dialog setup

        /// <summary>
        /// The order matters: the controls must exist before anything touches them, Localize sizes
        /// radios from their final text, defaults are applied before the mode-specific overrides,
        /// and the version lists are read last so the combo state decides whether
        /// radioVersionSpecific is enabled.
        /// </summary>
        public RestoreDlg(RestoreDialogMode dialogMode, List<FileVersion> versions, FileVersion[] mapiVersions, string treeNodeFullPath)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The picker cannot go past now and starts at midnight today, the same truncation that
            // dateTimePicker_ValueChanged applies.
            dateTimePicker.MaxDate = DateTime.Now;
            dateTimePicker.Value = new DateTime(dateTimePicker.MaxDate.Year, dateTimePicker.MaxDate.Month, dateTimePicker.MaxDate.Day,
                                                 0, 0, 0, 0);

            StartPosition = FormStartPosition.CenterScreen;
            Icon = BAResources.Instance.GetTrayIcon("App.ico");
            m_Mode = dialogMode;

            Localize();

            InitializeSettings();

            // Database and MAPI modes push the database group down to Top 190 and the location
            // group to Top 300, growing the form to 550; every other mode keeps the location group
            // at 200 and a height of 450.
            switch (dialogMode)
            {
                case RestoreDialogMode.rdmDatabase:
                case RestoreDialogMode.rdmMapi:
                    gbDatabase.Top = 104 + 86;
                    gbLocation.Top = 104 + 86 + 110;
                    Height = 550;
                    break;
                default:
                    gbLocation.Top = 200;
                    Height = 450;
                    break;
            }
            SetDefaultSettings();
            switch (dialogMode)
            {
                case RestoreDialogMode.rdmExchange:
                case RestoreDialogMode.rdmExchange2010:
                    radioOriginalLocation.Text = ResourceStrings.GetString("EXCHANGE_SERVER_TEXT");

                    // Plain Exchange mode disables the original-location radio, while Exchange
                    // 2010 checks it, which runs its handler and sets the task's location type to
                    // ORIGINAL.
                    if (dialogMode.Equals(RestoreDialogMode.rdmExchange))
                        radioOriginalLocation.Enabled = false;
                    else
                        radioOriginalLocation.Checked = true;

                    gbDatabase.Visible = false;
                    txtDatabaseName.Visible = false;
                    break;
                case RestoreDialogMode.rdmMapi:
                    gbDatabase.Text = ResourceStrings.GetString("DIALOG_RESTORE_MAPI");
                    radioCopyDatabase.Text = ResourceStrings.GetString("RESTORELOCATIONMAPINEWITEM");
                    radioOriginalDatabase.Text = ResourceStrings.GetString("RESTORELOCATIONMAPIORIGINAL");

                    // The two MAPI restore radios are usable only when MAPI is activated and the
                    // profile is not SBS; radioNOSQLServerDatabase, checked below, stays available
                    // so the user can always choose not to restore into MAPI.
                    radioOriginalDatabase.Enabled = RemoteServiceSettings.Settings.ActivateMAPI && !(RemoteServiceSettings.Settings.UserProfile == UserProfileTypes.SBS);
                    radioCopyDatabase.Enabled = RemoteServiceSettings.Settings.ActivateMAPI && !(RemoteServiceSettings.Settings.UserProfile == UserProfileTypes.SBS);

                    radioOriginalLocation.Text = ResourceStrings.GetString("RESTORELOCATIONORIGINAL"); //"Original location";
                    radioOriginalLocation.Enabled = false;
                    radioNOSQLServerDatabase.Checked = true;
                    txtDatabaseName.Visible = false;
                    radioCopyDatabase.Width = panelCopyDatabase.Width;
                    break;
                case RestoreDialogMode.rdmDatabase:
                    txtDatabaseName.Text = string.Empty;

                    radioCopyDatabase.Text = ResourceStrings.GetString("DIALOG_COPY_DATABASES");

                    // With at least one version, a new database name is suggested from the first
                    // version's backup path; without versions the name box is hidden and the copy
                    // radio takes the whole panel width.
                    if (versions != null && versions.Count > 0)
                    {
                        txtDatabaseName.Visible = true;
                        radioCopyDatabase.Width = 260;
                        // generate new database

                        string fullName = versions[0].fullName.TrimStart(new char[] { '\\' });
                        // The path is split on backslashes after the leading ones are removed;
                        // segment 2 is read as the SQL instance name and the last segment as the
                        // backup file name.
                        string[] splitted_path = fullName.Split(new char[] { '\\' });
                        if (splitted_path.Length > 0)
                        {
                            string[] bakFile = splitted_path[splitted_path.Length - 1].Split(new char[] { '.' });
                            string fileName = bakFile[0];
                            // if the .bak file name is like MyMssqlDatabase.20100101.DALNOVAN
                            // then we have to get MyMssqlDatabase.20100101 for the new db name

                            string sqlInstanceName = splitted_path[2];
                            // Keeps all dot-separated parts except the last two, e.g. "A.B.C.bak"
                            // splits into four parts, the loop appends only index 1, giving "A.B";
                            // with two or three parts only the first part is kept.
                            if (bakFile.Length > 2)
                            {
                                for (int i = 1; i < bakFile.Length - 2; i++)
                                {
                                    fileName += "." + bakFile[i];
                                }
                            }

                            SQLServerBackend backend = GetSqlServerBackend(sqlInstanceName);
                            if (backend != null)
                            {
                                // The backend turns the base name into the proposed name for the
                                // new database; if no active backend matches the instance, the box
                                // stays empty.
                                txtDatabaseName.Text = backend.GenerateNewDatabaseName(fileName);
                            }
                        }

                        radioOriginalDatabase.Text = ResourceStrings.GetString("DIALOG_OVERWRITE_DATABASE");
                    }
                    else
                    {
                        txtDatabaseName.Visible = false;
                        radioCopyDatabase.Width = panelCopyDatabase.Width;
                        radioOriginalDatabase.Text = ResourceStrings.GetString("DIALOG_OVERWRITE_DATABASES");
                    }

                    // pre select mssql instance name using the treeview full path
                    string[] folders = treeNodeFullPath.Split(new char[] { ';' });

                    // The tree path is ';'-separated and its last segment is taken as the instance
                    // to preselect.
                    string sqlInstance = folders[folders.Length - 1];

                    gbDatabase.Text = ResourceStrings.GetString("DIALOG_RESTORE_DATABASE");

                    radioOriginalLocation.Text = ResourceStrings.GetString("RESTORELOCATIONORIGINAL"); //"Original location";
                    radioOriginalDatabase.Enabled = IsRestoreToSqlServerActive;
                    radioCopyDatabase.Enabled = IsRestoreToSqlServerActive;

                    // Binding the data source can select the first instance and raise
                    // comboSqlInstances_SelectedIndexChanged, which regenerates txtDatabaseName
                    // for that instance.
                    comboSqlInstances.DataSource = AvailableSqlServers;
                    if (comboSqlInstances.SelectedItem != null)
                    {
                        (this.comboSqlInstances.SelectedItem) = sqlInstance;
                        // SelectionChangeCommitted fires only for user picks, so the preselected
                        // instance is copied into the task here in code.
                        m_rtRestoreTask.SqlServer = comboSqlInstances.SelectedItem.ToString();
                    }

                    radioNOSQLServerDatabase.Enabled = true;
                    radioOriginalLocation.Enabled = false;
                    radioNOSQLServerDatabase.Checked = true;
                    break;
                default:
                    radioOriginalLocation.Text = ResourceStrings.GetString("RESTORELOCATIONORIGINAL");
                    radioVersionSpecific.Enabled = true;
                    // System-state restores cannot target the original location; every other
                    // remaining mode can.
                    radioOriginalLocation.Enabled = !(dialogMode == RestoreDialogMode.rdmSystemState);
                    gbDatabase.Visible = false;
                    break;
            }

            // The combo lists MAPI versions first, then regular versions, and both lists are
            // rebuilt together; the handlers depend on this order when mapping an index back to a
            // list.
            comboVersionSpecific.Items.Clear();
            //LoadVersions
            if (mapiVersions != null && mapiVersions.Length > 0)
            {
                m_MAPIVersions = new System.Collections.ArrayList();
                foreach (FileVersion fi in mapiVersions)
                {
                    m_MAPIVersions.Add(fi);
                    DateTime date = fi.dateChanged;
                    DateTime dateLocal = date.ToLocalTime();
                    // Each entry reads as the version number followed by the localized
                    // modification-date label and the change time in local time.
                    string str = string.Format("{0} ({1}:{2})", fi.versionNumber, ResourceStrings.GetString("FILEVIEW_MODIFICATION_DATE_COLUMN"), dateLocal);
                    comboVersionSpecific.Items.Add(str);
                }
                comboVersionSpecific.SelectedIndex = 0;
            }
            else
            {
                m_MAPIVersions = null;
            }
            if (versions != null && versions.Count > 0)
            {
                m_Versions = new System.Collections.ArrayList();
                foreach (FileVersion fi in versions)
                {
                    m_Versions.Add(fi);
                    DateTime date = fi.dateChanged.ToLocalTime();
                    string str = string.Format("{0} ({1}:{2})", fi.versionNumber, ResourceStrings.GetString("FILEVIEW_MODIFICATION_DATE_COLUMN"), date);
                    comboVersionSpecific.Items.Add(str);
                }
                comboVersionSpecific.SelectedIndex = 0;
            }
            else
            {
                m_Versions = null;
            }
            // Specific-version selection is offered only when at least one list has entries;
            // otherwise both the radio and the combo stay disabled.
            bool bVersions = m_Versions != null || m_MAPIVersions != null;
            comboVersionSpecific.Enabled = bVersions;
            radioVersionSpecific.Enabled = bVersions;
        }

        #endregion Dialog setup
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Marks the dialog as stopped on disposal before releasing designer components.
            m_bStoped = true;
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }	
        #region Windows Form Designer generated code
        /// <summary>
        /// Designer-built control tree. OK starts disabled until EnableButtons runs, and the
        /// overwrite rule control starts at OVERWRITE_ALLOW.
        /// </summary>
        private void InitializeComponent()
        {
            this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.radioLatestVersion = new System.Windows.Forms.RadioButton();
            this.panelDate = new System.Windows.Forms.Panel();
            this.lblBeforeDate = new System.Windows.Forms.Label();
            this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.radioByDate = new System.Windows.Forms.RadioButton();
            this.gbVersions = new System.Windows.Forms.GroupBox();
            this.radioVersionSpecific = new System.Windows.Forms.RadioButton();
            this.panelVersionSpecific = new System.Windows.Forms.Panel();
            this.comboVersionSpecific = new System.Windows.Forms.ComboBox();
            this.lblVersionSpecific = new System.Windows.Forms.Label();
            this.gbLocation = new System.Windows.Forms.GroupBox();
            this.radioDefaultLocation = new System.Windows.Forms.RadioButton();
            this.radioOriginalLocation = new System.Windows.Forms.RadioButton();
            this.panelAlternative = new System.Windows.Forms.Panel();
            this.tbxAlternative = new System.Windows.Forms.TextBox();
            this.btnAlternative = new System.Windows.Forms.Button();
            this.radioAlternativeLocation = new System.Windows.Forms.RadioButton();
            this.gbDatabase = new System.Windows.Forms.GroupBox();
            this.panelNOSQLServerDatabase = new System.Windows.Forms.Panel();
            this.radioNOSQLServerDatabase = new System.Windows.Forms.RadioButton();
            this.panelOriginalDatabase = new System.Windows.Forms.Panel();
            this.tableLayoutPanelSqlInstance = new System.Windows.Forms.TableLayoutPanel();
            this.lblSqlInstance = new System.Windows.Forms.Label();
            this.comboSqlInstances = new System.Windows.Forms.ComboBox();
            this.radioOriginalDatabase = new System.Windows.Forms.RadioButton();
            this.panelCopyDatabase = new System.Windows.Forms.Panel();
            this.txtDatabaseName = new System.Windows.Forms.TextBox();
            this.radioCopyDatabase = new System.Windows.Forms.RadioButton();
            this.btnAdvanced = new System.Windows.Forms.Button();
            this.chkCalculateRestoreSize = new System.Windows.Forms.CheckBox();
            this.overwriteRuleControl = new DalnoVan.Common.Controls.OverwriteRuleControl();
            this.panelDate.SuspendLayout();
            this.gbVersions.SuspendLayout();
            this.panelVersionSpecific.SuspendLayout();
            this.gbLocation.SuspendLayout();
            this.panelAlternative.SuspendLayout();
            this.gbDatabase.SuspendLayout();
            this.panelNOSQLServerDatabase.SuspendLayout();
            this.panelOriginalDatabase.SuspendLayout();
            this.tableLayoutPanelSqlInstance.SuspendLayout();
            this.panelCopyDatabase.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(((System.Byte) (224)), ((System.Byte) (224)), ((System.Byte) (224)));
            this.btnOK.Enabled = false;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOK.Location = new System.Drawing.Point(424, 388);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "Ok";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((System.Byte) (224)), ((System.Byte) (224)), ((System.Byte) (224)));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(510, 388);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // radioLatestVersion
            // 
            this.radioLatestVersion.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioLatestVersion.Location = new System.Drawing.Point(14, 20);
            this.radioLatestVersion.Name = "radioLatestVersion";
            this.radioLatestVersion.Size = new System.Drawing.Size(400, 26);
            this.radioLatestVersion.TabIndex = 3;
            this.radioLatestVersion.Text = "Latest version";
            this.radioLatestVersion.CheckedChanged += new System.EventHandler(this.radioLatestVersion_CheckedChanged);
            // 
            // panelDate
            // 
            this.panelDate.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDate.Controls.Add(this.lblBeforeDate);
            this.panelDate.Controls.Add(this.dateTimePicker);
            this.panelDate.Location = new System.Drawing.Point(10, 60);
            this.panelDate.Name = "panelDate";
            this.panelDate.Size = new System.Drawing.Size(400, 52);
            this.panelDate.TabIndex = 10;
            // 
            // lblBeforeDate
            // 
            this.lblBeforeDate.Location = new System.Drawing.Point(32, 16);
            this.lblBeforeDate.Name = "lblBeforeDate";
            this.lblBeforeDate.Size = new System.Drawing.Size(88, 20);
            this.lblBeforeDate.TabIndex = 4;
            this.lblBeforeDate.Text = "Before Date";
            this.lblBeforeDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dateTimePicker
            // 
            this.dateTimePicker.Location = new System.Drawing.Point(122, 16);
            this.dateTimePicker.Name = "dateTimePicker";
            this.dateTimePicker.Size = new System.Drawing.Size(250, 20);
            this.dateTimePicker.TabIndex = 5;
            this.dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
            // 
            // radioByDate
            // 
            this.radioByDate.Location = new System.Drawing.Point(14, 52);
            this.radioByDate.Name = "radioByDate";
            this.radioByDate.Size = new System.Drawing.Size(226, 20);
            this.radioByDate.TabIndex = 4;
            this.radioByDate.Text = "Older versions";
            this.radioByDate.CheckedChanged += new System.EventHandler(this.radioByDate_CheckedChanged);
            // 
            // gbVersions
            // 
            this.gbVersions.Controls.Add(this.radioVersionSpecific);
            this.gbVersions.Controls.Add(this.panelVersionSpecific);
            this.gbVersions.Controls.Add(this.radioLatestVersion);
            this.gbVersions.Controls.Add(this.radioByDate);
            this.gbVersions.Controls.Add(this.panelDate);
            this.gbVersions.Location = new System.Drawing.Point(8, 8);
            this.gbVersions.Name = "gbVersions";
            this.gbVersions.Size = new System.Drawing.Size(427, 176);
            this.gbVersions.TabIndex = 12;
            this.gbVersions.TabStop = false;
            this.gbVersions.Text = "Restore version";
            // 
            // radioVersionSpecific
            // 
            this.radioVersionSpecific.Location = new System.Drawing.Point(16, 110);
            this.radioVersionSpecific.Name = "radioVersionSpecific";
            this.radioVersionSpecific.Size = new System.Drawing.Size(152, 20);
            this.radioVersionSpecific.TabIndex = 6;
            this.radioVersionSpecific.TabStop = true;
            this.radioVersionSpecific.Text = "Specific version";
            this.radioVersionSpecific.CheckedChanged += new System.EventHandler(this.radioVersionSpecific_CheckedChanged);
            // 
            // panelVersionSpecific
            // 
            this.panelVersionSpecific.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelVersionSpecific.Controls.Add(this.comboVersionSpecific);
            this.panelVersionSpecific.Controls.Add(this.lblVersionSpecific);
            this.panelVersionSpecific.Location = new System.Drawing.Point(10, 118);
            this.panelVersionSpecific.Name = "panelVersionSpecific";
            this.panelVersionSpecific.Size = new System.Drawing.Size(400, 52);
            this.panelVersionSpecific.TabIndex = 13;
            // 
            // comboVersionSpecific
            // 
            this.comboVersionSpecific.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboVersionSpecific.Location = new System.Drawing.Point(122, 18);
            this.comboVersionSpecific.Name = "comboVersionSpecific";
            this.comboVersionSpecific.Size = new System.Drawing.Size(250, 21);
            this.comboVersionSpecific.TabIndex = 7;
            this.comboVersionSpecific.SelectedIndexChanged += new System.EventHandler(this.comboVersionSpecific_SelectedIndexChanged);
            // 
            // lblVersionSpecific
            // 
            this.lblVersionSpecific.Location = new System.Drawing.Point(32, 16);
            this.lblVersionSpecific.Name = "lblVersionSpecific";
            this.lblVersionSpecific.Size = new System.Drawing.Size(81, 20);
            this.lblVersionSpecific.TabIndex = 4;
            this.lblVersionSpecific.Text = "Version:";
            this.lblVersionSpecific.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gbLocation
            // 
            this.gbLocation.Controls.Add(this.radioDefaultLocation);
            this.gbLocation.Controls.Add(this.radioOriginalLocation);
            this.gbLocation.Controls.Add(this.panelAlternative);
            this.gbLocation.Location = new System.Drawing.Point(8, 200);
            this.gbLocation.Name = "gbLocation";
            this.gbLocation.Size = new System.Drawing.Size(587, 152);
            this.gbLocation.TabIndex = 13;
            this.gbLocation.TabStop = false;
            this.gbLocation.Text = "Restore location";
            // 
            // radioDefaultLocation
            // 
            this.radioDefaultLocation.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioDefaultLocation.Location = new System.Drawing.Point(14, 20);
            this.radioDefaultLocation.Name = "radioDefaultLocation";
            this.radioDefaultLocation.Size = new System.Drawing.Size(539, 26);
            this.radioDefaultLocation.TabIndex = 14;
            this.radioDefaultLocation.Text = "Default location";
            this.radioDefaultLocation.CheckedChanged += new System.EventHandler(this.radioDefaultLocation_CheckedChanged);
            // 
            // radioOriginalLocation
            // 
            this.radioOriginalLocation.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioOriginalLocation.Location = new System.Drawing.Point(14, 48);
            this.radioOriginalLocation.Name = "radioOriginalLocation";
            this.radioOriginalLocation.Size = new System.Drawing.Size(361, 26);
            this.radioOriginalLocation.TabIndex = 8;
            this.radioOriginalLocation.Text = "Original location";
            this.radioOriginalLocation.CheckedChanged += new System.EventHandler(this.radioOriginalLocation_CheckedChanged);
            // 
            // panelAlternative
            // 
            this.panelAlternative.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAlternative.Controls.Add(this.tbxAlternative);
            this.panelAlternative.Controls.Add(this.btnAlternative);
            this.panelAlternative.Controls.Add(this.radioAlternativeLocation);
            this.panelAlternative.Location = new System.Drawing.Point(10, 76);
            this.panelAlternative.Name = "panelAlternative";
            this.panelAlternative.Size = new System.Drawing.Size(571, 60);
            this.panelAlternative.TabIndex = 13;
            // 
            // tbxAlternative
            // 
            this.tbxAlternative.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxAlternative.BackColor = System.Drawing.SystemColors.Control;
            this.tbxAlternative.Location = new System.Drawing.Point(6, 31);
            this.tbxAlternative.Name = "tbxAlternative";
            this.tbxAlternative.ReadOnly = true;
            this.tbxAlternative.Size = new System.Drawing.Size(442, 20);
            this.tbxAlternative.TabIndex = 10;
            // 
            // btnAlternative
            // 
            this.btnAlternative.BackColor = System.Drawing.Color.FromArgb(((System.Byte) (224)), ((System.Byte) (224)), ((System.Byte) (224)));
            this.btnAlternative.Enabled = false;
            this.btnAlternative.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAlternative.Location = new System.Drawing.Point(473, 30);
            this.btnAlternative.Name = "btnAlternative";
            this.btnAlternative.Size = new System.Drawing.Size(80, 23);
            this.btnAlternative.TabIndex = 11;
            this.btnAlternative.Text = "...";
            this.btnAlternative.UseVisualStyleBackColor = false;
            this.btnAlternative.Click += new System.EventHandler(this.btnAlternative_Click);
            // 
            // radioAlternativeLocation
            // 
            this.radioAlternativeLocation.Location = new System.Drawing.Point(4, 0);
            this.radioAlternativeLocation.Name = "radioAlternativeLocation";
            this.radioAlternativeLocation.Size = new System.Drawing.Size(236, 20);
            this.radioAlternativeLocation.TabIndex = 9;
            this.radioAlternativeLocation.TabStop = true;
            this.radioAlternativeLocation.Text = "Selected location";
            this.radioAlternativeLocation.CheckedChanged += new System.EventHandler(this.radioAlternativeLocation_CheckedChanged);
            // 
            // gbDatabase
            // 
            this.gbDatabase.Controls.Add(this.panelNOSQLServerDatabase);
            this.gbDatabase.Controls.Add(this.panelOriginalDatabase);
            this.gbDatabase.Controls.Add(this.panelCopyDatabase);
            this.gbDatabase.Location = new System.Drawing.Point(10, 8);
            this.gbDatabase.Name = "gbDatabase";
            this.gbDatabase.Size = new System.Drawing.Size(552, 106);
            this.gbDatabase.TabIndex = 14;
            this.gbDatabase.TabStop = false;
            this.gbDatabase.Text = "Restore database";
            // 
            // panelNOSQLServerDatabase
            // 
            this.panelNOSQLServerDatabase.Controls.Add(this.radioNOSQLServerDatabase);
            this.panelNOSQLServerDatabase.Location = new System.Drawing.Point(8, 15);
            this.panelNOSQLServerDatabase.Name = "panelNOSQLServerDatabase";
            this.panelNOSQLServerDatabase.Size = new System.Drawing.Size(525, 26);
            this.panelNOSQLServerDatabase.TabIndex = 13;
            // 
            // radioNOSQLServerDatabase
            // 
            this.radioNOSQLServerDatabase.Dock = System.Windows.Forms.DockStyle.Left;
            this.radioNOSQLServerDatabase.Location = new System.Drawing.Point(0, 0);
            this.radioNOSQLServerDatabase.Name = "radioNOSQLServerDatabase";
            this.radioNOSQLServerDatabase.Size = new System.Drawing.Size(522, 26);
            this.radioNOSQLServerDatabase.TabIndex = 11;
            this.radioNOSQLServerDatabase.Text = "Overwrite original database";
            this.radioNOSQLServerDatabase.CheckedChanged += new System.EventHandler(this.radioNOSQLServerDatabase_CheckedChanged);
            // 
            // panelOriginalDatabase
            // 
            this.panelOriginalDatabase.Controls.Add(this.tableLayoutPanelSqlInstance);
            this.panelOriginalDatabase.Controls.Add(this.radioOriginalDatabase);
            this.panelOriginalDatabase.Location = new System.Drawing.Point(8, 44);
            this.panelOriginalDatabase.Name = "panelOriginalDatabase";
            this.panelOriginalDatabase.Size = new System.Drawing.Size(525, 26);
            this.panelOriginalDatabase.TabIndex = 12;
            // 
            // tableLayoutPanelSqlInstance
            // 
            this.tableLayoutPanelSqlInstance.ColumnCount = 2;
            this.tableLayoutPanelSqlInstance.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanelSqlInstance.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelSqlInstance.Controls.Add(this.lblSqlInstance, 0, 0);
            this.tableLayoutPanelSqlInstance.Controls.Add(this.comboSqlInstances, 1, 0);
            this.tableLayoutPanelSqlInstance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelSqlInstance.Location = new System.Drawing.Point(180, 0);
            this.tableLayoutPanelSqlInstance.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelSqlInstance.Name = "tableLayoutPanelSqlInstance";
            this.tableLayoutPanelSqlInstance.RowCount = 1;
            this.tableLayoutPanelSqlInstance.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelSqlInstance.Size = new System.Drawing.Size(345, 26);
            this.tableLayoutPanelSqlInstance.TabIndex = 12;
            // 
            // lblSqlInstance
            // 
            this.lblSqlInstance.AutoSize = true;
            this.lblSqlInstance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSqlInstance.Location = new System.Drawing.Point(0, 0);
            this.lblSqlInstance.Margin = new System.Windows.Forms.Padding(0);
            this.lblSqlInstance.Name = "lblSqlInstance";
            this.lblSqlInstance.Size = new System.Drawing.Size(80, 26);
            this.lblSqlInstance.TabIndex = 0;
            this.lblSqlInstance.Text = "SQL instance:";
            this.lblSqlInstance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboSqlInstances
            // 
            this.comboSqlInstances.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboSqlInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSqlInstances.FormattingEnabled = true;
            this.comboSqlInstances.Location = new System.Drawing.Point(80, 0);
            this.comboSqlInstances.Margin = new System.Windows.Forms.Padding(0);
            this.comboSqlInstances.Name = "comboSqlInstances";
            this.comboSqlInstances.Size = new System.Drawing.Size(265, 21);
            this.comboSqlInstances.TabIndex = 1;
            this.comboSqlInstances.SelectionChangeCommitted += new System.EventHandler(this.comboSqlInstances_SelectionChangeCommitted);
            this.comboSqlInstances.SelectedIndexChanged += new System.EventHandler(this.comboSqlInstances_SelectedIndexChanged);
            // 
            // radioOriginalDatabase
            // 
            this.radioOriginalDatabase.Dock = System.Windows.Forms.DockStyle.Left;
            this.radioOriginalDatabase.Location = new System.Drawing.Point(0, 0);
            this.radioOriginalDatabase.Name = "radioOriginalDatabase";
            this.radioOriginalDatabase.Size = new System.Drawing.Size(180, 26);
            this.radioOriginalDatabase.TabIndex = 11;
            this.radioOriginalDatabase.Text = "Overwrite original database";
            this.radioOriginalDatabase.CheckedChanged += new System.EventHandler(this.radioOriginalDatabase_CheckedChanged);
            // 
            // panelCopyDatabase
            // 
            this.panelCopyDatabase.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCopyDatabase.Controls.Add(this.txtDatabaseName);
            this.panelCopyDatabase.Controls.Add(this.radioCopyDatabase);
            this.panelCopyDatabase.Location = new System.Drawing.Point(8, 73);
            this.panelCopyDatabase.Name = "panelCopyDatabase";
            this.panelCopyDatabase.Size = new System.Drawing.Size(525, 26);
            this.panelCopyDatabase.TabIndex = 10;
            // 
            // txtDatabaseName
            // 
            this.txtDatabaseName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDatabaseName.Location = new System.Drawing.Point(260, 0);
            this.txtDatabaseName.Name = "txtDatabaseName";
            this.txtDatabaseName.Size = new System.Drawing.Size(265, 20);
            this.txtDatabaseName.TabIndex = 6;
            this.txtDatabaseName.Text = "textBox1";
            this.txtDatabaseName.TextChanged += new System.EventHandler(this.txtDatabaseName_TextChanged);
            // 
            // radioCopyDatabase
            // 
            this.radioCopyDatabase.Dock = System.Windows.Forms.DockStyle.Left;
            this.radioCopyDatabase.Location = new System.Drawing.Point(0, 0);
            this.radioCopyDatabase.Name = "radioCopyDatabase";
            this.radioCopyDatabase.Size = new System.Drawing.Size(260, 26);
            this.radioCopyDatabase.TabIndex = 0;
            this.radioCopyDatabase.Text = "Create copy of database";
            this.radioCopyDatabase.CheckedChanged += new System.EventHandler(this.radioCopyDatabase_CheckedChanged);
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAdvanced.Location = new System.Drawing.Point(12, 388);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(119, 23);
            this.btnAdvanced.TabIndex = 16;
            this.btnAdvanced.Text = "Apply scripts";
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // chkCalculateRestoreSize
            // 
            this.chkCalculateRestoreSize.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkCalculateRestoreSize.Location = new System.Drawing.Point(12, 358);
            this.chkCalculateRestoreSize.Name = "chkCalculateRestoreSize";
            this.chkCalculateRestoreSize.Size = new System.Drawing.Size(550, 24);
            this.chkCalculateRestoreSize.TabIndex = 17;
            this.chkCalculateRestoreSize.Text = "Calculate restore size";
            this.chkCalculateRestoreSize.CheckedChanged += new System.EventHandler(this.chkCalculateRestoreSize_CheckedChanged);
            // 
            // overwriteRuleControl
            // 
            this.overwriteRuleControl.Location = new System.Drawing.Point(440, 9);
            this.overwriteRuleControl.Name = "overwriteRuleControl";
            this.overwriteRuleControl.Rule = DalnoVan.Common.OverWriteStatus.OVERWRITE_ALLOW;
            this.overwriteRuleControl.Size = new System.Drawing.Size(158, 178);
            this.overwriteRuleControl.TabIndex = 18;
            // 
            // RestoreDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte) (244)), ((System.Byte) (247)), ((System.Byte) (250)));
            this.ClientSize = new System.Drawing.Size(602, 423);
            this.Controls.Add(this.gbDatabase);
            this.Controls.Add(this.overwriteRuleControl);
            this.Controls.Add(this.chkCalculateRestoreSize);
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.gbLocation);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.gbVersions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RestoreDlg";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RestoreDlg";
            this.panelDate.ResumeLayout(false);
            this.gbVersions.ResumeLayout(false);
            this.panelVersionSpecific.ResumeLayout(false);
            this.gbLocation.ResumeLayout(false);
            this.panelAlternative.ResumeLayout(false);
            this.panelAlternative.PerformLayout();
            this.gbDatabase.ResumeLayout(false);
            this.panelNOSQLServerDatabase.ResumeLayout(false);
            this.panelOriginalDatabase.ResumeLayout(false);
            this.tableLayoutPanelSqlInstance.ResumeLayout(false);
            this.tableLayoutPanelSqlInstance.PerformLayout();
            this.panelCopyDatabase.ResumeLayout(false);
            this.panelCopyDatabase.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region Localization
        /// <summary>
        /// Measures the radio's text in the current font inside a 300-pixel-wide box and adds 30
        /// pixels for the radio glyph and padding; e.g. text measuring 120 pixels yields 150.
        /// Longer text wraps inside the box, so the result stays near 330 at most.
        /// </summary>
        private int MinimumRadioLength(RadioButton radio)
        {
            System.Drawing.Graphics g = CreateGraphics();
            System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
            System.Drawing.RectangleF measureRect = new RectangleF(0, 0, 300, 10000);
            System.Drawing.CharacterRange[] characterRange = { new System.Drawing.CharacterRange(0, radio.Text.Length) };

            System.Drawing.Region[] stringRegion = new System.Drawing.Region[1];
            sf.SetMeasurableCharacterRanges(characterRange);
            stringRegion = g.MeasureCharacterRanges(radio.Text, radio.Font, measureRect, sf);
            measureRect = stringRegion[0].GetBounds(g);

            return (int)measureRect.Width + 30;
        }

        /// <summary>
        /// Must run before the mode switch in the constructor, which overwrites some of these texts
        /// for specific modes.
        /// </summary>
        protected void Localize()
        {
            Text = ResourceStrings.GetString("DOWNLOADBUTTON");
            btnOK.Text = ResourceStrings.GetString("BTNOK");
            btnCancel.Text = ResourceStrings.GetString("CANCELBUTTON");
            btnAdvanced.Text = ResourceStrings.GetString("RW_APPLYSCRIPTSDBUTTON");

            gbVersions.Text = ResourceStrings.GetString("RESTOREVERSIONS");

            lblVersionSpecific .Text = ResourceStrings.GetString("RESTOREVERSIONS");

            radioLatestVersion.Text = ResourceStrings.GetString("RESTOREOPTIONSDLG_LATESTVERSION"); // "Latest version";
            radioLatestVersion.Width = MinimumRadioLength(radioLatestVersion);

            radioByDate.Text = ResourceStrings.GetString("RESTOREOPTIONSDLG_OLDERVERSION"); // "Older version";
            radioVersionSpecific.Text = ResourceStrings.GetString("RESTOREOPTIONSDLG_SPECIFICVERSION");

            radioVersionSpecific.Width = MinimumRadioLength(radioVersionSpecific);

            lblBeforeDate.Text = ResourceStrings.GetString("RESTOREOPTIONSDLG_BYDATE"); // "Backup before";

            gbLocation.Text = ResourceStrings.GetString("RESTORELOCATION"); // "Restore location";
            radioAlternativeLocation.Text = ResourceStrings.GetString("RESTORELOCATIONALTERNATIVE"); // "Selected location";
            // The default-location label shows the same date-stamped path under the restore
            // directory that radioDefaultLocation_CheckedChanged stores in the task.
            radioDefaultLocation.Text = ResourceStrings.GetString("RESTORELOCATIONDEFAULT") + " (" + Win32.MapPath(RemoteServiceSettings.Settings.RestoreDirectory,
                DateTime.Now.ToString(ResourceStrings.DateFormatString)) + ")"; // "Default location";
            radioOriginalLocation.Text = ResourceStrings.GetString("RESTORELOCATIONORIGINAL"); // "Original location";

            radioNOSQLServerDatabase.Text = ResourceStrings.GetString("DIALOG_DONOTCREATE_DATABASE"); // "Do not create database";
            btnAlternative.Text = ResourceStrings.GetString("BROWSEBUTTON"); // "Browse";
            chkCalculateRestoreSize.Text = ResourceStrings.GetString("RESTORECALCULATESIZE");
            lblSqlInstance.Text = ResourceStrings.GetString("RESTORELOCATION_SQL_INSTANCE");
        }
        #endregion Localization

        #region Initializiation
        protected void InitializeSettings()
        {
            // The task and the checkbox both start from the saved setting; the checkbox handler
            // keeps them in step afterward.
            m_rtRestoreTask.CalculateSize = RemoteServiceSettings.Settings.CalculateRestoreSize;
            chkCalculateRestoreSize.Checked = RemoteServiceSettings.Settings.CalculateRestoreSize;
        }
        #endregion Initializiation

        #region Events
        /// <summary>
        /// Recomputes control states from the current radio selection; every handler that changes a
        /// choice calls it last.
        /// </summary>
        private void EnableButtons()
        {
            panelDate.Enabled = radioByDate.Checked;

            btnAlternative.Enabled = radioAlternativeLocation.Checked && gbLocation.Enabled;
            tbxAlternative.Enabled = radioAlternativeLocation.Checked && gbLocation.Enabled;
            // The conditional binds looser than &&, so a non-empty alternative path is required
            // only when the location group is enabled and the alternative radio is checked.
            btnOK.Enabled = gbLocation.Enabled && radioAlternativeLocation.Checked ? tbxAlternative.Text.Length > 0 : true;

            // When the new-database-name box is both visible and enabled, OK also needs a
            // non-empty name.
            btnOK.Enabled = btnOK.Enabled && (txtDatabaseName.Visible && txtDatabaseName.Enabled ? txtDatabaseName.Text.Length > 0 : true);
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The overwrite rule control raises no handled event, so its rule is copied into the
            // task only at the moment OK is pressed.
            m_rtRestoreTask.Rules = overwriteRuleControl.Rule;

            DialogResult = DialogResult.OK;
            m_bStoped = false;
            Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            m_bStoped = true;
            Close();
        }

        /// <summary>
        /// Runs on both check and uncheck because it does not test Checked; it clears any date or
        /// specific version from the task.
        /// </summary>
        private void radioLatestVersion_CheckedChanged(object sender, System.EventArgs e)
        {
            if (ignoreCheckEvents)
            {
                return;
            }

            m_rtRestoreTask.RestoreDate = DateTime.MinValue;
            m_rtRestoreTask.RestoreFileVersion = null;
            m_rtRestoreTask.RestoreType = RestoreMethod.LATEST;
            panelVersionSpecific.Enabled = false;
            EnableButtons();
        }

        private void radioByDate_CheckedChanged(object sender, System.EventArgs e)
        {
            if (ignoreCheckEvents)
            {
                return;
            }

            // Sets the guard around the task update so events raised meanwhile return early.
            ignoreCheckEvents = true;
            if (radioByDate.Checked)
            {
                m_rtRestoreTask.RestoreDate = dateTimePicker.Value;
                m_rtRestoreTask.RestoreFileVersion = null;
                m_rtRestoreTask.RestoreType = RestoreMethod.BYDATE;
            }
            ignoreCheckEvents = false;
            panelVersionSpecific.Enabled = false;
            EnableButtons();
        }

        private void dateTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            // Keeps only the date part, so a restore by date always starts at midnight of the
            // chosen day.
            m_rtRestoreTask.RestoreDate = new DateTime(dateTimePicker.Value.Year, dateTimePicker.Value.Month, dateTimePicker.Value.Day,
                0, 0, 0, 0);
        }


        /// <summary>
        /// radioAlternativeLocation sits inside panelAlternative, outside the group's automatic
        /// radio exclusivity, so it is cleared in code under the guard.
        /// </summary>
        private void radioDefaultLocation_CheckedChanged(object sender, System.EventArgs e)
        {
            if (ignoreCheckEvents)
            {
                return;
            }

            ignoreCheckEvents = true;
            radioAlternativeLocation.Checked = false;
            ignoreCheckEvents = false;
            // The path is recomputed with the current time on every check, using the same restore
            // directory and date format as the label.
            m_rtRestoreTask.LocationPath = Win32.MapPath(RemoteServiceSettings.Settings.RestoreDirectory,
                DateTime.Now.ToString(ResourceStrings.DateFormatString));
            m_rtRestoreTask.LocationType = DalnoVan.Common.Location.DEFAULT;
            EnableButtons();
        }

        private void radioOriginalLocation_CheckedChanged(object sender, System.EventArgs e)
        {
            if (ignoreCheckEvents)
            {
                return;
            }
            ignoreCheckEvents = true;
            radioAlternativeLocation.Checked = false;
            ignoreCheckEvents = false;

            m_rtRestoreTask.LocationType = DalnoVan.Common.Location.ORIGINAL;
            // An empty path signals that files go back where they came from, based on the ORIGINAL
            // location type.
            m_rtRestoreTask.LocationPath = "";
            EnableButtons();
        }

        private void radioAlternativeLocation_CheckedChanged(object sender, System.EventArgs e)
        {
            if (ignoreCheckEvents)
            {
                return;
            }

            ignoreCheckEvents = true;

            // Unchecks the other two location radios in code because they belong to a different
            // container; both of their handlers return early while the guard is set.
            if (radioAlternativeLocation.Checked)
            {
                radioOriginalLocation.Checked = false;
                radioDefaultLocation.Checked = false;
                m_rtRestoreTask.LocationType = DalnoVan.Common.Location.ALTERNATIVE;
                m_rtRestoreTask.LocationPath = tbxAlternative.Text;
            }
            ignoreCheckEvents = false;
            EnableButtons();
        }

        private void btnAlternative_Click(object sender, System.EventArgs e)
        {
            // An existing current path is put into the folder browser before the folder prompt; a
            // cancelled or empty choice leaves the path and task unchanged.
            if (tbxAlternative.Text.Length > 0 && System.IO.Directory.Exists(tbxAlternative.Text))
            {
                folderBrowser.SelectedPath = tbxAlternative.Text;
            }
            string path = Win32.BrowseForFolder(ResourceStrings.GetString("SELECT_RESTORE_FOLDER"));
            if (!string.IsNullOrEmpty(path))
            {
                tbxAlternative.Text = path;
                m_rtRestoreTask.LocationPath = tbxAlternative.Text;
                EnableButtons();
            }
        }

        /// <summary>
        /// Each database radio lives in its own panel, so the three handlers uncheck each other in
        /// code. This one clears the plugin restore, re-enables the location group and disables
        /// instance selection.
        /// </summary>
        private  void radioNOSQLServerDatabase_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioNOSQLServerDatabase.Checked)
            {
                m_rtRestoreTask.PluginRestoreType = PluginRestoreMethod.NOTHING;
                radioCopyDatabase.Checked = false;
                radioOriginalDatabase.Checked = false;
                txtDatabaseName.Enabled = false;

                m_rtRestoreTask.NewDatabaseName = "";
                gbLocation.Enabled = true;
                comboSqlInstances.Enabled = false;
                lblSqlInstance.Enabled = false;
                EnableButtons();
            }
        }

        private  void radioOriginalDatabase_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioOriginalDatabase.Checked)
            {
                m_rtRestoreTask.PluginRestoreType = PluginRestoreMethod.ORIGINAL;
                radioCopyDatabase.Checked = false;
                radioNOSQLServerDatabase.Checked = false;
                txtDatabaseName.Enabled = false;
                m_rtRestoreTask.NewDatabaseName = "";
                // In MAPI mode restoring into MAPI replaces the file location choice, so the
                // location group is disabled until radioNOSQLServerDatabase is checked again.
                if (m_Mode == RestoreDialogMode.rdmMapi)
                    gbLocation.Enabled = false;
                comboSqlInstances.Enabled = true;
                lblSqlInstance.Enabled = true;
                EnableButtons();
            }
        }

        private void radioCopyDatabase_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioCopyDatabase.Checked)
            {
                m_rtRestoreTask.PluginRestoreType = PluginRestoreMethod.NEW;
                radioOriginalDatabase.Checked = false;
                radioNOSQLServerDatabase.Checked = false;

                txtDatabaseName.Enabled = true;
                // The name is copied only while the box is shown; in MAPI mode it stays hidden and
                // the task keeps an empty name.
                if (txtDatabaseName.Visible)
                {
                    m_rtRestoreTask.NewDatabaseName = txtDatabaseName.Text;
                }
                if (m_Mode == RestoreDialogMode.rdmMapi)
                    gbLocation.Enabled = false;
                comboSqlInstances.Enabled = true;
                lblSqlInstance.Enabled = true;
                EnableButtons();
            }
        }

        /// <summary>
        /// Runs on both check and uncheck since Checked is not tested. The combo index is mapped as
        /// in comboVersionSpecific_SelectedIndexChanged.
        /// </summary>
        private void radioVersionSpecific_CheckedChanged(object sender, System.EventArgs e)
        {
            panelVersionSpecific.Enabled = true;
            m_rtRestoreTask.RestoreType = RestoreMethod.VERSIONSPECIFIC;
            m_rtRestoreTask.RestoreDate = DateTime.MinValue;
            int mapiCount = m_MAPIVersions != null ? m_MAPIVersions.Count : 0;
            // With 2 MAPI versions and 3 regular ones, index 1 picks m_MAPIVersions[1] and index 3
            // picks m_Versions[1].
            if (comboVersionSpecific.SelectedIndex < mapiCount)
            {
                m_rtRestoreTask.RestoreFileVersion = (FileVersion)m_MAPIVersions[comboVersionSpecific.SelectedIndex];
            }
            else if (m_Versions != null)
            {
                m_rtRestoreTask.RestoreFileVersion = (FileVersion)m_Versions[comboVersionSpecific.SelectedIndex - mapiCount];
            }
            EnableButtons();
        }

        private void comboVersionSpecific_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int mapiCount = m_MAPIVersions != null ? m_MAPIVersions.Count : 0;
            if (comboVersionSpecific.SelectedIndex < mapiCount)
            {
                m_rtRestoreTask.RestoreFileVersion = (FileVersion)m_MAPIVersions[comboVersionSpecific.SelectedIndex];
            }
            else if (m_Versions != null)
            {
                m_rtRestoreTask.RestoreFileVersion = (FileVersion)m_Versions[comboVersionSpecific.SelectedIndex - mapiCount];
            }
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            // Scripts are stored only when the advanced dialog returns OK; cancelling keeps
            // whatever scripts the task already had.
            AdvancedRestoreSetup dlg = new AdvancedRestoreSetup();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_rtRestoreTask.preScript = dlg.PreScript;
                m_rtRestoreTask.postScript = dlg.PostScript;
            }
        }

        private void txtDatabaseName_TextChanged(object source, EventArgs e)
        {
            // Ignores changes made while the box is hidden or another database option is selected,
            // such as regeneration on instance change.
            if (txtDatabaseName.Visible && radioCopyDatabase.Checked)
            {
                m_rtRestoreTask.NewDatabaseName = txtDatabaseName.Text;
                EnableButtons();
            }
        }

        private void chkCalculateRestoreSize_CheckedChanged(object sender, EventArgs e)
        {
            m_rtRestoreTask.CalculateSize= chkCalculateRestoreSize.Checked;
        }

        private void comboSqlInstances_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Raised only by user picks, so in-code selection changes must set SqlServer
            // themselves, as the constructor does.
            m_rtRestoreTask.SqlServer = comboSqlInstances.SelectedItem.ToString();
        }

        private void comboSqlInstances_SelectedIndexChanged(object sender, EventArgs e)
        {
             // Recovers the base database name from the current box text and regenerates it for
             // the newly selected instance. The resulting text change updates the task through
             // txtDatabaseName_TextChanged when copy is selected.
             string sqlInstance = comboSqlInstances.SelectedValue.ToString();
             string dbName = SQLServerBackend.GetOriginalDataBaseName(txtDatabaseName.Text);
             SQLServerBackend backend = GetSqlServerBackend(sqlInstance);
             if (backend != null)
             {
                txtDatabaseName.Text = backend.GenerateNewDatabaseName(dbName);
             }
        }
        #endregion Events

    }
}
