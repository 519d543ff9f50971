using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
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
        private static readonly object channelSync = new object();
        private static bool channelRegistered;

        private readonly int port;
        private readonly object sync = new object();
        private SettingsManagerProxy settingsManager;
        private ILogging logging;
        private IBackuper backuper;

        public RemoteObjectsFatoryImpl()
        {
            port = Singleton<ServiceSettingsEngine>.Instance.Settings.ServicePort;
            RegisterChannel();
        }

        /// <summary>
        /// One TCP channel per process; its server side (any free port) takes the service's event calls.
        /// </summary>
        private static void RegisterChannel()
        {
            lock (channelSync)
            {
                if (channelRegistered)
                {
                    return;
                }
                IDictionary properties = new Hashtable();
                properties["name"] = "OnlineBackupClient";
                properties["port"] = 0;
                properties["bindTo"] = "127.0.0.1";
                properties["machineName"] = "127.0.0.1";
                BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
                ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);
                channelRegistered = true;
            }
        }

        private string Url(Type contract)
        {
            return "tcp://127.0.0.1:" + port + "/" + contract.Name;
        }

        public ISettingsManager SettingsManager
        {
            get
            {
                lock (sync)
                {
                    if (settingsManager == null)
                    {
                        SettingsManagerProxy proxy = new SettingsManagerProxy(Url(typeof(ISettingsManager)));
                        Singleton<FactoryManager>.Instance.CFManager.Register(proxy);
                        settingsManager = proxy;
                    }
                    return settingsManager;
                }
            }
        }

        public ILogging Logging
        {
            get
            {
                lock (sync)
                {
                    return logging ?? (logging = (ILogging)Activator.GetObject(typeof(ILogging), Url(typeof(ILogging))));
                }
            }
        }

        public IBackuper Backuper
        {
            get
            {
                lock (sync)
                {
                    return backuper ?? (backuper = (IBackuper)Activator.GetObject(typeof(IBackuper), Url(typeof(IBackuper))));
                }
            }
        }
    }
}
