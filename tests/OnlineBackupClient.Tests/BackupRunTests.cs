/*
 * Two end-to-end tests drive the client's main window against a BAWebServiceStandIn server. Each
 * builds a scratch folder holding files and a ScheduleTask, then hands MainWindow.Run a chain of
 * step delegates that click controls, answer dialogs and check lists. A step returns false while
 * the state it waits for is not there yet. The first test starts a task from the list and cancels
 * it. The second deletes a folder in Online storage and then backs up again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Scheduler;
using DalnoVan.Forms;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Reporter;
using DalnoVan.Resources.Constants.Language;
using Xunit;

namespace OnlineBackupClient.Tests
{
    /// <summary>
    /// xUnit never runs classes of one collection in parallel, so these tests do not use the one
    /// backup service at the same time as the other classes marked "OnlineBackupService".
    /// </summary>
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
            string folder = MainWindow.NewFolder();
            string docs = Directory.CreateDirectory(Path.Combine(folder, "docs")).FullName;
            // One small file gives the task something to back up.
            File.WriteAllText(Path.Combine(docs, "a.txt"), "first");
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                // The pre-script notes how many files the server holds for the account, then waits
                // long enough for the reports list to be shown under load.
                string script = Path.Combine(folder, "pre.sh");
                // The demo folder does not exist before the first backup, so ls fails silently
                // (stderr goes to /dev/null) and wc -l writes 0, the value checked further on;
                // sleep 8 keeps the run in its pre-script stage.
                File.WriteAllText(script, "#!/bin/sh\nls \"" + server.DataFolder + "/demo\" 2>/dev/null | wc -l > \"" + folder + "/pre.txt\"\nsleep 8\n");
                // The script is started as an executable, so the execute bit must be set before
                // the backup runs; WaitForExit makes sure chmod has finished.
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
                        // The assignment selects the row as a side effect and always yields true;
                        // Count is tested first so that Items[0] is never read on an empty list.
                        return list.Items.Count == 1 && (list.Items[0].Selected = true) && MainWindow.Find<Button>("StartButton").Enabled;
                    },
                    data => MainWindow.Click("StartButton"),
                    data => MainWindow.Find<Label>("FileProgressLabel").Text == ResourceStrings.GetString("PRE_SCRIPT_RUNNING")
                        && File.Exists(Path.Combine(data, "pre.txt")),
                    data =>
                    {
                        // A 0 here proves the pre-script ran before any file reached the server.
                        Assert.Equal("0", File.ReadAllText(Path.Combine(data, "pre.txt")).Trim());
                        return MainWindow.Show("logs-reports");
                    },
                    data =>
                    {
                        // No report exists while the run is still in progress.
                        Assert.Empty(MainWindow.Find<ListView>("ReportsView").Items);
                        // The answer is queued before the click, so the confirmation box that
                        // Cancel opens gets Yes.
                        MainWindow.Answer("MessageBoxForm", "Yes");
                        return MainWindow.Click("btnCancelBackup");
                    },
                    data => MainWindow.Find<ListView>("ReportsView").Items.Count == 1,
                    data =>
                    {
                        // Each row's Tag holds its ReportEvent, whose message carries the outcome.
                        Assert.Contains("cancelled", ((ReportEvent)MainWindow.Find<ListView>("ReportsView").Items[0].Tag).Message);
                        return MainWindow.Show("home");
                    },
                    data => MainWindow.Find<ListView>("listViewTasks").Items.Count == 1,
                    data =>
                    {
                        ListViewItem last = MainWindow.Find<ListView>("listViewTasks").Items[0];
                        // SubItems[2] is the column that holds the run's status.
                        Assert.Equal(new[] { "docs", "Cancelled" }, new[] { last.Text, last.SubItems[2].Text });
                        return MainWindow.Find<Label>("lblLastBackupStatus").Text == "Warning";
                    });
            }
        }

        /// <summary>
        /// After a backup of two folders, one of them deleted in the main window's Online storage
        /// (More, Delete, OK) is gone from the tree and its parent's list at once, and the other
        /// stays; while the next backup runs, Delete is off; it stores the deleted one's file again.
        /// </summary>
        [Fact]
        public void FolderDeletedInOnlineStorageIsGoneFromTheTreeAtOnce()
        {
            string folder = MainWindow.NewFolder();
            string docs = Path.Combine(folder, "docs");
            foreach (string name in new[] { "keep", "gone" })
            {
                // Two subfolders, keep and gone, each get an a.txt containing the folder's name.
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(docs, name)).FullName, "a.txt"), name);
            }
            string script = Path.Combine(folder, "pre.sh");
            // A three-second pre-script keeps the second backup running long enough for the Delete
            // check.
            File.WriteAllText(script, "#!/bin/sh\nsleep 3\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            ScheduleTask task = new ScheduleTask { TaskName = "docs", PreScript = script };
            task.Folders.Add(docs);
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, folder, new ScheduleTasks { task },
                    data =>
                    {
                        // The backup is started directly, not through the window's controls.
                        RemoteBackup.Instance.StartBackup("docs");
                        return true;
                    },
                    data => FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems().Count == 1 && MainWindow.Show("remote"),
                    data =>
                    {
                        // Expands the tree down to the docs folder: computer, drive, then the path.
                        TreeNode node = MainWindow.Find<TreeView>("RemoteTree").Nodes[0];
                        // The path is trimmed of slashes and split into parts, so a data folder of
                        // /tmp/x yields tmp, x, docs after the machine name; the null stands for
                        // the drive node, which is taken as the first child whatever its text.
                        foreach (string name in new[] { Environment.MachineName, null }.Concat(Path.Combine(data, "docs").Trim('/').Split('/')))
                        {
                            node.Expand();
                            // FirstOrDefault gives null when a child with that name is not present
                            // yet.
                            node = name == null ? node.Nodes[0] : node.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == name);
                            if (node == null)
                            {
                                // Returning false lets the step be tried again once the tree has
                                // filled in.
                                return false;
                            }
                        }
                        // Expanding the docs node brings in its keep and gone children.
                        node.Expand();
                        TreeNode gone = node.Nodes.Cast<TreeNode>().Single(n => n.Text == "gone");
                        // The tree gets focus before gone is selected.
                        gone.TreeView.Focus();
                        gone.TreeView.SelectedNode = gone;
                        // The answer is queued before the menu item is clicked, so the delete
                        // dialog gets OK.
                        MainWindow.Answer("RetentionDeleteDlg", "OK");
                        MainWindow.Find<Button>("btnMore").ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Delete").PerformClick();
                        // Right after the click, only keep is left in the tree and in the parent's
                        // file list.
                        Assert.Equal(new[] { "keep" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
                        Assert.Equal(new[] { "keep" }, MainWindow.Find<ListView>("FilesView").Items.Cast<ListViewItem>().Select(i => i.Text));
                        // keep is selected so that, during the next backup, the tree's selection
                        // and the Delete item can be checked.
                        node.TreeView.SelectedNode = node.Nodes[0];
                        RemoteBackup.Instance.StartBackup("docs");
                        return true;
                    },
                    data => FactoryManager.Instance.RemoteObjectsFactory.AppStatusManager.AppStatus.IsProcessingBackupOrRestore,
                    data =>
                    {
                        // Raising Idle lets idle handlers that update the menu items' state run
                        // before the asserts read them.
                        Application.RaiseIdle(EventArgs.Empty);
                        Assert.Equal("keep", MainWindow.Find<TreeView>("RemoteTree").SelectedNode.Text);
                        // Delete stays disabled while the backup is running.
                        Assert.False(MainWindow.Find<Button>("btnMore").ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Delete").Enabled);
                        return true;
                    },
                    data => FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems().Any(r => r.Message.Contains("1 files stored, 1 unchanged")));
            }
        }
    }
}
