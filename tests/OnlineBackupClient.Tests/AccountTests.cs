using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Forms;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.ResourceModel;
using DalnoVan.Explorer;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class AccountTests
    {
        /// <summary>
        /// The backup wizard opened from Home's link on an account of 1 KB: a folder of 2 KB ticked
        /// in its data step brings the warning that the account is too small, whose "don't show
        /// again" is kept in ClientSettings.xml; Finish saves the new task with the folder and its
        /// default schedule.
        /// </summary>
        [Fact]
        public void BackupWizardFromHomeSavesTheNewTaskAndWarnsWhenItsDataExceedTheQuota()
        {
            string folder = MainWindow.NewFolder();
            // Data holds one file of 2048 bytes, twice the 1 KB quota, so ticking Data alone is
            // enough to raise the too-small warning.
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "Data")).FullName, "report.doc"), new byte[2048]);
            // The quota attribute is spliced in just before the language attribute of the shared
            // accounts text.
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts.Replace("language=", "quota='0.001' language=")))
            {
                MainWindow.Run(server, folder, new ScheduleTasks(),
                    data => MainWindow.Show("home") && JobTests.ClickLink("BackupWizardLabel"),
                    data => JobTests.WizardButton("backup-start", "RW_NEXTBUTTON"),
                    data => JobTests.WizardButton("backup-profiles", "RW_NEXTBUTTON"),
                    data =>
                    {
                        // The first visible explorer on the wizard form is taken, and the step
                        // gives false until the data page shows one.
                        DalnoVanExplorer explorer = MainWindow.Controls(Controller.WizardForm).OfType<DalnoVanExplorer>().FirstOrDefault(v => v.Visible);
                        if (Controller.ActiveView != "backup-data" || explorer == null)
                        {
                            return false;
                        }
                        // Navigating selects the Data node in the explorer's tree, its first
                        // control, which the next line ticks.
                        explorer.GoToFolder(Path.Combine(data, "Data"));
                        ((TreeView)explorer.Controls[0]).SelectedNode.Checked = true;
                        // The warning's handler is set up before Next is clicked: it ticks "never
                        // show" and confirms, so the wizard can go past the data page.
                        MainWindow.Answer("AccountToSmallWarningDlg", dialog =>
                        {
                            ((CheckBox)dialog.Controls.Find("checkBoxNeverShow", true)[0]).Checked = true;
                            ((Button)dialog.Controls.Find("btnOK", true)[0]).PerformClick();
                        });
                        return JobTests.WizardButton("backup-data", "RW_NEXTBUTTON");
                    },
                    data => !ClientSettingsEngine.Instance.Settings.ShowAcountTooSmallWarning && JobTests.WizardButton("backup-schedule", "RW_FINISHBUTTON"),
                    data =>
                    {
                        ITasksManager tasks = FactoryManager.Instance.RemoteObjectsFactory.TasksManager;
                        // The task list stays empty until Finish has saved the task, so the step
                        // waits on it; Single then requires exactly one task.
                        if (tasks.GetAllTaskNames().Length == 0)
                        {
                            return false;
                        }
                        ScheduleTask saved = tasks.GetTaskByName(tasks.GetAllTaskNames().Single());
                        Assert.Equal(new[] { Path.Combine(data, "Data") }, saved.Folders.Cast<ClientFolder>().Select(f => f.Name));
                        // NextStart must fall within 16 minutes from now, which bounds the default
                        // schedule a new task gets.
                        Assert.InRange(saved.NextStart(), DateTime.Now, DateTime.Now.AddMinutes(16));
                        // The file itself is read, so the choice must have been written to disk
                        // and not only held in memory.
                        Assert.Contains("<ShowAcountTooSmallWarning>false<", File.ReadAllText(Path.Combine(data, "ClientSettings.xml")));
                        return true;
                    });
            }
        }
    }
}
