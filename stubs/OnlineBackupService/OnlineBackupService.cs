// Stand-in for the local backup service "OnlineBackupService", a Windows service that is not in this
// repository: hosts the objects behind DalnoVan.Remoting.Client.Interfaces over .NET Remoting (TCP on
// 127.0.0.1, ServiceSettings.ServicePort) and keeps its files in the data folder (ONLINEBACKUP_DATA,
// else the client application data folder).
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.ServiceProcess;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Facade;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Utils.System;

namespace OnlineBackupService
{
    internal class OnlineBackupService : ServiceBase
    {
        private TcpChannel channel;
        private AccountInfoManager accountInfoManager;

        private static void Main()
        {
            ServiceBase.Run(new OnlineBackupService { ServiceName = "OnlineBackupService" });
        }

        internal static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("ONLINEBACKUP_DATA");
                return string.IsNullOrEmpty(folder) ? Win32.GetClientApplicationData() : folder;
            }
        }

        protected override void OnStart(string[] args)
        {
            string folder = DataFolder;
            Directory.CreateDirectory(folder);
            Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;

            IDictionary properties = new Hashtable();
            properties["name"] = "OnlineBackupService";
            properties["port"] = Singleton<ServiceSettingsEngine>.Instance.Settings.ServicePort;
            properties["bindTo"] = "127.0.0.1";
            properties["machineName"] = "127.0.0.1";
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
            channel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider);
            ChannelServices.RegisterChannel(channel, false);

            Logging logging = new Logging(Path.Combine(folder, "Logs.xml"));
            AppStatusManager appStatus = new AppStatusManager(Path.Combine(folder, "AppStatus.xml"));
            ProgressManager progress = new ProgressManager();
            StatusMessages messages = new StatusMessages();
            GuiServiceCommunication gui = new GuiServiceCommunication();
            Reporting reporting = new Reporting(Path.Combine(folder, "Reports.xml"));
            TasksManager tasks = new TasksManager(Path.Combine(folder, "Tasks.dat"));
            Backuper backuper = new Backuper(tasks, Path.Combine(folder, "BackupState.xml"), progress, messages, appStatus, gui, logging, reporting);
            SettingsManager settingsManager = new SettingsManager();
            accountInfoManager = new AccountInfoManager();
            settingsManager.ServiceSettingsChanged += (old, settings) => accountInfoManager.Refresh();
            backuper.BackupFinished += accountInfoManager.Refresh;
            System.Threading.ThreadPool.QueueUserWorkItem(delegate { accountInfoManager.Refresh(); });
            RemotingServices.Marshal(settingsManager, typeof(ISettingsManager).Name);
            RemotingServices.Marshal(logging, typeof(ILogging).Name);
            RemotingServices.Marshal(backuper, typeof(IBackuper).Name);
            RemotingServices.Marshal(appStatus, typeof(IAppStatusManager).Name);
            RemotingServices.Marshal(accountInfoManager, typeof(IAccountInfoManager).Name);
            RemotingServices.Marshal(new EMailService(Path.Combine(folder, "Outbox")), typeof(IEMailService).Name);
            RemotingServices.Marshal(reporting, typeof(IReporting).Name);
            RemotingServices.Marshal(new MessageNotificationManager(Path.Combine(folder, "Messages")), typeof(IMessageNotificationManager).Name);
            RemotingServices.Marshal(tasks, typeof(ITasksManager).Name);
            RemotingServices.Marshal(progress, typeof(IProgressManager).Name);
            RemotingServices.Marshal(gui, typeof(IGuiServiceCommunication).Name);
            RemotingServices.Marshal(new ClientCommunication(messages, backuper), typeof(IClientCommunication).Name);
            RemotingServices.Marshal(new SoftwareUpdater(Path.Combine(folder, "SkippedVersion.txt")), typeof(ISoftwareUpdater).Name);
            RemotingServices.Marshal(new TreeViewLoader(), typeof(ITreeViewLoader).Name);
        }

        /// <summary>
        /// WatchSettings: reads ServiceSettings.xml again and, with it, the account info.
        /// </summary>
        protected override void OnCustomCommand(int command)
        {
            if (command == ServiceCommands.WatchSettings)
            {
                Singleton<ServiceSettingsEngine>.Instance.Load();
                accountInfoManager.Refresh();
            }
        }

        protected override void OnStop()
        {
            ChannelServices.UnregisterChannel(channel);
        }
    }
}
