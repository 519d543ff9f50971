using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using DalnoVan.Common.Scheduler;
using DalnoVan.Forms;
using DalnoVan.Reporter;
using DalnoVan.Resources.Constants.Language;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class BackupRunTests
    {
        /// <summary>
        /// Starts a task from the main window's task list: the progress panel shows the task's
        /// pre-script running, which has written its file while the server holds nothing yet; the
        /// panel's Cancel, answered Yes, stops the backup, the open reports list shows the run without
        /// a restart, and Home shows it cancelled.
        /// </summary>
        [Fact]
        public void TaskStartedFromTheListShowsItsProgressAndACancelledRunIsShownCancelled()
        {
            string folder = SchedulerTests.NewFolder();
            string docs = Directory.CreateDirectory(Path.Combine(folder, "docs")).FullName;
            File.WriteAllText(Path.Combine(docs, "a.txt"), "first");
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                // The pre-script notes how many files the server holds for the account, then waits.
                string script = Path.Combine(folder, "pre.sh");
                File.WriteAllText(script, "#!/bin/sh\nls \"" + server.DataFolder + "/demo\" 2>/dev/null | wc -l > \"" + folder + "/pre.txt\"\nsleep 3\n");
                Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
                ScheduleTask task = new ScheduleTask { TaskName = "docs", PreScript = script };
                task.Folders.Add(docs);
                ScheduleTasks tasks = new ScheduleTasks();
                tasks.Add(task);
                MainWindow.Run(server, folder, tasks,
                    data => MainWindow.Show("schedule"),
                    data =>
                    {
                        ListView list = MainWindow.Find<ListView>("TasksView");
                        return list.Items.Count == 1 && (list.Items[0].Selected = true) && MainWindow.Find<Button>("StartButton").Enabled;
                    },
                    data => MainWindow.Click("StartButton"),
                    data => MainWindow.Find<Label>("FileProgressLabel").Text == ResourceStrings.GetString("PRE_SCRIPT_RUNNING")
                        && File.Exists(Path.Combine(data, "pre.txt")),
                    data =>
                    {
                        Assert.Equal("0", File.ReadAllText(Path.Combine(data, "pre.txt")).Trim());
                        return MainWindow.Show("logs-reports");
                    },
                    data =>
                    {
                        Assert.Equal(0, MainWindow.Find<ListView>("ReportsView").Items.Count);
                        MainWindow.Answer("MessageBoxForm", "Yes");
                        return MainWindow.Click("btnCancelBackup");
                    },
                    data => MainWindow.Find<ListView>("ReportsView").Items.Count == 1,
                    data =>
                    {
                        Assert.Contains("cancelled", ((ReportEvent)MainWindow.Find<ListView>("ReportsView").Items[0].Tag).Message);
                        return MainWindow.Show("home");
                    },
                    data => MainWindow.Find<ListView>("listViewTasks").Items.Count == 1,
                    data =>
                    {
                        ListViewItem last = MainWindow.Find<ListView>("listViewTasks").Items[0];
                        Assert.Equal(new[] { "docs", "Cancelled" }, new[] { last.Text, last.SubItems[2].Text });
                        return MainWindow.Find<Label>("lblLastBackupStatus").Text == "Warning";
                    });
            }
        }
    }
}
