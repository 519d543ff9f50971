namespace DalnoVan.Plugins.SQLServer
{
    /// <summary>
    /// An instance's configuration together with the backend set up from it.
    /// </summary>
    public class SqlServerPlugin
    {
        public SqlServerPlugin(SQLServerConfig sqlServerConfig, SQLServerBackend sqlServerBackend)
        {
            SqlServerConfig = sqlServerConfig;
            SqlServerBackend = sqlServerBackend;
        }

        public SQLServerConfig SqlServerConfig { get; private set; }

        public SQLServerBackend SqlServerBackend { get; private set; }
    }
}
