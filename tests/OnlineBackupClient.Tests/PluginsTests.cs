using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Xml;
using System.Xml.Serialization;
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
            string folder = PrepareServiceFolder();
            ServiceController controller = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
            try
            {
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                RemoteServiceSettings.Load();
                RemoteServiceSettings.Settings.ActivateExchange = true;
                RemoteServiceSettings.Settings.ActivateSQLServer = true;
                RemoteServiceSettings.Settings.SqlServers = new[]
                {
                    new SqlServerSettings("127.0.0.1,1") { IsChecked = true, UseIntegratedSecurity = false, SqlUser = "sa", SqlPassword = "x" },
                    new SqlServerSettings("127.0.0.1,2")
                };
                RemoteServiceSettings.Update();

                PluginsHelper.InitPlugins();

                Assert.Null(PluginConstants.ExchServBackend);
                Assert.Null(PluginConstants.ExchangeVssBackend);
                Assert.Equal(new[] { "127.0.0.1,1" }, PluginConstants.SqlServerPluginList.Keys);
                Assert.False(PluginConstants.SqlServerPluginList["127.0.0.1,1"].SqlServerConfig.Active);
                Assert.True(Directory.Exists(Path.Combine(folder, "BAPlugins")));
                Assert.Equal(folder, PluginConstants.MapiBackend.AppTempDirectory);
                RemoteServiceSettings.Load();
                Assert.True(RemoteServiceSettings.Settings.PluginsReady);
            }
            finally
            {
                controller.Stop();
                controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Lays down the service's settings in a new data folder (plugins' temp folder there too).
        /// </summary>
        private static string PrepareServiceFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "obc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "ServiceSettings.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"), file);
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = FreePort().ToString();
            xml.SelectSingleNode("/ServiceSettings/TempDirectoryPath").InnerText = folder;
            xml.Save(file);
            Environment.SetEnvironmentVariable("ONLINEBACKUP_DATA", folder);
            Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            Singleton<ServiceSettingsEngine>.Instance.Load();
            return folder;
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
