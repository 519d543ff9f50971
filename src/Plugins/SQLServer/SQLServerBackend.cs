using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using DalnoVan.Diagnostics.Interfaces;

namespace DalnoVan.Plugins.SQLServer
{
    /// <summary>
    /// Reaches one SQL Server instance through System.Data.SqlClient.
    /// </summary>
    public class SQLServerBackend
    {
        /// <summary>
        /// Added to a database's name to name a restored copy; GetOriginalDataBaseName strips it.
        /// </summary>
        private const string CopySuffix = "_restored";

        private const int ConnectTimeoutSeconds = 15;

        private SQLServerConfig config;

        public string ServerName
        {
            get { return config == null ? null : config.ServerName; }
        }

        /// <summary>
        /// Set by Initialize: whether the instance answered.
        /// </summary>
        public bool SqlActive { get; private set; }

        /// <summary>
        /// Keeps the configuration and connects once; returns whether the instance answered.
        /// </summary>
        public bool Initialize(SQLServerConfig sqlServerConfig)
        {
            config = sqlServerConfig;
            SqlActive = TestConnection(config.HostName, config.UserName, config.UserPass, config.UseIntegratedSecurity);
            return SqlActive;
        }

        /// <summary>
        /// Opens and closes a connection with the given logon; a failure is reported to the
        /// diagnostics with the server's message and gives false.
        /// </summary>
        public bool TestConnection(string hostName, string userName, string password, bool useIntegratedSecurity)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(BuildConnectionString(hostName, userName, password, useIntegratedSecurity)))
                {
                    connection.Open();
                }
                return true;
            }
            catch (Exception exc)
            {
                DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Error, new object[0],
                    "SQL Server connection to " + hostName + " failed: " + exc.Message);
                return false;
            }
        }

        /// <summary>
        /// The named database with its primary data file, or null when the instance has none.
        /// </summary>
        public SQLServerDatabase GetDatabase(string databaseName)
        {
            using (SqlConnection connection = new SqlConnection(BuildConnectionString(config.HostName, config.UserName, config.UserPass, config.UseIntegratedSecurity)))
            using (SqlCommand command = new SqlCommand(
                "SELECT d.name, f.physical_name FROM sys.databases d JOIN sys.master_files f ON f.database_id = d.database_id AND f.file_id = 1 WHERE d.name = @name",
                connection))
            {
                command.Parameters.AddWithValue("@name", databaseName);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    return reader.Read() ? new SQLServerDatabase(reader.GetString(0), reader.GetString(1)) : null;
                }
            }
        }

        /// <summary>
        /// A name for a restored copy that no database on the instance has yet: name_restored,
        /// then name_restored2, name_restored3, ...
        /// </summary>
        public string GenerateNewDatabaseName(string databaseName)
        {
            string newName = databaseName + CopySuffix;
            for (int i = 2; GetDatabase(newName) != null; i++)
            {
                newName = databaseName + CopySuffix + i;
            }
            return newName;
        }

        /// <summary>
        /// The name a copy was generated from (the inverse of GenerateNewDatabaseName).
        /// </summary>
        public static string GetOriginalDataBaseName(string databaseName)
        {
            return Regex.Replace(databaseName, Regex.Escape(CopySuffix) + @"\d*$", string.Empty);
        }

        private static string BuildConnectionString(string hostName, string userName, string password, bool useIntegratedSecurity)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = hostName;
            builder.InitialCatalog = "master";
            builder.ConnectTimeout = ConnectTimeoutSeconds;
            builder.IntegratedSecurity = useIntegratedSecurity;
            if (!useIntegratedSecurity)
            {
                builder.UserID = userName ?? string.Empty;
                builder.Password = password ?? string.Empty;
            }
            return builder.ConnectionString;
        }
    }
}
