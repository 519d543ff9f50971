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
    /// Runs the client's main window as Bootstrap runs it without arguments, in an AppDomain of its
    /// own (so the client's singletons start afresh), with the service stand-in started through the
    /// service controller on a data folder holding the given tasks, and the server stand-in with
    /// account demo/demo; the data folder is removed afterwards. Once the window is shown, the steps run in turn on the window's thread
    /// between its messages, each again until it returns true (two minutes at most); they get the
    /// data folder.
    /// </summary>
    internal static class MainWindow
    {
        internal static readonly string Accounts = "<accounts><account userName='demo' password='demo' accountType='1' userProfile='HomeUser' language='EN'>"
            + "<computer id='1' name='" + Environment.MachineName + "' /></account></accounts>";

        internal static void Run(BAWebServiceStandIn server, string folder, ScheduleTasks tasks, params Func<string, bool>[] steps)
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ClientSettings.xml"), Path.Combine(folder, "ClientSettings.xml"), true);
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
            probe.Stop();
            xml.SelectSingleNode("/ServiceSettings/webref").InnerText = server.ServerUrl + "/DalnoVanServices/BAWebService.asmx";
            xml.SelectSingleNode("/ServiceSettings/Account").InnerXml = "<UserName>demo</UserName><Password>demo</Password><SecretKey>secret1</SecretKey>";
            xml.SelectSingleNode("/ServiceSettings/UpdateFolder").InnerText = Path.Combine(folder, "Updates");
            xml.Save(Path.Combine(folder, "ServiceSettings.xml"));
            using (FileStream stream = File.Create(Path.Combine(folder, "Tasks.dat")))
            {
                new BinaryFormatter().Serialize(stream, tasks);
            }
            Environment.SetEnvironmentVariable("ONLINEBACKUP_DATA", folder);
            Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            Singleton<ServiceSettingsEngine>.Instance.Load();
            ServiceController service = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
            service.Start();
            // Mono fails on the client settings' generic engine made first in a second AppDomain.
            Singleton<ClientSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            AppDomain domain = AppDomain.CreateDomain("client", null, AppDomain.CurrentDomain.SetupInformation);
            string failure = null;
            try
            {
                service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                Runner runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                failure = runner.Run(folder, steps);
                if (failure != null)
                {
                    throw new Exception(failure);
                }
            }
            finally
            {
                // The calls the service was making to the client end before its AppDomain goes.
                Thread.Sleep(2000);
                AppDomain.Unload(domain);
                service.Stop();
                try
                {
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                }
                catch (System.ServiceProcess.TimeoutException) when (failure != null)
                {
                }
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Clicks the button of that text on the first window of that type to be shown.
        /// </summary>
        internal static void Answer(string formType, string button)
        {
            Answer(formType, form => Controls(form).OfType<Button>().First(b => b.Text == button).PerformClick());
        }

        /// <summary>
        /// Answers the first window of that type to be shown, also while a modal dialog runs.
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
                    answer(form);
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

        private sealed class Runner : MarshalByRefObject
        {
            /// <summary>
            /// Does in its AppDomain what Bootstrap.Start does once the service runs, then runs the
            /// client; returns the steps' failure, if any.
            /// </summary>
            public string Run(string folder, Func<string, bool>[] steps)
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
                typeof(Bootstrap).GetProperty("FirstInstance").GetSetMethod(true).Invoke(null, new object[] { true });
                string failure = null;
                int step = 0;
                bool busy = false;
                bool jobSeen = false;
                DateTime busySince = DateTime.UtcNow;
                DateTime end = DateTime.UtcNow.AddMinutes(2);
                System.Windows.Forms.Timer timer = null;
                EventHandler tick = delegate
                {
                    if (busy || Controller.MainForm == null || !Controller.MainForm.Visible)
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
                // A thread of its own: the client names its main thread.
                Thread client = new Thread(delegate()
                {
                    Application.Idle += idle;
                    try
                    {
                        typeof(Bootstrap).GetMethod("RunClient", BindingFlags.NonPublic | BindingFlags.Static)
                            .Invoke(null, new object[] { new List<string>() });
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex.ToString();
                    }
                });
                client.SetApartmentState(ApartmentState.STA);
                client.Start();
                client.Join();
                return failure;
            }
        }
    }
}
