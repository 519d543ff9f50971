using System.Collections.Generic;
using DalnoVan.ExchangeVSS;
using DalnoVan.Plugins.ExchangeServer;

namespace DalnoVan.Plugins.ExchangeVss
{
    /// <summary>
    /// Backup of Exchange 2007/2010 stores through VSS; PluginsHelper creates it only when such a
    /// server is installed.
    /// </summary>
    public class ExchangeVssBackend
    {
        /// <summary>
        /// The installed server's store databases, which the local view offers for a task.
        /// </summary>
        public List<ExchangeStoreMetadata> GetBackupItems()
        {
            return new ExchangeServerBackend().GetBackupItems().ConvertAll(path => new ExchangeStoreMetadata(path));
        }
    }
}
