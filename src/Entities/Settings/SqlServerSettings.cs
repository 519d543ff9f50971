using System;
using System.Xml.Serialization;

namespace DalnoVan.Entities.Settings
{
    /// <summary>
    /// A SQL Server instance ("machine\instance") and how to log on to it.
    /// </summary>
    [Serializable]
    public class SqlServerSettings
    {
        public SqlServerSettings()
        {
        }

        /// <summary>
        /// An instance just found in the registry.
        /// </summary>
        public SqlServerSettings(string sqlServer)
        {
            SqlServer = sqlServer;
            Type = SqlServerType.SqlServer;
            UseIntegratedSecurity = true;
        }

        public string SqlServer { get; set; }

        [NonSerialized]
        private SqlServerType type;

        /// <summary>
        /// Not stored: each read of the settings starts NotSet until the registry scan finds the
        /// instance again.
        /// </summary>
        [XmlIgnore]
        public SqlServerType Type
        {
            get { return type; }
            set { type = value; }
        }

        public bool IsChecked { get; set; }

        public bool UseIntegratedSecurity { get; set; }

        public string SqlUser { get; set; }

        public string SqlPassword { get; set; }

        /// <summary>
        /// The name the instance is listed and keyed by.
        /// </summary>
        public string ServerName
        {
            get { return SqlServer; }
        }

        /// <summary>
        /// The data source to connect to: the default instance (MSSQLSERVER) is reached by the
        /// machine name alone.
        /// </summary>
        public string Hostname
        {
            get
            {
                if (SqlServer != null && SqlServer.EndsWith(@"\MSSQLSERVER", StringComparison.OrdinalIgnoreCase))
                {
                    return SqlServer.Substring(0, SqlServer.Length - @"\MSSQLSERVER".Length);
                }
                return SqlServer;
            }
        }
    }
}
