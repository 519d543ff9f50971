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
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Utils.System;

namespace OnlineBackupService
{
    internal class OnlineBackupService : ServiceBase
    {
        private TcpChannel channel;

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

            RemotingServices.Marshal(new SettingsManager(), typeof(ISettingsManager).Name);
            Logging logging = new Logging(Path.Combine(folder, "Logs.xml"));
            RemotingServices.Marshal(logging, typeof(ILogging).Name);
            RemotingServices.Marshal(new Backuper(logging), typeof(IBackuper).Name);
            RemotingServices.Marshal(new AppStatusManager(Path.Combine(folder, "AppStatus.xml")), typeof(IAppStatusManager).Name);
            RemotingServices.Marshal(new AccountInfoManager(), typeof(IAccountInfoManager).Name);
            RemotingServices.Marshal(new EMailService(Path.Combine(folder, "Outbox")), typeof(IEMailService).Name);
            RemotingServices.Marshal(new Reporting(Path.Combine(folder, "Reports.xml")), typeof(IReporting).Name);
            RemotingServices.Marshal(new MessageNotificationManager(Path.Combine(folder, "Messages")), typeof(IMessageNotificationManager).Name);
            RemotingServices.Marshal(new TasksManager(Path.Combine(folder, "Tasks.dat")), typeof(ITasksManager).Name);
        }

        protected override void OnStop()
        {
            ChannelServices.UnregisterChannel(channel);
        }
    }
}
