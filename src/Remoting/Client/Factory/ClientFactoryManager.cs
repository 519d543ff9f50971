using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using DalnoVan.Remoting.Client.Proxy;

namespace DalnoVan.Remoting.Client.Factory
{
    /// <summary>
    /// The proxies whose event sinks are registered with the service.
    /// </summary>
    public class ClientFactoryManager
    {
        private readonly List<RemoteProxy> proxies = new List<RemoteProxy>();

        /// <summary>
        /// Subscribes the proxy and keeps it; a failed subscription throws and keeps nothing.
        /// </summary>
        internal void Register(RemoteProxy proxy)
        {
            proxy.Subscribe();
            lock (proxies)
            {
                proxies.Add(proxy);
            }
        }

        /// <summary>
        /// Registers every sink with the service again, as after a service restart.
        /// </summary>
        public void RegistrateRemoteClientObjectsOnServer()
        {
            lock (proxies)
            {
                foreach (RemoteProxy proxy in proxies)
                {
                    proxy.Subscribe();
                }
            }
        }

        /// <summary>
        /// Takes every sink back from the service; a service that is gone has none to take back.
        /// </summary>
        public void UnsubscribeFromService()
        {
            lock (proxies)
            {
                foreach (RemoteProxy proxy in proxies)
                {
                    try
                    {
                        proxy.Unsubscribe();
                    }
                    catch (Exception e) when (e is SocketException || e is RemotingException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Closes the client's remoting channel, so no more calls go to or come from the service.
        /// </summary>
        public void CloseAllRemoteConnections()
        {
            IChannel channel = ChannelServices.GetChannel("OnlineBackupClient");
            if (channel != null)
            {
                ChannelServices.UnregisterChannel(channel);
            }
        }
    }
}
