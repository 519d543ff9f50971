using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalnoVan.Backuper;
using DalnoVan.Common.Scheduler;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Reporter;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class BootstrapTests
    {
        /// <summary>
        /// Bootstrap's command line, one client after another on the one service: /task without a
        /// name starts nothing, a second instance refuses the task and logs why, and the first
        /// instance has the service back the named task up: its report passed and the server holds
        /// its file.
        /// </summary>
        [Fact]
        public void TaskArgumentStartsTheNamedBackupOnlyInTheFirstInstance()
        {
            string folder = MainWindow.NewFolder();
            ScheduleTask nightly = new ScheduleTask { TaskName = "nightly" };
            nightly.Files.Add(Path.Combine(folder, "notes.txt"));
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "notes");
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, folder, new ScheduleTasks { nightly }, MainWindow.Demo, new[]
                {
                    new MainWindow.Client { Arguments = new[] { "/task" } },
                    new MainWindow.Client { Arguments = new[] { "/task", "nightly" }, Second = true },
                    new MainWindow.Client { Arguments = new[] { "/task", "nightly" } },
                    new MainWindow.Client()
                },
                data =>
                {
                    List<ReportEvent> reports = FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems();
                    if (reports.Count == 0)
                        return false;
                    Assert.Equal(new object[] { "nightly", BackuperStateStatus.Passed }, new object[] { reports.Single().TaskName, reports[0].Status });
                    // Logged first: /task without a name logged nothing.
                    Assert.Equal("The application is already running.", FactoryManager.Instance.RemoteObjectsFactory.Logging.GetItems()[0].Message);
                    return true;
                });
                Assert.Contains("notes.txt", File.ReadAllText(Path.Combine(server.DataFolder, "demo", Environment.MachineName + ".xml")));
            }
        }
    }
}
