using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Facade;
using DalnoVan.Facade.Dialogs;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Service.Communication;
using Xunit;

namespace OnlineBackupClient.Tests
{
    /// <summary>
    /// The client run from Bootstrap's command line, with the server stand-in (account anna, whose
    /// computer DEMO-PC holds one file) and the service stand-in started through the controller
    /// (one task, Documents, due tomorrow at 10:00). What the user does and sees is driven on the
    /// client's UI thread; the active view is the one shown in the main form.
    /// </summary>
    [Collection("OnlineBackupService")]
    public class MainWindowTests
    {
        [Fact]
        public void StartShowsTheMainWindowWithHomeAndTheAccount()
        {
            Run<StartRun>();
        }

        private sealed class StartRun : ClientRun
        {
            protected override IEnumerable<bool> Drive()
            {
                while (!MainWindowUp() || Text(MainForm, "AccountInfoUser") != "anna")
                    yield return false;
                Assert.Equal("Online Backup", MainForm.Text);
                Assert.Equal("home", Controller.ActiveView);
                Assert.Equal("Documents: " + DateTime.Today.AddDays(1).AddHours(10), Text(MainForm, "lblNextDateTime"));
            }
        }

        [Fact]
        public void HelpArgumentShowsTheHelpMessageAndNoMainWindow()
        {
            Run<HelpArgumentRun>("/help");
        }

        private sealed class HelpArgumentRun : ClientRun
        {
            protected override IEnumerable<bool> Drive()
            {
                Form box;
                while ((box = OpenForm(ResourceStrings.GetString("CONSOLE_HELP_CAPTION"))) == null)
                    yield return false;
                Assert.Contains("/task", MessageText(box));
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is BAMainForm && f.Visible);
                box.DialogResult = DialogResult.OK;
            }
        }

        [Fact]
        public void DebugWindowArgumentAddsTheDebugWindowListingTheServicesMessages()
        {
            Run<DebugWindowRun>("/debugWindow");
        }

        private sealed class DebugWindowRun : ClientRun
        {
            protected override IEnumerable<bool> Drive()
            {
                while (!MainWindowUp())
                    yield return false;
                Form debug = Application.OpenForms.OfType<TestCompleteExtraInfo>().Single();
                Assert.True(debug.Visible);
                RemoteBackup.Instance.StartBackup("Documents");
                ListBox messages = (ListBox)debug.Controls.Find("messages", true)[0];
                while (!messages.Items.Cast<string>().Any(m => m.EndsWith("backup-finished: Documents")))
                    yield return false;
                Assert.Contains(messages.Items.Cast<string>(), m => m.EndsWith("backup-started: Documents"));
            }
        }

        [Fact]
        public void HelpAndAboutLinksShowTheSupportContactsAndTheVersion()
        {
            Run<HelpAndAboutRun>();
        }

        private sealed class HelpAndAboutRun : ClientRun
        {
            protected override IEnumerable<bool> Drive()
            {
                while (!MainWindowUp())
                    yield return false;
                ClickTask("help");
                Assert.Equal("help", Controller.ActiveView);
                Assert.Equal("support@example.com", Text(MainForm, "lnkSupportContactMail"));
                Assert.Equal("https://www.example.com", Text(MainForm, "lnkSupportHome"));
                ClickTask("about");
                Assert.Equal("about", Controller.ActiveView);
                Assert.Equal(Application.ProductVersion, Text(MainForm, "lblVersion"));
            }
        }

        [Fact]
        public void RetentionChangedInOnlineStorageIsHeldByTheServer()
        {
            string files = Run<RetentionRun>();
            Assert.Contains("retention=\"45\"", files);
        }

        private sealed class RetentionRun : ClientRun
        {
            protected override IEnumerable<bool> Drive()
            {
                while (!MainWindowUp())
                    yield return false;
                ClickTask("remote");
                ListView list = (ListView)MainForm.Controls.Find("FilesView", true)[0];
                while (list.Items.Count == 0)
                    yield return false;
                list.Focus();
                list.Items.Cast<ListViewItem>().Single(i => i.Text == "DEMO-PC").Selected = true;
                Button more = (Button)MainForm.Controls.Find("btnMore", true)[0];
                while (!more.Enabled)
                    yield return false;
                ToolStripItem alter = more.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == ResourceStrings.GetString("ALTERRETENTIONBUTTON"));
                MainForm.BeginInvoke((MethodInvoker)alter.PerformClick);
                RetentionAlterDlg dialog;
                while ((dialog = Application.OpenForms.OfType<RetentionAlterDlg>().SingleOrDefault()) == null)
                    yield return false;
                Assert.Equal(30, dialog.RetentionValue);
                ((NumericUpDown)dialog.Controls.Find("updnRetention", true)[0]).Value = 45;
                ((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick();
                Form sure;
                while ((sure = OpenForm(ResourceStrings.GetString("RETENTIONALTERDLG_TITLE"))) == null || sure == dialog)
                    yield return false;
                Assert.Contains("45", MessageText(sure));
                sure.DialogResult = DialogResult.Yes;
                while (!File.ReadAllText(ServerFiles).Contains("retention="))
                    yield return false;
            }
        }

