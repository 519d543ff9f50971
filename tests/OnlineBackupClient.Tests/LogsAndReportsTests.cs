using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Entities;
using DalnoVan.Known.Objects;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Reporter;
using DalnoVan.Views;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class LogsAndReportsTests
    {
        /// <summary>
        /// With the service stand-in started through the controller: events logged through the client
        /// reach the log view with their severities, removals are kept once saved, the reports the
        /// service keeps reach the report view, the status is online only while the server answers,
        /// and a message for the user reaches the client with its link.
        /// </summary>
        [Fact]
        public void LoggedEventsAndKeptReportsReachTheViewsThroughTheService()
        {
            string folder = Path.Combine(Path.GetTempPath(), "obc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            BAWebServiceStandIn server = new BAWebServiceStandIn("<accounts/>");
            string file = Path.Combine(folder, "ServiceSettings.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"), file);
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = FreePort().ToString();
            xml.SelectSingleNode("/ServiceSettings/webref").InnerText = server.ServerUrl + "/DalnoVanServices/BAWebService.asmx";
            xml.Save(file);
            ReportEvents kept = new ReportEvents();
            kept.Add(new ReportEvent { Type = ReportType.Backup, TaskName = "Documents", TaskId = "1", EventDate = DateTime.Now.AddHours(-2), Message = "12 files" });
            kept.Add(new ReportEvent { Type = ReportType.Restore, TaskName = "Photos", TaskId = "2", EventDate = DateTime.Now.AddHours(-1), Message = "3 files" });
            using (FileStream stream = File.Create(Path.Combine(folder, "Reports.xml")))
            {
                new XmlSerializer(typeof(ReportEvents), new XmlRootAttribute("Reports")).Serialize(stream, kept);
            }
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
                var changed = new AutoResetEvent(false);
                logging.LogQueueChanged += () => changed.Set();

                logging.LogError("disk full", new InvalidOperationException("no space"));
                Assert.True(changed.WaitOne(TimeSpan.FromSeconds(10)));
                logging.LogWarning("slow link", null);
                logging.LogInformation("backup done");

                using (LogView view = new LogView())
                {
                    view.UpdateLogs();
                    ListView list = Field<ListView>(view, "TasksView");
                    Assert.Equal(3, list.Items.Count);
                    var shown = new System.Collections.Generic.Dictionary<string, string>();
                    foreach (ListViewItem item in list.Items)
                    {
                        shown[item.SubItems[3].Text] = item.SubItems[0].Text + "/" + item.ImageIndex;
                        if (item.SubItems[3].Text == "disk full")
                        {
                            Assert.Contains("no space", ((LogEvent)item.Tag).MessageForServer);
                        }
                    }
                    Assert.Equal("Error/1", shown["disk full"]);
                    Assert.Equal("Warning/2", shown["slow link"]);
                    Assert.Equal("Information/3", shown["backup done"]);
                }

                Assert.True(ClientApplicationStatus.Status.IsStatusOnline);
                server.Dispose();
                server = null;
                FactoryManager.Instance.RemoteObjectsFactory.AppStatusManager.Refresh();
                Assert.False(ClientApplicationStatus.Status.IsStatusOnline);

                LogEvent error = logging.GetItems()[0];
                logging.RemoveLog(error);
                Assert.Equal(3, new XmlDocument { InnerXml = File.ReadAllText(Path.Combine(folder, "Logs.xml")) }.DocumentElement.ChildNodes.Count);
                logging.Save();
                Assert.Equal(new[] { "slow link", "backup done" }, logging.GetItems().ConvertAll(e => e.Message).ToArray());
                Assert.Equal(2, new XmlDocument { InnerXml = File.ReadAllText(Path.Combine(folder, "Logs.xml")) }.DocumentElement.ChildNodes.Count);

                ReportEvents reports = FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems();
                Assert.Equal(new[] { "Documents", "Photos" }, reports.ConvertAll(r => r.TaskName).ToArray());
                Assert.Equal("3 files", reports[1].Message);
                using (ReportView view = new ReportView())
                {
                    view.UpdateReports();
                    ListView list = Field<ListView>(view, "ReportsView");
                    Assert.Equal(new[] { "Photos", "Documents" }, Array.ConvertAll(new[] { 0, 1 }, i => list.Items[i].SubItems[3].Text));
                    Assert.Equal("Restore report", list.Items[0].SubItems[0].Text);
                }

                ClientMessage received = null;
                var message = new ManualResetEvent(false);
                FactoryManager.Instance.RemoteObjectsFactory.MessageNotificationManager.ReceiveClientMessage += m => { received = m; message.Set(); };
                File.WriteAllLines(Path.Combine(folder, "Messages", "1.txt"), new[] { "Your plan ends soon", "http://127.0.0.1/plan" });
                Assert.True(message.WaitOne(TimeSpan.FromSeconds(10)));
                Assert.Equal("Your plan ends soon", received.Message);
                Assert.Equal("http://127.0.0.1/plan", received.Link);
            }
            finally
            {
                if (server != null)
                {
                    server.Dispose();
                }
                controller.Stop();
                controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                Directory.Delete(folder, true);
            }
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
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
