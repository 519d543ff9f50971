namespace DalnoVan.Plugins.MAPI
{
    /// <summary>
    /// Folder-level (MAPI) mailbox backup, set up from the service settings.
    /// </summary>
    public class MAPIBackend
    {
        private readonly int mailBatchSize;
        private readonly string adminAccount;
        private readonly string schedulerFilePath;
        private readonly bool remoteMAPI;
        private readonly string remoteExchangeServer;

        public MAPIBackend(int mailBatchSize, string adminAccount, string schedulerFilePath, string tempDirectory,
            bool remoteMAPI, string remoteExchangeServer)
        {
            this.mailBatchSize = mailBatchSize;
            this.adminAccount = adminAccount;
            this.schedulerFilePath = schedulerFilePath;
            AppTempDirectory = tempDirectory;
            this.remoteMAPI = remoteMAPI;
            this.remoteExchangeServer = remoteExchangeServer;
        }

        /// <summary>
        /// Where messages are written before upload; follows the service's temp folder setting.
        /// </summary>
        public string AppTempDirectory { get; set; }
    }
}
