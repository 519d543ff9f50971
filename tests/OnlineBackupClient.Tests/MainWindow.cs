using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DalnoVan;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Facade;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Service.Communication;

namespace OnlineBackupClient.Tests
{
    /// <summary>
    /// The one start-up of the tests: the service's settings in a data folder, the service stand-in
    /// started through the service controller, and the client run as Bootstrap runs it, in an
    /// AppDomain of its own (so the client's singletons start afresh). Once the client shows a
    /// window, the steps run in turn on its thread between its messages, each again until it
    /// returns true (two minutes at most; the client ends within ten); they get the data folder.
    /// </summary>
    internal static class MainWindow
    {
        internal static readonly string Accounts = "<accounts><account userName='demo' password='demo' accountType='1' userProfile='HomeUser' language='EN'>"
            + "<computer id='1' name='" + Environment.MachineName + "' /></account></accounts>";

        internal const string Demo = "<UserName>demo</UserName><Password>demo</Password><SecretKey>secret1</SecretKey>";

        /// <summary>
        /// A client run with the arguments, as the first copy unless Second; After runs here once
        /// it ended, while the service still runs.
        /// </summary>
        internal sealed class Client
        {
            internal string[] Arguments = new string[0];
            internal bool Second;
            internal System.Action After;
        }

        /// <summary>The main window on the account demo, with the tasks, the data folder removed afterwards.</summary>
        internal static void Run(BAWebServiceStandIn server, string folder, ScheduleTasks tasks, params Func<string, bool>[] steps)
        {
            Run(server, folder, tasks, Demo, new[] { new Client() }, steps);
        }

        /// <summary>
        /// Runs each client in turn on the one service, the steps in the last; the service's
        /// settings have the account (the inner XML of Account; none: null).
        /// </summary>
        internal static void Run(BAWebServiceStandIn server, string folder, ScheduleTasks tasks, string account, Client[] clients, params Func<string, bool>[] steps)
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ClientSettings.xml"), Path.Combine(folder, "ClientSettings.xml"), true);
            Settings(folder, server, account);
            using (FileStream stream = File.Create(Path.Combine(folder, "Tasks.dat")))
            {
                new BinaryFormatter().Serialize(stream, tasks);
            }
            // Mono fails on the client settings' generic engine made first in a second AppDomain.
            Singleton<ClientSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            string failure = null;
            try
            {
                using (Service())
                {
                    foreach (Client client in clients)
                    {
                        AppDomain domain = AppDomain.CreateDomain("client", null, AppDomain.CurrentDomain.SetupInformation);
                        Runner runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                        Func<string, bool>[] own = client == clients.Last() ? steps : new Func<string, bool>[0];
                        failure = "the client did not end in ten minutes";
                        Thread run = new Thread(delegate()
                        {
                            try
                            {
                                failure = runner.Run(folder, client.Arguments, !client.Second, own);
                            }
                            catch (Exception ex)
                            {
                                failure = ex.ToString();
                            }
                        }) { IsBackground = true };
                        run.Start();
                        // A client held up for good is left in its AppDomain.
                        if (run.Join(TimeSpan.FromMinutes(10)))
                        {
                            // The calls the service was making to the client end before its AppDomain goes.
                            Thread.Sleep(2000);
                            AppDomain.Unload(domain);
                        }
                        if (failure != null)
                        {
                            throw new Exception(failure);
                        }
                        client.After?.Invoke();
                    }
                }
            }
            catch (System.ServiceProcess.TimeoutException) when (failure != null)
            {
                throw new Exception(failure);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Writes the service's settings into the folder: a free port, the server's address, the
        /// account (the inner XML of Account; none: null), updates from folder/Updates, restores to
        /// folder/Restore, and the given nodes (name, value, ...); the service controller and this
        /// side's settings point at it.
        /// </summary>
        internal static void Settings(string folder, BAWebServiceStandIn server, string account, params string[] nodes)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"));
            xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = FreePort().ToString();
            if (server != null)
            {
                xml.SelectSingleNode("/ServiceSettings/webref").InnerText = server.ServerUrl + "/DalnoVanServices/BAWebService.asmx";
            }
            if (account != null)
            {
                xml.SelectSingleNode("/ServiceSettings/Account").InnerXml = account;
            }
            xml.SelectSingleNode("/ServiceSettings/UpdateFolder").InnerText = Path.Combine(folder, "Updates");
            xml.SelectSingleNode("/ServiceSettings/RestoreDirectory").InnerText = Path.Combine(folder, "Restore");
            for (int i = 0; i < nodes.Length; i += 2)
            {
                (xml.SelectSingleNode("/ServiceSettings/" + nodes[i]) ?? xml.DocumentElement.AppendChild(xml.CreateElement(nodes[i]))).InnerText = nodes[i + 1];
            }
            xml.Save(Path.Combine(folder, "ServiceSettings.xml"));
            Environment.SetEnvironmentVariable("ONLINEBACKUP_DATA", folder);
            Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            Singleton<ServiceSettingsEngine>.Instance.Load();
        }

