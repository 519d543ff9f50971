using System;
using System.IO;
using DalnoVan.Common.Scheduler;
using System.Xml.Serialization;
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
            AllowedScriptExtensions = new[] { "bat", "cmd", "exe" };
            DefaultFilters = new[]
            {
                new FilterItem { Type = FilterItemType.AnyExtension, Content = "*.tmp" },
                new FilterItem { Type = FilterItemType.PathPattern, Content = @"*\Temp\*" }
            };
            RetentionValue = 30;
            RestoreDirectory = Path.Combine(TempDirectory, "Restore");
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

        /// <summary>
        /// Set when the settings file was missing and these are the defaults.
        /// </summary>
        [XmlIgnore]
        public bool UseDefaultSettings { get; set; }
    }
}
