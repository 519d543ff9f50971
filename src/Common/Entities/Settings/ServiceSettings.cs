using System;
using System.IO;
using DalnoVan.Common.Scheduler;
using System.Xml.Serialization;
using DalnoVan.Entities.Settings;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Common.Entities.Settings
{
    /// <summary>
    /// The backup service's settings, kept in ServiceSettings.xml. The client gets them from the
    /// service and also reads the file itself for the service's port.
    /// </summary>
    [Serializable]
    public class ServiceSettings
    {
        public ServiceSettings()
        {
            Account = new Account();
            ServicePort = 8089;
            ServiceTimeOut = 100000;
            webref = "http://127.0.0.1:8088/DalnoVanServices/BAWebService.asmx";
            TempDirectory = Path.Combine(Path.GetTempPath(), "OnlineBackupClient");
            CompressionSettings = new CompressionSettings();
            ShowTasksOnHomePage = 5;
            UpdateAutomatically = true;
            UsePrivileges = true;
            VSSEnabled = true;
            BandwidthUsage = 100;
            BandwidthUsageLimitationOfficeStartHour = 9;
            BandwidthUsageLimitationOfficeEndHour = 17;
            AllowedScriptExtensions = new[] { "bat", "cmd", "exe" };
            DefaultFilters = new[]
            {
                new FilterItem { Type = FilterItemType.AnyExtension, Content = "*.tmp" },
                new FilterItem { Type = FilterItemType.PathPattern, Content = @"*\Temp\*" }
            };
            RetentionValue = 30;
            RestoreDirectory = Path.Combine(TempDirectory, "Restore");
            FolderLevelMailBatchSize = 100;
        }

        public Account Account { get; set; }

        /// <summary>
        /// The 127.0.0.1 port on which the service answers.
        /// </summary>
        public int ServicePort { get; set; }

        /// <summary>
        /// Time-out of the backup server's web service calls, in milliseconds.
        /// </summary>
        public int ServiceTimeOut { get; set; }

        /// <summary>
        /// The backup server's address.
        /// </summary>
        public string webref { get; set; }

        public string TrackLogsFolder { get; set; }

        public bool TrackServerResponse { get; set; }

        /// <summary>
        /// Writes every diagnostics level, not only errors.
        /// </summary>
        public bool Diagnostics { get; set; }

        public string TempDirectory { get; set; }

        public CompressionSettings CompressionSettings { get; set; }

        /// <summary>
        /// The account's profile as the backup server gave it.
        /// </summary>
        public UserProfileTypes UserProfile { get; set; }

        /// <summary>
        /// Set once the profile was fetched and checked against this Windows version.
        /// </summary>
        public bool UserProfileValidated { get; set; }

        /// <summary>
        /// The client's language code, e.g. "EN".
        /// </summary>
        public string Language { get; set; }

        public bool SendBackupStatusReport { get; set; }

        public bool SendRestoreStatusReport { get; set; }

        public bool UpdateAutomatically { get; set; }

        /// <summary>
        /// Backs up and restores with the backup and restore privileges.
        /// </summary>
        public bool UsePrivileges { get; set; }

        /// <summary>
        /// Also writes the log to the system's event log.
        /// </summary>
        public bool LogReports { get; set; }

        public bool VSSEnabled { get; set; }

        /// <summary>
        /// Share of the bandwidth the backup may use, in percent (10 to 100).
        /// </summary>
        public int BandwidthUsage { get; set; }

        /// <summary>
        /// Limits the bandwidth only from the office start hour to the office end hour.
        /// </summary>
        public bool LimitBandwidthUsageDuringOfficeHoursOnly { get; set; }

        public int BandwidthUsageLimitationOfficeStartHour { get; set; }

        public int BandwidthUsageLimitationOfficeEndHour { get; set; }

        /// <summary>
        /// Set by the options pages when the change of TempDirectory, Diagnostics or LogReports is not
        /// applied yet (the service takes it at its restart); the client's own, not stored nor sent.
        /// </summary>
        [XmlIgnore][field: NonSerialized]
        public bool TempDirectoryChanged { get; set; }

        [XmlIgnore][field: NonSerialized]
        public bool DiagnosticsChanged { get; set; }

        [XmlIgnore][field: NonSerialized]
        public bool LogReportsChanged { get; set; }

        /// <summary>
        /// Extensions (without the dot) of the files a task may run before and after its backup.
        /// </summary>
        public string[] AllowedScriptExtensions { get; set; }

        /// <summary>
        /// Days stored versions are kept; 0 keeps them permanently.
        /// </summary>
        public int RetentionValue { get; set; }

        /// <summary>
        /// The files a new task leaves out.
        /// </summary>
        public FilterItem[] DefaultFilters { get; set; }

        /// <summary>
        /// Folder under which a restore to the default location makes a folder named after the date.
        /// </summary>
        public string RestoreDirectory { get; set; }

        /// <summary>
        /// The restore sums up the size of what it restores before it starts.
        /// </summary>
        public bool CalculateRestoreSize { get; set; }

        // Plugins: switched on in the options pages, set up by PluginsHelper.InitPlugins.
        public bool ActivateExchange { get; set; }
        public bool ActivateSQLServer { get; set; }
        public bool ActivateMAPI { get; set; }
        public bool PluginExchangeAutoFinalize { get; set; }
        public SqlServerSettings[] SqlServers { get; set; }

        /// <summary>
        /// TempDirectory, under which the plugins keep their temporary files ("BAPlugins") and the
        /// zip import unpacks.
        /// </summary>
        public string TempDirectoryPath { get { return TempDirectory; } }

        public int FolderLevelMailBatchSize { get; set; }
        public string Exchange2007AdminAccount { get; set; }
        public bool RemoteMAPI { get; set; }
        public string RemoteExchangeServer { get; set; }

        /// <summary>
        /// This computer is a domain controller: its System State also takes the directory database.
        /// </summary>
        public bool IsDomainController { get; set; }

        /// <summary>
        /// The plugin set-up finished; stored, so that it outlives a restart of the service (as
        /// after the introductory wizard). The steps of this run that finished are not stored.
        /// </summary>
        public bool PluginsReady { get; set; }
        [XmlIgnore]
        public bool PluginReadyExchange { get; set; }
        [XmlIgnore]
        public bool PluginReadySQLServer { get; set; }
        [XmlIgnore]
        public bool PluginReadySystemState { get; set; }
        [XmlIgnore]
        public bool PluginReadyMAPI { get; set; }

        /// <summary>
        /// Set by the options pages when their plugin's settings changed; not stored nor sent.
        /// </summary>
        [XmlIgnore][field: NonSerialized]
        public bool ExchangeSettingsChanged { get; set; }
        [XmlIgnore][field: NonSerialized]
        public bool SQLSettingsChanged { get; set; }
        [XmlIgnore][field: NonSerialized]
        public bool MAPISettingsChanged { get; set; }

        /// <summary>
        /// Set by the service when it started with no account name, so the client registers first.
        /// </summary>
        [XmlIgnore]
        public bool StartedWithoutAccountName { get; set; }

        /// <summary>
        /// When sign-in first failed, DateTime.MinValue after a successful one.
        /// </summary>
        public DateTime FirstFailedLoginDate { get; set; }

        /// <summary>
        /// Set when the settings file was missing and these are the defaults.
        /// </summary>
        [XmlIgnore]
        public bool UseDefaultSettings { get; set; }

        /// <summary>
        /// Only Windows administrators may use the client.
        /// </summary>
        public bool AdministratorOnly { get; set; }

        /// <summary>
        /// The folder where the service looks for a newer version of the client.
        /// </summary>
        public string UpdateFolder { get; set; }

        /// <summary>
        /// How many tasks the home view lists with their last result.
        /// </summary>
        public int ShowTasksOnHomePage { get; set; }
    }
}
