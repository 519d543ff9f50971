using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Xml;
using DalnoVan;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Service.Communication;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class BootstrapTests
    {
        /// <summary>
        /// With the service stand-in started through the controller and the server stand-in, runs
        /// Bootstrap's command line in an AppDomain of its own (the client exits at the end): /task
        /// without a name starts nothing, a second instance refuses the task and logs why, and the
        /// first instance has the service start the named task's backup.
        /// </summary>
        [Fact]
        public void TaskArgumentStartsTheNamedBackupOnlyInTheFirstInstance()
        {
            string folder = Path.Combine(Path.GetTempPath(), "obc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            BAWebServiceStandIn server = new BAWebServiceStandIn("<accounts><account userName='anna' password='secret' accountType='1' userProfile='HomeUser' language='EN'/></accounts>");
            string file = Path.Combine(folder, "ServiceSettings.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"), file);
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = FreePort().ToString();
            xml.SelectSingleNode("/ServiceSettings/webref").InnerText = server.ServerUrl + "/DalnoVanServices/BAWebService.asmx";
            xml.SelectSingleNode("/ServiceSettings/Account").InnerXml = "<UserName>anna</UserName><Password>secret</Password>";
            xml.Save(file);
            Environment.SetEnvironmentVariable("ONLINEBACKUP_DATA", folder);
            Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            Singleton<ServiceSettingsEngine>.Instance.Load();

            ServiceController controller = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
            try
            {
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                var logging = FactoryManager.Instance.RemoteObjectsFactory.Logging;

                RunClient(folder, true, "/task");
                Assert.Empty(logging.GetItems());

                RunClient(folder, false, "/task", "nightly");
                Assert.Equal(new[] { "The application is already running." }, logging.GetItems().ConvertAll(e => e.Message).ToArray());

                RunClient(folder, true, "/task", "nightly");
                Assert.Contains(logging.GetItems(), e => e.Message.Contains("nightly"));
            }
            finally
            {
                server.Dispose();
                controller.Stop();
                controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                Directory.Delete(folder, true);
            }
        }

        private static void RunClient(string folder, bool firstInstance, params string[] arguments)
        {
            AppDomain domain = AppDomain.CreateDomain("client", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                ClientRunner runner = (ClientRunner)domain.CreateInstanceAndUnwrap(typeof(ClientRunner).Assembly.FullName, typeof(ClientRunner).FullName);
                runner.Run(folder, firstInstance, arguments);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Does in its AppDomain what Bootstrap.Start does once the service runs, then RunClient.
        /// </summary>
        private sealed class ClientRunner : MarshalByRefObject
        {
            public void Run(string folder, bool firstInstance, string[] arguments)
            {
                Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
                Singleton<ServiceSettingsEngine>.Instance.Load();
                FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                ServiceSettings settings = RemoteServiceSettings.Settings;
                CommunicationService.InitCommunicationService(settings.Account.UserName, settings.Account.Password,
                    settings.ServiceTimeOut, settings.webref, settings.TrackLogsFolder, settings.TrackServerResponse);
                typeof(Bootstrap).GetProperty("FirstInstance").GetSetMethod(true).Invoke(null, new object[] { firstInstance });
                typeof(Bootstrap).GetMethod("RunClient", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { new List<string>(arguments) });
                // The client's start-up thread must end before the AppDomain can be unloaded.
                AppConstants.InitAppThread.Join();
            }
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
