using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.StateConstants;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.ResourceModel;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Views;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class LocalSystemViewTests
    {
        /// <summary>Selects the dialog's task-data tab and gives its view.</summary>
        private static LocalSystemView DataTab(BackupTabView dialog)
        {
            TabControl tabs = (TabControl)dialog.Controls[0];
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Controls[0] is LocalSystemView);
            Application.DoEvents();
            return (LocalSystemView)tabs.SelectedTab.Controls[0];
        }

        [Fact]
        public void FolderTickedInTheTaskDialogIsSavedWithTheTaskAndShownTickedWithItsContent()
        {
            string folder = SchedulerTests.NewFolder();
            string data = Directory.CreateDirectory(Path.Combine(folder, "Data")).FullName;
            string inner = Directory.CreateDirectory(Path.Combine(data, "Inner")).FullName;
            int port = SchedulerTests.FreePort();
            Process service = SchedulerTests.StartService(folder, port);
            try
            {
                ITasksManager tasks = Connect(folder);
                tasks.AddOrUpdateTask(new ScheduleTask { TaskName = "data" }, string.Empty);
                Controller.State.Name = "edit-scheduler-task";

                Controller.State.Data = new ScheduleTaskStateData(tasks.GetTaskByName("data"), null);
                using (BackupTabView dialog = new BackupTabView())
                {
                    dialog.Show();
                    Application.DoEvents();
                    LocalSystemView view = DataTab(dialog);
                    view.rslLocal.GoToFolder(data);
                    Assert.Equal(data, view.rslLocal.GetSelectedPath());
                    ((TreeView)view.rslLocal.Controls[0]).SelectedNode.Checked = true;
                    Assert.True(view.TaskModified);
                    ((Button)dialog.AcceptButton).PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
                ScheduleTask saved = tasks.GetTaskByName("data");
                Assert.Equal(new[] { data }, saved.Folders.Cast<ClientFolder>().Select(f => f.Name));

                Controller.State.Data = new ScheduleTaskStateData(saved, null);
                using (BackupTabView dialog = new BackupTabView())
                {
                    dialog.Show();
                    Application.DoEvents();
                    LocalSystemView view = DataTab(dialog);
                    view.rslLocal.GoToFolder(inner);
                    Assert.Equal(inner, view.rslLocal.GetSelectedPath());
                    Assert.True(((TreeView)view.rslLocal.Controls[0]).SelectedNode.Checked);
                }
            }
            finally
            {
                Controller.State.Name = string.Empty;
                Controller.State.Data = null;
                typeof(RemoteServiceSettings).GetField("serviceSettingsValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                service.Kill();
                service.WaitForExit();
                Directory.Delete(folder, true);
            }
        }

        private static ITasksManager Connect(string folder)
        {
            Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            Singleton<ServiceSettingsEngine>.Instance.Load();
            FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
            ITasksManager tasks = null;
            SchedulerTests.WaitUntil(() =>
            {
                try
                {
                    tasks = FactoryManager.Instance.RemoteObjectsFactory.TasksManager;
                    return tasks.IsTasksLoaded();
                }
                catch (Exception)
                {
                    return false;
                }
            });
            RemoteServiceSettings.Load();
            RemoteServiceSettings.Settings.PluginsReady = true;
            RemoteServiceSettings.Update();
            return tasks;
        }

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

        /// <summary>
        /// Enter in the backup wizard's name step does not go on with a blank name, but does with
        /// a name; the task dialog's OK saves no task with an empty name.
        /// </summary>
        [Fact]
        public void AnEmptyTaskNameIsRefusedByEnterInTheWizardAndByOkInTheDialog()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, SchedulerTests.NewFolder(), new ScheduleTasks { new ScheduleTask { TaskName = "named" } },
                    data => MainWindow.Show("home") && JobTests.ClickLink("BackupWizardLabel"),
                    data => JobTests.WizardButton("backup-start", "RW_NEXTBUTTON"),
                    data => Controller.ActiveView == "backup-profiles" && Enter(" "),
                    data =>
                    {
                        Assert.Equal("backup-profiles", Controller.ActiveView);
                        return Enter("docs");
                    },
                    data =>
                    {
                        Assert.Equal("backup-data", Controller.ActiveView);
                        Controller.WizardForm.Close();
                        return true;
                    },
                    data => MainWindow.Show("schedule") && Controller.MainForm.Controls.Find("NewTaskButton", true).Any(b => b.Visible),
                    data =>
                    {
                        MainWindow.Answer("BackupTabView", dialog =>
                        {
                            MainWindow.Controls(dialog).OfType<TextBox>().Single(t => t.Name == "TaskName").Text = string.Empty;
                            ((Button)dialog.AcceptButton).PerformClick();
                            ((Button)dialog.CancelButton).PerformClick();
                        });
                        return MainWindow.Click("NewTaskButton");
                    },
                    data =>
                    {
                        Assert.Equal(new[] { "named" }, FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetAllTaskNames());
                        return true;
                    });
            }
        }

        /// <summary>
        /// Types the name into the wizard's name step and presses Enter there: the key's messages
        /// are posted to the name box as the window system posts a key's.
        /// </summary>
        private static bool Enter(string name)
        {
            TextBox box = MainWindow.Controls(Controller.WizardForm).OfType<TextBox>().Single(t => t.Name == "tbxName");
            box.Text = name;
            box.Focus();
            Type message = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            MethodInfo post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI")
                .GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), message, typeof(IntPtr), typeof(IntPtr) }, null);
            foreach (int key in new[] { 0x0100, 0x0101 })
            {
                post.Invoke(null, new object[] { box.Handle, Enum.ToObject(message, key), (IntPtr)(int)Keys.Return, IntPtr.Zero });
            }
            return true;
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

        private static void Run(System.Action<string, ITasksManager> test)
        {
            string folder = SchedulerTests.NewFolder();
            Process service = SchedulerTests.StartService(folder, SchedulerTests.FreePort());
            try
            {
                test(folder, Connect(folder));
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
