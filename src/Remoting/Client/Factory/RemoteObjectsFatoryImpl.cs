/*
 * The constructor reads the port once and makes sure the process's client channel exists. Each
 * property then creates its object lazily under one lock and caches it in a field. Interfaces with
 * events go through Proxy, which wraps the reference in a RemoteProxy subclass and registers it
 * with CFManager. Interfaces without events go through Remote and hand out the bare remoting
 * reference.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Remoting.Client.Proxy;

namespace DalnoVan.Remoting.Client.Factory
{
    /// <summary>
    /// Reaches the service's objects over .NET Remoting (TCP on 127.0.0.1, the port of
    /// ServiceSettings.ServicePort); each object's URI is its interface's name.
    /// </summary>
    public class RemoteObjectsFatoryImpl : IRemoteObjectsFactory
    {
        /// <summary>
        /// Static because the channel belongs to the whole process, while sync guards only this
        /// instance's fields.
        /// </summary>
        private static readonly object channelSync = new object();

        private readonly int port;
        private readonly object sync = new object();
        private SettingsManagerProxy settingsManager;
        private AppStatusManagerProxy appStatusManager;
        private LoggingProxy logging;
        private IBackuper backuper;
        private AccountInfoManagerProxy accountInfoManager;
        private SoftwareUpdaterProxy softwareUpdater;
        private EMailServiceProxy eMailService;
        private IProgressManager progressManager;
        private GuiServiceCommunicationProxy guiServiceCommunication;
        private IClientCommunication clientCommunication;
        private ReportingProxy reporting;
        private MessageNotificationManagerProxy messageNotificationManager;
        private TasksManagerProxy tasksManager;
        private ITreeViewLoader treeViewLoader;

        public RemoteObjectsFatoryImpl()
        {
            // Read once, so a later change of ServicePort does not reach an existing factory.
            port = Singleton<ServiceSettingsEngine>.Instance.Settings.ServicePort;
            // Registered before any property can be read, so the channel exists for every
            // reference this factory makes.
            RegisterChannel();
        }

        /// <summary>
        /// One TCP channel per process (again after CloseAllRemoteConnections); its server side (any
        /// free port) takes the service's event calls.
        /// </summary>
        private static void RegisterChannel()
        {
            lock (channelSync)
            {
                // Looking the channel up by name makes repeated construction a no-op, so all
                // factories share one channel.
                if (ChannelServices.GetChannel("OnlineBackupClient") != null)
                {
                    return;
                }
                IDictionary properties = new Hashtable();
                properties["name"] = "OnlineBackupClient";
                // Port 0 lets the system pick a free port for the listening side.
                properties["port"] = 0;
                properties["bindTo"] = "127.0.0.1";
                properties["machineName"] = "127.0.0.1";
                BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                // Full lets incoming calls on this channel carry object references and delegates,
                // which the Low level rejects.
                serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
                // The false argument registers the channel without remoting's security option.
                ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);
            }
        }

        private string Url(Type contract)
        {
            return "tcp://127.0.0.1:" + port + "/" + contract.Name;
        }

        /// <summary>
        /// The proxy in the field, made and registered with CFManager on first use.
        /// </summary>
        private TProxy Proxy<TContract, TProxy>(ref TProxy field, Func<string, TProxy> create) where TProxy : RemoteProxy
        {
            lock (sync)
            {
                // Under the lock only the first caller creates the proxy; later callers, even
                // concurrent ones, get the same one. If create or Register throws, the field stays
                // null and the next read tries again.
                if (field == null)
                {
                    TProxy proxy = create(Url(typeof(TContract)));
                    // Registration comes before the field is set, so a proxy is handed out only
                    // once CFManager holds it.
                    Singleton<FactoryManager>.Instance.CFManager.Register(proxy);
                    field = proxy;
                }
                return field;
            }
        }

        /// <summary>
        /// The remote object itself, for an interface without events.
        /// </summary>
        private T Remote<T>(ref T field) where T : class
        {
            lock (sync)
            {
                // Activator.GetObject builds the transparent proxy without contacting the service.
                // An unreachable service therefore shows up only at the first member call.
                return field ?? (field = (T)Activator.GetObject(typeof(T), Url(typeof(T))));
            }
        }

        public ISettingsManager SettingsManager
        {
            get { return Proxy<ISettingsManager, SettingsManagerProxy>(ref settingsManager, url => new SettingsManagerProxy(url)); }
        }

        public IAppStatusManager AppStatusManager
        {
            get { return Proxy<IAppStatusManager, AppStatusManagerProxy>(ref appStatusManager, url => new AppStatusManagerProxy(url)); }
        }

        public ILogging Logging
        {
            get { return Proxy<ILogging, LoggingProxy>(ref logging, url => new LoggingProxy(url)); }
        }

        /// <summary>
        /// Backuper, ProgressManager, ClientCommunication and TreeViewLoader go through Remote, so
        /// they are neither wrapped nor registered with CFManager.
        /// </summary>
        public IBackuper Backuper
        {
            get { return Remote(ref backuper); }
        }

        public IAccountInfoManager AccountInfoManager
        {
            get { return Proxy<IAccountInfoManager, AccountInfoManagerProxy>(ref accountInfoManager, url => new AccountInfoManagerProxy(url)); }
        }

        public IEMailService EMailService
        {
            get { return Proxy<IEMailService, EMailServiceProxy>(ref eMailService, url => new EMailServiceProxy(url)); }
        }

        public ISoftwareUpdater SoftwareUpdater
        {
            get { return Proxy<ISoftwareUpdater, SoftwareUpdaterProxy>(ref softwareUpdater, url => new SoftwareUpdaterProxy(url)); }
        }

        public IProgressManager ProgressManager
        {
            get { return Remote(ref progressManager); }
        }

        public IGuiServiceCommunication GuiServiceCommunication
        {
            get { return Proxy<IGuiServiceCommunication, GuiServiceCommunicationProxy>(ref guiServiceCommunication, url => new GuiServiceCommunicationProxy(url)); }
        }

        public IClientCommunication ClientCommunication
        {
            get { return Remote(ref clientCommunication); }
        }

        public IReporting Reporting
        {
            get { return Proxy<IReporting, ReportingProxy>(ref reporting, url => new ReportingProxy(url)); }
        }

        public IMessageNotificationManager MessageNotificationManager
        {
            get { return Proxy<IMessageNotificationManager, MessageNotificationManagerProxy>(ref messageNotificationManager, url => new MessageNotificationManagerProxy(url)); }
        }

        public ITasksManager TasksManager
        {
            get { return Proxy<ITasksManager, TasksManagerProxy>(ref tasksManager, url => new TasksManagerProxy(url)); }
        }

        public ITreeViewLoader TreeViewLoader
        {
            get { return Remote(ref treeViewLoader); }
        }
    }
}
