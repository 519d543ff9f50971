using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using OnlineBackupService;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class BackupRunTests
    {
        /// <summary>
        /// Backs a temp folder up twice through the service stand-in's objects: the first run stores
        /// every file the filter lets through, the second only a new version of the changed one; the
        /// status messages come back through GetStatus and each run leaves its report.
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
                Directory.CreateDirectory(Path.Combine(docs, "sub"));
                File.WriteAllText(Path.Combine(docs, "a.txt"), "first");
                File.WriteAllText(Path.Combine(docs, "sub", "b.txt"), "second");
                File.WriteAllText(Path.Combine(docs, "skip.tmp"), "left out");
                Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => service;
                ServiceSettings settings = Singleton<ServiceSettingsEngine>.Instance.Settings;
                settings.webref = server.ServerUrl + "/DalnoVanServices/BAWebService.asmx";
                settings.Account = new Account { UserName = "anna", Password = "secret" };

                Directory.CreateDirectory(service);
                StatusMessages messages = new StatusMessages();
                ProgressManager progress = new ProgressManager();
                Reporting reporting = new Reporting(Path.Combine(service, "Reports.xml"));
                BackupSelection selection = new BackupSelection(new string[0], new[] { docs }, p => !p.EndsWith(".tmp"));
                Backuper backuper = new Backuper(name => name == "docs" ? selection : null, Path.Combine(service, "BackupState.xml"), progress, messages,
                    new AppStatusManager(Path.Combine(service, "AppStatus.xml")), new GuiServiceCommunication(), new Logging(Path.Combine(service, "Logs.xml")), reporting);
                IClientCommunication client = new ClientCommunication(messages, backuper);

                Assert.Equal(new[] { "backup-started", "backup-finished" }, Run(client));
                File.WriteAllText(Path.Combine(docs, "a.txt"), "first, changed");
                File.SetLastWriteTimeUtc(Path.Combine(docs, "a.txt"), DateTime.UtcNow.AddMinutes(1));
                Assert.Equal(new[] { "backup-started", "backup-finished" }, Run(client));

                XDocument stored = XDocument.Load(Path.Combine(server.DataFolder, "anna", Environment.MachineName + ".xml"));
                Dictionary<string, int> versions = stored.Root.Elements("file").ToDictionary(
                    f => Path.GetFileName((string)f.Attribute("path")), f => f.Elements("version").Count());
                Assert.Equal(new Dictionary<string, int> { { "a.txt", 2 }, { "b.txt", 1 } }, versions);
                XElement latest = stored.Root.Elements("file").Single(f => ((string)f.Attribute("path")).EndsWith(@"\a.txt")).Elements("version").Last();
                Assert.Equal("first, changed", File.ReadAllText(Path.Combine(server.DataFolder, "anna", Environment.MachineName + ".data", (string)latest.Attribute("content"))));

                DalnoVan.Entities.Progress.ProcessedSizeProgressData last = progress.Progress.Progress;
                Assert.Equal(new long[] { 2, 2, 1, 1, 0 }, new[] { last.TotalFiles, last.TotalProcessedFiles, last.FullFileProcessedFiles,
                    last.NoNeedFileProcessedFiles, last.SkippedFileProcessedFiles });
                Assert.Equal(new[] { "docs", "docs" }, reporting.GetItems().Select(r => r.TaskName));
            }
        }

        /// <summary>
        /// Starts the task through BackupTask and polls GetStatus until the backup is finished.
        /// </summary>
        private static List<string> Run(IClientCommunication client)
        {
            List<string> modes = new List<string>();
            client.BackupTask("docs");
            DateTime until = DateTime.Now.AddSeconds(60);
            while (!modes.Contains("backup-finished") && DateTime.Now < until)
            {
                string[] taken = null;
                ArrayList data = null;
                client.GetStatus(ref taken, ref data, modes.Count);
                modes.AddRange(taken);
                Assert.All(data.Cast<object>(), d => Assert.Equal("docs", d));
                Thread.Sleep(50);
            }
            Assert.Equal("idle", client.ServiceState);
            return modes;
        }
    }
}
