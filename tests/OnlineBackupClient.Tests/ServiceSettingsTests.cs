using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Threading;
using System.Xml;
using DalnoVan;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class ServiceSettingsTests
    {
        [Fact]
        public void ServiceSettingsMissingFileGivesMarkedDefaultsAndSavedFileLoadsBack()
        {
            string folder = NewFolder();
            var engine = (ServiceSettingsEngine)Activator.CreateInstance(typeof(ServiceSettingsEngine), true);
            engine.SettingsLocation = () => () => folder;

            Assert.True(engine.Settings.UseDefaultSettings);

            engine.Settings.webref = "http://127.0.0.1:1/x";
            engine.Save();
            engine.Load();

            Assert.False(engine.Settings.UseDefaultSettings);
            Assert.Equal("http://127.0.0.1:1/x", engine.Settings.webref);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Starts the service stand-in through the service controller stand-in as
        /// BAServiceClient.StartService does, reads the settings through RemoteServiceSettings and
        /// writes a change back into ServiceSettings.xml.
        /// </summary>
        [Fact]
        public void ServiceStartedThroughControllerServesAndStoresItsSettingsFile()
        {
            string folder = NewFolder();
            string file = Path.Combine(folder, "ServiceSettings.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"), file);
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = FreePort().ToString();
            xml.SelectSingleNode("/ServiceSettings/webref").InnerText = "http://127.0.0.1:1/" + Path.GetFileName(folder);
            xml.Save(file);
            Environment.SetEnvironmentVariable("ONLINEBACKUP_DATA", folder);
            Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            Singleton<ServiceSettingsEngine>.Instance.Load();

            ServiceController controller = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
            Assert.Equal(ServiceControllerStatus.Stopped, controller.Status);
            try
            {
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                controller.Refresh();
                Assert.Equal(ServiceControllerStatus.Running, controller.Status);

                FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                Assert.Equal("http://127.0.0.1:1/" + Path.GetFileName(folder), RemoteServiceSettings.Settings.webref);
                Assert.False(RemoteServiceSettings.Settings.UseDefaultSettings);

                var changed = new ManualResetEvent(false);
                RemoteServiceSettings.SettingChanged += (s, e) => changed.Set();
                RemoteServiceSettings.Settings.TempDirectory = Path.Combine(folder, "temp");
                RemoteServiceSettings.Update();

                xml.Load(file);
                Assert.Equal(Path.Combine(folder, "temp"), xml.SelectSingleNode("/ServiceSettings/TempDirectory").InnerText);
                Assert.True(changed.WaitOne(TimeSpan.FromSeconds(10)));
                Assert.Equal(Path.Combine(folder, "temp"), RemoteServiceSettings.Settings.TempDirectory);
            }
            finally
            {
                controller.Stop();
                controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                Directory.Delete(folder, true);
            }
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "obc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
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
