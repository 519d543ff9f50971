using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Scheduler;
using DalnoVan.Forms;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources.Constants.Language;
using Microsoft.CSharp;
using Xunit;

namespace OnlineBackupClient.Tests
{
    /// <summary>Jobs of the main window, each from the client's start.</summary>
    [Collection("OnlineBackupService")]
    public class JobTests
    {
        /// <summary>
        /// Closing the main window while Home shows a backup's progress asks whether to exit; OK
        /// ends the client by itself, and the service keeps running.
        /// </summary>
        [Fact]
        public void CloseAnsweredOkEndsTheClientAndLeavesTheServiceRunning()
        {
            string folder = MainWindow.NewFolder();
            string docs = Directory.CreateDirectory(Path.Combine(folder, "docs")).FullName;
            for (int i = 0; i < 500; i++)
            {
                File.WriteAllBytes(Path.Combine(docs, i + ".bin"), new byte[60000]);
            }
            ScheduleTask task = new ScheduleTask { TaskName = "docs" };
            task.Folders.Add(docs);
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, folder, new ScheduleTasks { task },
                    data =>
                    {
                        RemoteBackup.Instance.StartBackup("docs");
                        return true;
                    },
                    data => MainWindow.Find<Label>("FileProgressLabel").Text.Contains(".bin"),
                    data =>
                    {
                        MainWindow.Answer("MessageBoxForm", "OK");
                        Controller.MainForm.Close();
                        Assert.Empty(Application.OpenForms);
                        Assert.Equal(ServiceControllerStatus.Running, Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService").Status);
                        return true;
                    },
                    MainWindow.EndsByItself);
            }
        }

        [Fact]
        public void TaskDeletedInTheTaskListIsGoneFromTheServicesTasks()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, MainWindow.NewFolder(), new ScheduleTasks { new ScheduleTask { TaskName = "old" } },
                    data => MainWindow.Show("schedule") && MainWindow.Find<ListView>("TasksView").Items.Count == 1,
                    data => (MainWindow.Find<ListView>("TasksView").Items[0].Selected = true) && MainWindow.Find<Button>("DeleteTaskButton").Enabled,
                    data =>
                    {
                        MainWindow.Answer("MessageBoxForm", "Yes");
                        return MainWindow.Click("DeleteTaskButton");
                    },
                    data => FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetAllTaskNames().Length == 0);
            }
        }

        /// <summary>
        /// A newer client in the update folder, accepted when offered, stands in place of the
        /// client's exe beside the service, and the client ends so that the new one can start.
        /// </summary>
        [Fact]
        public void AcceptedUpdatePutsTheNewClientBesideTheServiceAndEndsTheClient()
        {
            string folder = MainWindow.NewFolder();
            string updates = Directory.CreateDirectory(Path.Combine(folder, "Updates")).FullName;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(updates, "OnlineBackupClient.exe") },
                "[assembly: System.Reflection.AssemblyVersion(\"99.0.0.0\")] static class Program { static void Main() { } }");
            Assert.Empty(results.Errors);
            byte[] update = File.ReadAllBytes(results.PathToAssembly);
            // The service stand-in installs beside its exe: the tests' own folder, put back after.
            string client = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineBackupClient.exe");
            string kept = Path.GetTempFileName();
            File.Copy(client, kept, true);
            // The test stands in for a running ClientStarter (Mono's named events stay in one
            // process, so a started one would wait for ever).
            using (new EventWaitHandle(false, EventResetMode.ManualReset, @"Global\ClientStarterEvent"))
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                try
                {
                    MainWindow.Run(server, folder, new ScheduleTasks(),
                        data =>
                        {
                            MainWindow.Answer("AutomaticUpdateDlg", dialog => ((Button)dialog.Controls.Find("_btnOk", true)[0]).PerformClick());
                            return true;
                        },
                        MainWindow.EndsByItself);
                    // Its bytes: Mono answers the name of an assembly path it has loaded from memory.
                    Assert.Equal(update, File.ReadAllBytes(client));
                }
                finally
                {
                    // A new file: the test's process still maps the old one.
                    File.Delete(client);
                    File.Copy(kept, client);
                    File.Delete(kept);
                }
            }
        }

        /// <summary>A provider's message dropped into the service's Messages folder shows on Home.</summary>
        [Fact]
        public void ProvidersMessageIsShownOnHome()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, MainWindow.NewFolder(), new ScheduleTasks(),
                    data =>
                    {
                        File.WriteAllText(Path.Combine(data, "Messages", "offer.txt"), "Your storage grows to 10 GB\nhttps://www.example.com/offer\n");
                        return MainWindow.Show("home");
                    },
                    data => Controller.MainForm.Controls.Find("lblInfoMessageBox", true).Any(l => l.Visible && l.Text.StartsWith("Your storage grows to 10 GB")));
            }
        }

        /// <summary>Clicks the main window's link with the left mouse button, as a user does.</summary>
        internal static bool ClickLink(string name)
        {
            LinkLabel link = MainWindow.Find<LinkLabel>(name);
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, link.Width / 2, link.Height / 2, 0);
            // Later: a link may open a modal wizard, which the next steps go through.
            link.BeginInvoke((MethodInvoker)delegate
            {
                foreach (string raise in new[] { "OnMouseDown", "OnMouseUp" })
                {
                    typeof(Control).GetMethod(raise, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { click });
                }
            });
            return true;
        }

        /// <summary>Clicks the wizard's button of that text once the wizard shows the view.</summary>
        internal static bool WizardButton(string view, string textKey)
        {
            Button button = Controller.ActiveView != view ? null : MainWindow.Controls(Controller.WizardForm).OfType<Button>()
                .FirstOrDefault(b => b.Visible && b.Enabled && b.Text == ResourceStrings.GetString(textKey));
            if (button != null)
            {
                button.PerformClick();
            }
            return button != null;
        }
    }
}
