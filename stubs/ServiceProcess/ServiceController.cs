// Stand-in for System.ServiceProcess.ServiceController (Windows service control manager, which Mono
// lacks on Linux). Its one service, "OnlineBackupService", is OnlineBackupService.exe in the client's
// folder (the application base), started with mono; it is Running while it answers on the port in
// ServiceSettings.xml of the data folder (ONLINEBACKUP_DATA, else CommonApplicationData/OnlineBackupClient).
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Xml;

namespace System.ServiceProcess
{
    /// <summary>
    /// Controls the backup service process.
    /// </summary>
    public class ServiceController
    {
        private const string Name = "OnlineBackupService";
        private static readonly object channelSync = new object();
        private static bool channelRegistered;

        private Process process;
        private ServiceControllerStatus? status;

        private ServiceController()
        {
        }

        private static string ExePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Name + ".exe"); }
        }

        private static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("ONLINEBACKUP_DATA");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OnlineBackupClient")
                    : folder;
            }
        }

        /// <summary>
        /// The installed services: the backup service when its exe is present.
        /// </summary>
        public static ServiceController[] GetServices()
        {
            return File.Exists(ExePath) ? new[] { new ServiceController() } : new ServiceController[0];
        }

        public string DisplayName
        {
            get { return Name; }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (status == null)
                {
                    Refresh();
                }
                return status.Value;
            }
        }

        public void Refresh()
        {
            if (Control() != null)
            {
                status = ServiceControllerStatus.Running;
            }
            else
            {
                status = process != null && !process.HasExited ? ServiceControllerStatus.StartPending : ServiceControllerStatus.Stopped;
            }
        }

        public void Start()
        {
            Refresh();
            if (status != ServiceControllerStatus.Stopped)
            {
                throw new InvalidOperationException(Name + " is already started.");
            }
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + ExePath + "\"");
            info.UseShellExecute = false;
            info.WorkingDirectory = Path.GetDirectoryName(ExePath);
            process = Process.Start(info);
            status = ServiceControllerStatus.StartPending;
        }

        /// <summary>
        /// Asks the service to stop; a process this controller started is killed if it cannot be asked.
        /// </summary>
        public void Stop()
        {
            ServiceBase.ServiceControl control = Control();
            if (control != null)
            {
                try
                {
                    control.Stop();
                }
                catch (Exception)
                {
                    // The service may close the connection while it stops.
                }
            }
            else if (process != null && !process.HasExited)
            {
                process.Kill();
            }
            status = null;
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            Refresh();
            while (status != desiredStatus)
            {
                if (DateTime.UtcNow >= end)
                {
                    throw new TimeoutException(Name + " did not reach " + desiredStatus + ".");
                }
                Thread.Sleep(250);
                Refresh();
            }
        }

        public void ExecuteCommand(int command)
        {
            ServiceBase.ServiceControl control = Control();
            if (control == null)
            {
                throw new InvalidOperationException(Name + " is not running.");
            }
            control.ExecuteCommand(command);
        }

        /// <summary>
        /// The service's control object when the service answers on its port, else null.
        /// </summary>
        private static ServiceBase.ServiceControl Control()
        {
            try
            {
                XmlDocument settings = new XmlDocument();
                settings.Load(Path.Combine(DataFolder, "ServiceSettings.xml"));
                int port = int.Parse(settings.SelectSingleNode("/ServiceSettings/ServicePort").InnerText);
                RegisterChannel();
                ServiceBase.ServiceControl control = (ServiceBase.ServiceControl)Activator.GetObject(
                    typeof(ServiceBase.ServiceControl), "tcp://127.0.0.1:" + port + "/" + ServiceBase.ControlUri);
                control.Ping();
                return control;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static void RegisterChannel()
        {
            lock (channelSync)
            {
                if (!channelRegistered)
                {
                    ChannelServices.RegisterChannel(new TcpClientChannel(Name + "Controller", null), false);
                    channelRegistered = true;
                }
            }
        }
    }
}
