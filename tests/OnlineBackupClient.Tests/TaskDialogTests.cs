using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.StateConstants;
using DalnoVan.Forms;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Views;
using Xunit;

namespace OnlineBackupClient.Tests
{
    /// <summary>
    /// The task dialog (BackupTabView) on a task of the service stand-in, and the backup wizard's
    /// refusal of an empty name.
    /// </summary>
    [Collection("OnlineBackupService")]
    public class TaskDialogTests
    {
        [Fact]
        public void TickingAFolderInTheDataTabShowsTheNewCountAndSize()
        {
            Run((folder, tasks) =>
            {
                string data = Directory.CreateDirectory(Path.Combine(folder, "Data")).FullName;
                File.WriteAllBytes(Path.Combine(data, "a.bin"), new byte[2048]);
                File.WriteAllBytes(Path.Combine(data, "b.bin"), new byte[1024]);
                using (BackupTabView dialog = Open(tasks, new ScheduleTask { TaskName = "count" }))
                {
                    TabPage page = Select(dialog, "MANAGETASKS_DATAVIEW");
                    LocalSystemView view = (LocalSystemView)page.Controls[0];
                    view.rslLocal.GoToFolder(data);
                    ((TreeView)view.rslLocal.Controls[0]).SelectedNode.Checked = true;
                    Control files = page.Controls.Find("lblNbFilesValue", true)[0];
                    Pump(() => files.Text == "2");
                    Assert.Equal("3 KB", page.Controls.Find("lblSizeValue", true)[0].Text);
                }
            });
        }

        [Fact]
        public void F5InTheDataTabShowsAFolderMadeSince()
        {
            Run((folder, tasks) =>
            {
                using (BackupTabView dialog = Open(tasks, new ScheduleTask { TaskName = "refresh" }))
                {
                    LocalSystemView view = (LocalSystemView)Select(dialog, "MANAGETASKS_DATAVIEW").Controls[0];
                    view.rslLocal.GoToFolder(folder);
                    TreeNode node = ((TreeView)view.rslLocal.Controls[0]).SelectedNode;
                    node.Expand();
                    int before = node.Nodes.Count;
                    Directory.CreateDirectory(Path.Combine(folder, "New"));
                    typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { new KeyEventArgs(Keys.F5) });
                    Application.DoEvents();
                    node = ((TreeView)view.rslLocal.Controls[0]).SelectedNode;
                    Assert.Equal(before + 1, node.Nodes.Count);
                }
            });
        }

        /// <summary>
        /// The local backup and advanced pages keep their edits in the task that OK saves, and the
        /// advanced page shows the saved pre-script again.
        /// </summary>
        [Fact]
        public void LocalBackupAndPreScriptSetInTheDialogAreSavedWithTheTask()
        {
            Run((folder, tasks) =>
            {
                string script = Path.Combine(folder, "pre.cmd");
                using (BackupTabView dialog = Open(tasks, new ScheduleTask { TaskName = "advanced" }))
                {
                    ((RadioButton)Select(dialog, "LOCALBACKUP_TITLE").Controls.Find("rdbOffline", true)[0]).Checked = true;
                    Select(dialog, "ADVANCE_TAB_TEXT").Controls.Find("PreScript", true)[0].Text = script;
                    ((Button)dialog.AcceptButton).PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
                ScheduleTask saved = tasks.GetTaskByName("advanced");
                Assert.True(saved.LocalBackupActive);
                Assert.Equal(script, saved.PreScript);
                using (BackupTabView dialog = Open(tasks, saved))
                {
                    Assert.Equal(script, Select(dialog, "ADVANCE_TAB_TEXT").Controls.Find("PreScript", true)[0].Text);
                }
            });
        }

        [Fact]
        public void AnEmptyTaskNameIsRefusedByEnterInTheWizardAndByOkInTheDialog()
        {
            Run((folder, tasks) =>
            {
                Controller.WizardForm.Show();
                Controller.GoTo("backup-start", "initialization", null);
                ((IWizardView)Controller.GetViewInstance("backup-start")).NextView();
                Control profiles = Controller.GetViewInstance("backup-profiles");
                ((TextBox)profiles.GetType().GetField("tbxName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(profiles)).Text = " ";
                ((IWizardView)profiles).NextView();
                Assert.Equal("backup-profiles", Controller.ActiveView);

                using (BackupTabView dialog = Open(tasks, new ScheduleTask { TaskName = "named" }))
                {
                    Select(dialog, "MANAGETASK_VIEW").Controls.Find("TaskName", true)[0].Text = string.Empty;
                    ((Button)dialog.AcceptButton).PerformClick();
                    Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
                }
                Assert.Equal(new[] { "named" }, tasks.GetAllTaskNames());
            });
        }

        /// <summary>Saves the task with the service and opens the dialog on it, as the task list's Edit does.</summary>
        private static BackupTabView Open(ITasksManager tasks, ScheduleTask task)
        {
            tasks.AddOrUpdateTask(task, string.Empty);
            Controller.State.Name = "edit-scheduler-task";
            Controller.State.Data = new ScheduleTaskStateData(tasks.GetTaskByName(task.TaskName), null);
            BackupTabView dialog = new BackupTabView();
            dialog.Show();
            Application.DoEvents();
            return dialog;
        }

        /// <summary>Selects the tab of the given title and gives it.</summary>
        private static TabPage Select(BackupTabView dialog, string titleKey)
        {
            TabControl tabs = (TabControl)dialog.Controls[0];
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == ResourceStrings.GetString(titleKey));
            Application.DoEvents();
            return tabs.SelectedTab;
        }

        /// <summary>Runs the message loop's work (Mono's DoEvents raises no Idle) until the condition holds.</summary>
        private static void Pump(Func<bool> condition)
        {
            SchedulerTests.WaitUntil(() =>
            {
                Application.RaiseIdle(EventArgs.Empty);
                Application.DoEvents();
                return condition();
            });
        }

        private static void Run(Action<string, ITasksManager> test)
        {
            string folder = SchedulerTests.NewFolder();
            Process service = SchedulerTests.StartService(folder, SchedulerTests.FreePort());
            try
            {
                test(folder, LocalSystemViewTests.Connect(folder));
            }
            finally
            {
                Controller.ShutDown();
                typeof(RemoteServiceSettings).GetField("serviceSettingsValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                service.Kill();
                service.WaitForExit();
                Directory.Delete(folder, true);
            }
        }
    }
}
