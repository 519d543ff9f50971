/*
 * Builds the backup plugin backends from the service settings and stores them in static
 * PluginConstants fields, in a fixed order: Exchange, SQL Server, System State, then MAPI. Each
 * stage sets its own PluginReady flag in the settings, and PluginsReady is set only when all four
 * are set. An exception stops the remaining stages and leaves their flags untouched, and the
 * settings object is written back in every case.
 */
using System;
using System.Collections.Generic;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Diagnostics;
using DalnoVan.Entities.Settings;
using DalnoVan.Plugins.ExchangeServer;
using DalnoVan.Plugins.ExchangeVss;
using DalnoVan.Plugins.MAPI;
using DalnoVan.Plugins.SQLServer;
using DalnoVan.Plugins.SystemState;
using DalnoVan.Utils.IO;
using System.Threading;
using DalnoVan.Common.Utils;
using DalnoVan.Utils.System;


namespace DalnoVan
{
    internal class PluginsHelper
    {
        public static void InitPlugins()
        {
            // Get the settings XML
            ServiceSettings settings = RemoteServiceSettings.Settings;

            try
            {
                OSVersion version = Win32.GetOSVersion();

                // The config object is created even when Exchange is off.
                PluginConstants.ExchServConf = new ExchangeServerConfig();
                if ( settings.ActivateExchange )
                {
                    // The VSS backend is made for Exchange 2010, or for 2007 on any OS except
                    // Windows Server 2008.
                    if (ExchangeServerBackend.InstalledExchangeVersion == ExchangeVersion.Exchange2010 || (ExchangeServerBackend.InstalledExchangeVersion == ExchangeVersion.Exchange2007 && version != OSVersion.WINDOWS_SERVER_2008))
                    {
                        PluginConstants.ExchangeVssBackend = new ExchangeVssBackend();
                    }

                    // This backend is made for 2000 and 2007. So 2007 outside Server 2008 gets
                    // both backends, 2007 on Server 2008 gets only this one, and 2010 gets only
                    // VSS.
                    if ( ExchangeServerBackend.InstalledExchangeVersion == ExchangeVersion.Exchange2000
                        || ExchangeServerBackend.InstalledExchangeVersion == ExchangeVersion.Exchange2007 )
                    {
                        PluginConstants.ExchServConf.Active = settings.ActivateExchange;
                        PluginConstants.ExchServConf.TempDir = Win32.MapPath( settings.TempDirectoryPath, "BAPlugins" );
                        PluginConstants.ExchServConf.HostName = null;
                        PluginConstants.ExchServBackend = new ExchangeServerBackend();
                        PluginConstants.ExchServBackend.Initialize( PluginConstants.ExchServConf );
                        // Item discovery runs here, so an exception from it skips every later
                        // stage.
                        PluginConstants.ExchServBackend.GetBackupItems();
                    }
                }
                // Marked ready whether or not Exchange was activated.
                settings.PluginReadyExchange = true;


                // Initiate the SQL Server Plugin
                PluginConstants.SqlServerPluginList = new Dictionary<string, SqlServerPlugin>();
                if ( settings.ActivateSQLServer )
                {
                    SQLServerConfig config;
                    SQLServerBackend backend;
                    foreach ( SqlServerSettings item in settings.SqlServers )
                    {
                        if ( item.IsChecked )
                        {
                            config = new SQLServerConfig();

                            config.TempDir = Win32.MapPath( settings.TempDirectoryPath, "BAPlugins" );
                            config.ServerName = item.ServerName;
                            config.HostName = item.Hostname;
                            config.UserName = item.SqlUser;
                            config.UserPass = item.SqlPassword;
                            config.UseIntegratedSecurity = item.UseIntegratedSecurity;

                            backend = new SQLServerBackend();
                            config.Active = true;
                            // Active is replaced by the result of Initialize, so a server that
                            // fails to initialise stays in the list, marked inactive.
                            config.Active = backend.Initialize( config );
                            PluginConstants.SqlServerPluginList.Add( item.ServerName, new SqlServerPlugin( config, backend ) );
                        }
                    }
                }
                settings.PluginReadySQLServer = true;

                // Initiate the System State Plugin
                PluginConstants.SystemStateConf = new SystemStateConfig();
                PluginConstants.SystemStateConf.TempDir = Win32.MapPath( settings.TempDirectoryPath, "BAPlugins" );
                PluginConstants.SystemStateBackend = new SystemStateBackend();
                PluginConstants.SystemStateBackend.Initialize( PluginConstants.SystemStateConf );

                PluginConstants.SystemStateBackend.GetBackupItems();
                settings.PluginReadySystemState = true;

                // Initiate the MAPI Plugin
                PluginConstants.MapiBackend = new MAPIBackend(settings.FolderLevelMailBatchSize,
                                                                                                settings.Exchange2007AdminAccount,
                                                                                                FilePathProvider.ShedulerFilePath,
                                                                                                settings.TempDirectoryPath,
                                                                                                settings.RemoteMAPI,
                                                                                                settings.RemoteExchangeServer);
                settings.PluginReadyMAPI = true;

                if ( settings.PluginReadyExchange && settings.PluginReadySQLServer && settings.PluginReadySystemState && settings.PluginReadyMAPI )
                    settings.PluginsReady = true;
            }
            catch ( ThreadAbortException )
            {
                BackupHelper.DisposePlugins();
            }
            catch ( Exception exc )
            {
                // Other errors are only logged, and the caller never sees them.
                DalnoVan.Diagnostics.Logging.Instance.LogError( "Error during execution of the threaded method 'DoInitPlugins'", exc );
            }
            finally
            {
                // Save the modified settings
                RemoteServiceSettings.Settings = settings;
            }
        }
    }
}