        /// <summary>
        /// Runs the client in an AppDomain of its own with the stand-ins; gives the server's record
        /// of DEMO-PC's files as the client left it.
        /// </summary>
        private static string Run<TRun>(params string[] arguments) where TRun : ClientRun
        {
            BAWebServiceStandIn server = new BAWebServiceStandIn(
                "<accounts><account userName='anna' password='secret' accountType='1' userProfile='HomeUser' language='EN'><computer id='1' name='DEMO-PC'/></account></accounts>");
            string files = Path.Combine(server.DataFolder, "anna", "DEMO-PC.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(files));
            File.WriteAllText(files, "<files><file path='C_ROOT\\Documents\\letter.txt'><version number='1' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-03-01T09:00:00Z' size='37'/></file></files>");
            string folder = OptionsTests.ServiceFolder(server, "secret", null);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ClientSettings.xml"), Path.Combine(folder, "ClientSettings.xml"));

            ServiceController controller = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
            AppDomain domain = AppDomain.CreateDomain("client", null, AppDomain.CurrentDomain.SetupInformation);
            bool exited = false;
            try
            {
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                ClientRun run = (ClientRun)domain.CreateInstanceAndUnwrap(typeof(TRun).Assembly.FullName, typeof(TRun).FullName);
                string failure = "The client did not exit.";
                Thread client = new Thread(() => failure = run.Run(folder, files, arguments)) { IsBackground = true };
                client.Start();
                exited = client.Join(TimeSpan.FromMinutes(3));
                if (failure != null)
                {
                    throw new Xunit.Sdk.XunitException(failure);
                }
                return File.ReadAllText(files);
            }
            finally
            {
                controller.Stop();
                controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                if (exited)
                {
                    AppDomain.Unload(domain);
                }
                server.Dispose();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// In the client's AppDomain, on a main thread of its own: does what Bootstrap.Start does
        /// once the service runs, adds the task, then runs Bootstrap.RunClient with the arguments while a timer steps Drive on
        /// the UI thread (each yield waits 100 ms); when Drive ends the client exits. Gives the
        /// first failure, or null.
        /// </summary>
        private abstract class ClientRun : MarshalByRefObject
        {
            protected string ServerFiles;

            public string Run(string folder, string serverFiles, string[] arguments)
            {
                string failure = null;
                Thread main = new Thread(() => failure = RunOnMainThread(folder, serverFiles, arguments));
                main.SetApartmentState(ApartmentState.STA);
                main.IsBackground = true;
                main.Start();
                main.Join();
                return failure;
            }

            private string RunOnMainThread(string folder, string serverFiles, string[] arguments)
            {
                ServerFiles = serverFiles;
                Singleton<ClientSettingsEngine>.Instance.SettingsLocation = () => () => folder;
                Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
                Singleton<ServiceSettingsEngine>.Instance.Load();
                FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                ServiceSettings settings = RemoteServiceSettings.Settings;
                CommunicationService.InitCommunicationService(settings.Account.UserName, settings.Account.Password,
                    settings.ServiceTimeOut, settings.webref, settings.TrackLogsFolder, settings.TrackServerResponse);
                Bootstrap.SplashForm = new SplashFormProviderService();
                ScheduleTask task = new ScheduleTask { TaskName = "Documents" };
                task.RealScheduler = new Once { RunOnceDate = DateTime.Today.AddDays(1), StartHour = 10 };
                FactoryManager.Instance.RemoteObjectsFactory.TasksManager.AddOrUpdateTask(task, string.Empty);

                string failure = null;
                IEnumerator<bool> steps = Drive().GetEnumerator();
                DateTime deadline = DateTime.Now.AddSeconds(90);
                bool stepping = false, ended = false;
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += delegate
                {
                    if (stepping)
                        return;
                    stepping = true;
                    try
                    {
                        if (DateTime.Now > deadline)
                            throw new System.TimeoutException("The client did not get there in time.");
                        if (!ended && steps.MoveNext())
                            return;
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex.ToString();
                    }
                    finally
                    {
                        stepping = false;
                    }
                    ended = true;
                    // Dialogs still open are cancelled first; the client exits once none is left.
                    List<Form> dialogs = Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList();
                    dialogs.FindAll(f => f.DialogResult == DialogResult.None).ForEach(f => f.DialogResult = DialogResult.Cancel);
                    if (dialogs.Count == 0)
                    {
                        timer.Stop();
                        BAApplication.Exit(true);
                    }
                };
                timer.Start();
                typeof(Bootstrap).GetProperty("FirstInstance").GetSetMethod(true).Invoke(null, new object[] { true });
                typeof(Bootstrap).GetMethod("RunClient", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { new List<string>(arguments) });
                timer.Dispose();
                AppConstants.InitAppThread.Join();
                return failure;
            }

            protected abstract IEnumerable<bool> Drive();

            protected static Form MainForm
            {
                get { return Controller.MainForm; }
            }

            protected static bool MainWindowUp()
            {
                return Application.OpenForms.OfType<BAMainForm>().Any(f => f.Visible) && Controller.ActiveView != null;
            }

            protected static string Text(Control parent, string name)
            {
                Control[] found = parent.Controls.Find(name, true);
                return found.Length == 0 ? null : found[0].Text;
            }

            protected static Form OpenForm(string caption)
            {
                return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Text == caption);
            }

            /// <summary>The message of a message box: Mono's draws it, keeping it in a field.</summary>
            protected static string MessageText(Form box)
            {
                FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                return field == null ? box.Controls.Cast<Control>().Aggregate(string.Empty, (all, c) => all + c.Text) : (string)field.GetValue(box);
            }

            /// <summary>Clicks the main form's link of the view's task.</summary>
            protected static void ClickTask(string view)
            {
                LinkLabel link = MainForm.Controls.Find("CommonTasks", true)[0].Controls.OfType<LinkLabel>().Single(l => ((Task)l.Tag).View == view);
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            }
        }
    }
}
