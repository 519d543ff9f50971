using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Entities.Progress;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class BackupRunTests
    {
        /// <summary>
        /// Backs a temp folder up twice through the service stand-in: the first run stores every
        /// file the task's filter lets through, the second only a new version of the changed one;
        /// the status messages come back through GetStatus, the progress through the
        /// ProgressManager, and the service asks the client whether to shut down. The task keeps its
        /// last start and the account info its new used storage.
        /// </summary>
        [Fact]
        public void BackupStoresTakenFilesThenNewVersionsOfChangedOnesAndQueuesStatusMessages()
        {
            string accounts = "<accounts><account userName='anna' password='secret' accountType='1' userProfile='BusinessUser' language='EN'>" +
                "<computer id='1' name='" + Environment.MachineName + "' /></account></accounts>";
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(accounts))
            {
                string service = Path.Combine(server.DataFolder, "service");
                string docs = Path.Combine(server.DataFolder, "docs");
                Directory.CreateDirectory(service);
                Directory.CreateDirectory(Path.Combine(docs, "sub"));
                File.WriteAllText(Path.Combine(docs, "a.txt"), "first");
                File.WriteAllText(Path.Combine(docs, "sub", "b.txt"), "second");
                File.WriteAllText(Path.Combine(docs, "skip.tmp"), "left out");
                Process process = StartService(service, server.ServerUrl + "/DalnoVanServices/BAWebService.asmx");
                try
                {
                    Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => service;
                    Singleton<ServiceSettingsEngine>.Instance.Load();
                    RemoteObjectsFatoryImpl factory = new RemoteObjectsFatoryImpl();
                    WaitUntil(() =>
                    {
                        try
                        {
                            return factory.TasksManager.IsTasksLoaded();
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    });
                    ScheduleTask task = new ScheduleTask { TaskName = "docs", FilterType = DataFilterType.Exclude };
                    task.Folders.Add(docs);
                    task.ExceptFilesFilter.Add(new FilterItem { Type = FilterItemType.AnyExtension, Content = "*.tmp" });
                    factory.TasksManager.AddOrUpdateTask(task, string.Empty);
                    factory.GuiServiceCommunication.IsShutdownCheckedHandler = () => true;

                    Assert.Equal(new[] { "backup-started", "backup-finished" }, Run(factory.ClientCommunication));
                    File.WriteAllText(Path.Combine(docs, "a.txt"), "first, changed");
                    File.SetLastWriteTimeUtc(Path.Combine(docs, "a.txt"), DateTime.UtcNow.AddMinutes(1));
                    Assert.Equal(new[] { "backup-started", "backup-finished" }, Run(factory.ClientCommunication));

                    XDocument stored = XDocument.Load(Path.Combine(server.DataFolder, "anna", Environment.MachineName + ".xml"));
                    Dictionary<string, int> versions = stored.Root.Elements("file").ToDictionary(
                        f => Path.GetFileName((string)f.Attribute("path")), f => f.Elements("version").Count());
                    Assert.Equal(new Dictionary<string, int> { { "a.txt", 2 }, { "b.txt", 1 } }, versions);
                    string path = (string)stored.Root.Elements("file").Single(f => ((string)f.Attribute("path")).EndsWith(@"\a.txt")).Attribute("path");
                    Assert.Equal("first, changed", File.ReadAllText(Path.Combine(server.DataFolder, "anna", Environment.MachineName, path.Replace('\\', Path.DirectorySeparatorChar), "2")));

                    ProcessedSizeProgressData last = factory.ProgressManager.Progress.Progress;
                    Assert.Equal(new long[] { 2, 2, 1, 1, 0 }, new[] { last.TotalFiles, last.TotalProcessedFiles, last.FullFileProcessedFiles,
                        last.NoNeedFileProcessedFiles, last.SkippedFileProcessedFiles });
                    WaitUntil(() => File.ReadAllText(Path.Combine(service, "Logs.xml")).Contains("asked to shut the computer down"));
                    Assert.True(factory.TasksManager.GetTaskByName("docs").RealScheduler.LastStart > DateTime.Now.AddMinutes(-5));
                    WaitUntil(() => factory.AccountInfoManager.CurrentAccount != null && factory.AccountInfoManager.CurrentAccount.UsedSize > 0);
                }
                finally
                {
                    process.Kill();
                    process.WaitForExit();
                }
            }
        }

        /// <summary>
        /// Starts the task through BackupTask and polls GetStatus until the backup is finished.
        /// </summary>
        private static List<string> Run(IClientCommunication client)
        {
            List<string> modes = new List<string>();
            client.BackupTask("docs");
            WaitUntil(() =>
            {
                string[] taken = null;
                ArrayList data = null;
                client.GetStatus(ref taken, ref data, modes.Count);
                modes.AddRange(taken);
                Assert.All(data.Cast<object>(), d => Assert.Equal("docs", d));
                return modes.Contains("backup-finished");
            });
            Assert.Equal("idle", client.ServiceState);
            return modes;
        }

        private static Process StartService(string folder, string webref)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
            probe.Stop();
            xml.SelectSingleNode("/ServiceSettings/webref").InnerText = webref;
            XmlNode account = xml.SelectSingleNode("/ServiceSettings/Account");
            account.AppendChild(xml.CreateElement("UserName")).InnerText = "anna";
            account.AppendChild(xml.CreateElement("Password")).InnerText = "secret";
            xml.Save(Path.Combine(folder, "ServiceSettings.xml"));
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineBackupService.exe") + "\"");
            info.UseShellExecute = false;
            info.EnvironmentVariables["ONLINEBACKUP_DATA"] = folder;
            return Process.Start(info);
        }

        private static void WaitUntil(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                Thread.Sleep(100);
            }
        }
    }
}
