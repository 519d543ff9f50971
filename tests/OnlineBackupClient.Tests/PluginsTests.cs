/*
 * Calls PluginsHelper.InitPlugins in the test process against a running service and checks the
 * plugin state it leaves in PluginConstants and in the service settings. The settings are first
 * written to the service: Exchange and SQL Server switched on, and two SQL entries, one checked
 * with a SQL login and one left at its defaults. After the call the settings are loaded again,
 * because readiness is read back from the service.
 */
using System;
using System.IO;
using DalnoVan;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Entities.Settings;
using DalnoVan.Facade.Options;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Plugins.ExchangeServer;
using DalnoVan.Plugins.SQLServer;
using DalnoVan.Plugins.SystemState;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources.Constants.Language;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class PluginsTests
    {
        /// <summary>
        /// With the service stand-in started: on this machine (no Exchange, no SQL Server reachable)
        /// every set-up step finishes, only checked SQL instances are listed and an unreachable one
        /// is kept inactive, and the readiness reaches the service's settings.
        /// </summary>
        [Fact]
        public void InitPluginsFinishesEveryStepAndListsCheckedSqlInstancesOnly()
        {
            string folder = MainWindow.NewFolder();
            // TempDirectory is pointed at the test folder, where BAPlugins must appear and which
            // the MAPI backend must take as its temporary directory.
            MainWindow.Settings(folder, null, null, "TempDirectory", folder);
            try
            {
                using (MainWindow.Service())
                {
                    // A fresh remote objects factory is installed before any settings call.
                    FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                    RemoteServiceSettings.Load();
                    RemoteServiceSettings.Settings.ActivateExchange = true;
                    RemoteServiceSettings.Settings.ActivateSQLServer = true;
                    RemoteServiceSettings.Settings.SqlServers = new[]
                    {
                        new SqlServerSettings("127.0.0.1,1") { IsChecked = true, UseIntegratedSecurity = false, SqlUser = "sa", SqlPassword = "x" },
                        new SqlServerSettings("127.0.0.1,2")
                    };
                    // The changed settings are stored before InitPlugins runs.
                    RemoteServiceSettings.Update();

                    PluginsHelper.InitPlugins();

                    Assert.Null(PluginConstants.ExchServBackend);
                    Assert.Null(PluginConstants.ExchangeVssBackend);
                    Assert.Equal(new[] { "127.0.0.1,1" }, PluginConstants.SqlServerPluginList.Keys);
                    // The checked entry stays in the list but is inactive, since nothing answers
                    // at its address.
                    Assert.False(PluginConstants.SqlServerPluginList["127.0.0.1,1"].SqlServerConfig.Active);
                    Assert.True(Directory.Exists(Path.Combine(folder, "BAPlugins")));
                    Assert.Equal(folder, PluginConstants.MapiBackend.AppTempDirectory);
                    RemoteServiceSettings.Load();
                    Assert.True(RemoteServiceSettings.Settings.PluginsReady);
                }
            }
            finally
            {
                // Removes the folder whether or not the asserts passed.
                Directory.Delete(folder, true);
            }
        }
    }
}
