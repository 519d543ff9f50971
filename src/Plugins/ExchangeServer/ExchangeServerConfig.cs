namespace DalnoVan.Plugins.ExchangeServer
{
    /// <summary>
    /// How PluginsHelper sets up the mailstore-level Exchange backend.
    /// </summary>
    public class ExchangeServerConfig
    {
        public bool Active { get; set; }

        public string TempDir { get; set; }

        /// <summary>
        /// The Exchange server to back up; null for this machine.
        /// </summary>
        public string HostName { get; set; }
    }
}
