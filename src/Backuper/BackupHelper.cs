using DalnoVan.Common;

namespace DalnoVan.Backuper
{
    public static class BackupHelper
    {
        /// <summary>
        /// Drops every plugin backend, so the plugins are set up again by the next InitPlugins.
        /// </summary>
        public static void DisposePlugins()
        {
            PluginConstants.ExchServBackend = null;
            PluginConstants.ExchServConf = null;
            PluginConstants.ExchangeVssBackend = null;
            if (PluginConstants.SqlServerPluginList != null)
            {
                PluginConstants.SqlServerPluginList.Clear();
            }
            PluginConstants.SystemStateBackend = null;
            PluginConstants.SystemStateConf = null;
            PluginConstants.MapiBackend = null;
        }
    }
}
