namespace DalnoVan.Plugins.SQLServer
{
    /// <summary>
    /// One SQL Server instance as PluginsHelper sets it up for backup.
    /// </summary>
    public class SQLServerConfig
    {
        public bool Active { get; set; }

        /// <summary>
        /// Folder for the plugin's temporary files (database backups before upload).
        /// </summary>
        public string TempDir { get; set; }

        /// <summary>
        /// The instance's name in the settings ("machine\instance").
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// The data source to connect to.
        /// </summary>
        public string HostName { get; set; }

        public string UserName { get; set; }

        public string UserPass { get; set; }

        public bool UseIntegratedSecurity { get; set; }
    }
}
