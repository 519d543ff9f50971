/*
 * Client-side ISettingsManager: Settings is not cached, so every get and every set is a call to
 * the remote settings manager at the url. The service's ServiceSettingsChanged event arrives
 * through OnRemoteEvent and is raised here with its two settings arguments.
 */
using System;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Forwards to the service's settings manager and raises its ServiceSettingsChanged here.
    /// </summary>
    public class SettingsManagerProxy : RemoteProxy, ISettingsManager
    {
        private readonly ISettingsManager remote;

        public SettingsManagerProxy(string url) : base(url)
        {
            remote = (ISettingsManager)Activator.GetObject(typeof(ISettingsManager), url);
        }

        public ServiceSettings Settings
        {
            get { return remote.Settings; }
            set { remote.Settings = value; }
        }

        public event ServiceSettingsChangedHandler ServiceSettingsChanged;

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            ServiceSettingsChangedHandler handler = ServiceSettingsChanged;
            if (eventName == "ServiceSettingsChanged" && handler != null)
            {
                // Both settings are passed on in the order the service sent them.
                handler((ServiceSettings)arguments[0], (ServiceSettings)arguments[1]);
            }
        }
    }
}