        /// <summary>Starts the service stand-in through the service controller on the last settings; Dispose stops it.</summary>
        internal static IDisposable Service()
        {
            ServiceController service = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
            service.Start();
            Stopping stopping = new Stopping { Service = service };
            try
            {
                service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
            }
            catch
            {
                stopping.Dispose();
                throw;
            }
            return stopping;
        }

        private sealed class Stopping : IDisposable
        {
            internal ServiceController Service;

            public void Dispose()
            {
                Service.Stop();
                Service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
            }
        }

        internal static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "obc-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Waits until the condition holds, 30 seconds at most, running the calling thread's messages and idle work (Mono's DoEvents raises no Idle).</summary>
        internal static void WaitUntil(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    throw new System.TimeoutException("timed out");
                }
                Application.DoEvents();
                Application.RaiseIdle(EventArgs.Empty);
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Clicks the button of that text on the first window of that type to be shown.
        /// </summary>
        internal static void Answer(string formType, string button)
        {
            Answer(formType, form => Controls(form).OfType<Button>().First(b => b.Text == button).PerformClick());
        }

        private static string answerFailure;

        /// <summary>
        /// Answers the first window of that type to be shown, also while a modal dialog runs; the
        /// answer's failure fails the run.
        /// </summary>
        internal static void Answer(string formType, Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formType && f.Visible);
                if (form != null)
                {
                    timer.Dispose();
                    try
                    {
                        answer(form);
                    }
                    catch (Exception ex)
                    {
                        answerFailure = answerFailure ?? ex.ToString();
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Shows the view, as its link in the main window does.
        /// </summary>
        internal static bool Show(string view)
        {
            Controller.GoTo(view);
            return true;
        }

        /// <summary>
        /// Clicks the main window's link of the view's task.
        /// </summary>
        internal static bool Link(string view)
        {
            LinkLabel link = Controls(Controller.MainForm).OfType<LinkLabel>().First(l => l.Tag is Task && ((Task)l.Tag).View == view);
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            return true;
        }

        internal static bool Click(string button)
        {
            Find<Button>(button).PerformClick();
            return true;
        }

        internal static IEnumerable<Control> Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        /// <summary>
        /// The control of that name that the main window shows.
        /// </summary>
        internal static T Find<T>(string name) where T : Control
        {
            return Controller.MainForm.Controls.Find(name, true).OfType<T>().First(c => c.Visible);
        }

        /// <summary>The last step of a run whose client ends by itself: it fails when the client does not.</summary>
        internal static bool EndsByItself(string data)
        {
            return false;
        }

        private sealed class Runner : MarshalByRefObject
        {
            /// <summary>
            /// Does in its AppDomain what Bootstrap.Start does once the service runs, then runs the
            /// client with the arguments; returns the steps' failure, if any.
            /// </summary>
            public string Run(string folder, string[] arguments, bool firstInstance, Func<string, bool>[] steps)
            {
                bool window = true;
                string failure = null;
                int step = 0;
                bool busy = false;
                bool jobSeen = false;
                DateTime busySince = DateTime.UtcNow;
                DateTime end = DateTime.UtcNow.AddMinutes(2);
                System.Windows.Forms.Timer timer = null;
                EventHandler tick = delegate
                {
                    if (busy || !(window ? Controller.MainForm.Visible : Application.OpenForms.Cast<Form>().Any(f => f.Visible)))
                    {
                        return;
                    }
                    busy = true;
                    try
                    {
                        if (step == steps.Length)
                        {
                        }
                        else if (steps[step](folder))
                        {
                            step++;
                            end = DateTime.UtcNow.AddMinutes(2);
                        }
                        else if (DateTime.UtcNow > end)
                        {
                            throw new System.TimeoutException("step " + step + " timed out");
                        }
                    }
                    catch (Exception ex)
                    {
                        failure = ex.ToString();
                    }
                    busy = false;
                    failure = failure ?? answerFailure;
                    // The window closes only once no job runs and the progress panel that followed
                    // a job has let it go (its Cancel is then off): closed before, it would wait for
                    // the panel, which waits for it.
                    bool processing = BackupService.Instance.IsProcessing
                        || FactoryManager.Instance.RemoteObjectsFactory.AppStatusManager.AppStatus.IsProcessingBackupOrRestore;
                    jobSeen |= processing;
                    if (processing || step < steps.Length)
                    {
                        busySince = DateTime.UtcNow;
                    }
                    if (failure == null && step == steps.Length && DateTime.UtcNow > end)
                    {
                        failure = "the job did not end";
                    }
                    // A second without a job lets the job's last notices reach the panel.
                    if (failure != null || (DateTime.UtcNow - busySince > TimeSpan.FromSeconds(1)
                        && (!jobSeen || !Controller.MainForm.Controls.Find("btnCancelBackup", true)[0].Enabled)))
                    {
                        timer.Dispose();
                        // Closed, the window hides (no question); the end of the loop lets RunClient exit.
                        Singleton<ClientSettingsEngine>.Instance.Settings.MinimizeToTray = true;
                        Application.ExitThread();
                    }
                };
                EventHandler idle = null;
                idle = delegate
                {
                    Application.Idle -= idle;
                    timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += tick;
                    timer.Start();
                };
                // A thread of its own, which also makes the client's first forms, as Bootstrap's one
                // thread does: the client names its main thread.
                Thread client = new Thread(delegate()
                {
                    Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
                    Singleton<ServiceSettingsEngine>.Instance.Load();
                    Singleton<ClientSettingsEngine>.Instance.SettingsLocation = () => () => folder;
                    Singleton<ClientSettingsEngine>.Instance.Load();
                    FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                    ServiceSettings settings = RemoteServiceSettings.Settings;
                    CommunicationService.InitCommunicationService(settings.Account.UserName, settings.Account.Password,
                        settings.ServiceTimeOut, settings.webref, settings.TrackLogsFolder, settings.TrackServerResponse);
                    Bootstrap.SplashForm = new SplashFormProviderService();
                    typeof(Bootstrap).GetProperty("FirstInstance").GetSetMethod(true).Invoke(null, new object[] { firstInstance });
                    // Help shows only its message, a client without an account the introductory
                    // wizard; otherwise the steps wait for the main window.
                    window = !arguments.Contains("/help") && !arguments.Contains("/?") && !settings.StartedWithoutAccountName;
                    Application.Idle += idle;
                    try
                    {
                        typeof(Bootstrap).GetMethod("RunClient", BindingFlags.NonPublic | BindingFlags.Static)
                            .Invoke(null, new object[] { new List<string>(arguments) });
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex.ToString();
                    }
                });
                client.SetApartmentState(ApartmentState.STA);
                client.Start();
                client.Join();
                if (failure == null && step < steps.Length
                    && !(step == steps.Length - 1 && steps[step].Method == new Func<string, bool>(EndsByItself).Method))
                {
                    failure = "the client ended before step " + step;
                }
                // The client's start-up thread ends before its AppDomain goes.
                AppConstants.InitAppThread?.Join(TimeSpan.FromSeconds(30));
                return failure;
            }
        }
    }
}
