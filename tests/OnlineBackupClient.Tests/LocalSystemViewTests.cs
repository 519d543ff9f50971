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

        [Fact]
        public void BackupWizardSavesTheNewTaskWithTheFolderTickedInItsDataStepAndItsSchedule()
        {
            string folder = SchedulerTests.NewFolder();
            string data = Directory.CreateDirectory(Path.Combine(folder, "Data")).FullName;
            int port = SchedulerTests.FreePort();
            Process service = SchedulerTests.StartService(folder, port);
            try
            {
                ITasksManager tasks = Connect(folder);
                Controller.WizardForm.Show();
                Controller.GoTo("backup-start", "initialization", null);
                Click("RW_NEXTBUTTON");
                string name = ((TextBox)Field(Controller.GetViewInstance("backup-profiles"), "tbxName")).Text;
                Assert.Equal(tasks.CreateNewTaskName(), name);
                ((IWizardView)Controller.GetViewInstance("backup-profiles")).NextView();
                Assert.Equal("backup-data", Controller.ActiveView);

                LocalSystemView dataView = (LocalSystemView)Field(Controller.GetViewInstance("backup-data"), "dataView");
                dataView.rslLocal.GoToFolder(data);
                ((TreeView)dataView.rslLocal.Controls[0]).SelectedNode.Checked = true;
                ((IWizardView)Controller.GetViewInstance("backup-data")).NextView();
                Assert.Equal("backup-schedule", Controller.ActiveView);
                Assert.Equal(TaskValidationStatus.Correct, ((ScheduleTask)Controller.State.Data).RealScheduler.IsValid);
                Click("RW_FINISHBUTTON");

                ScheduleTask saved = tasks.GetTaskByName(name);
                Assert.Equal(new[] { data }, saved.Folders.Cast<ClientFolder>().Select(f => f.Name));
                Assert.InRange(saved.NextStart(), DateTime.Now, DateTime.Now.AddMinutes(16));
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

        /// <summary>Clicks the wizard page's button, which must be the wizard form's own control.</summary>
        private static void Click(string textKey)
        {
            Button button = Controller.WizardForm.Controls.Find("Views", false)[0].Controls.Cast<Control>()
                .SelectMany(Buttons).Single(b => b.Text == ResourceStrings.GetString(textKey));
            Assert.Same(Controller.WizardForm, button.FindForm());
            button.PerformClick();
        }

        private static System.Collections.Generic.IEnumerable<Button> Buttons(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(Buttons).Concat(control is Button ? new[] { (Button)control } : new Button[0]);
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        internal static ITasksManager Connect(string folder)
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
    }
}
