using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceProcess;
using System.Xml;
using DalnoVan;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Reporter;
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
        /// first instance has the service back the named task up: its report passed and the server
        /// holds its file.
        /// </summary>
        [Fact]
        public void TaskArgumentStartsTheNamedBackupOnlyInTheFirstInstance()
        {
            string folder = Path.Combine(Path.GetTempPath(), "obc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            BAWebServiceStandIn server = new BAWebServiceStandIn("<accounts><account userName='anna' password='secret' accountType='1' userProfile='HomeUser' language='EN'>"
                + "<computer id='1' name='" + Environment.MachineName + "' /></account></accounts>");
            ScheduleTask nightly = new ScheduleTask { TaskName = "nightly" };
            nightly.Files.Add(Path.Combine(folder, "notes.txt"));
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "notes");
            using (FileStream stream = File.Create(Path.Combine(folder, "Tasks.dat")))
            {
                new BinaryFormatter().Serialize(stream, new ScheduleTasks { nightly });
            }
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
                SchedulerTests.WaitUntil(() => FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems().Count == 1);
                ReportEvent report = FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems()[0];
                Assert.Equal(new object[] { "nightly", BackuperStateStatus.Passed }, new object[] { report.TaskName, report.Status });
                Assert.Contains("notes.txt", File.ReadAllText(Path.Combine(server.DataFolder, "anna", Environment.MachineName + ".xml")));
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
