using System.Collections.Generic;
using DalnoVan.Plugins.ExchangeServer;
using DalnoVan.Plugins.ExchangeVss;
using DalnoVan.Plugins.MAPI;
using DalnoVan.Plugins.SQLServer;
using DalnoVan.Plugins.SystemState;

namespace DalnoVan.Common
{
    /// <summary>
    /// The plugin backends of this process, set up by PluginsHelper.InitPlugins and dropped by
    /// BackupHelper.DisposePlugins.
    /// </summary>
    public static class PluginConstants
    {
        public static ExchangeServerConfig ExchServConf;
        public static ExchangeServerBackend ExchServBackend;
        public static ExchangeVssBackend ExchangeVssBackend;

        /// <summary>
        /// The checked SQL Server instances, keyed by their ServerName.
        /// </summary>
        public static Dictionary<string, SqlServerPlugin> SqlServerPluginList;

        public static SystemStateConfig SystemStateConf;
        public static SystemStateBackend SystemStateBackend;
        public static MAPIBackend MapiBackend;

        /// <summary>
        /// The MAPI node images' indexes in the restore image list, by the nodes' own image index;
        /// added once, then restoreImagesSet is true.
        /// </summary>
        public static int[] MAPIImgIndexesForRestore;
        public static bool restoreImagesSet;
    }
}
