using System.Collections.Generic;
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
    }
}
