/*
 * Forwards AppStatus and Refresh to the service's IAppStatusManager at the given URL, keeping no
 * local state. AppStatusChanged is raised when OnRemoteEvent receives that name, with the first
 * argument cast to IAppStatus; any other name is ignored.
 */
using System;
using DalnoVan.Entities;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Forwards to the service's status manager and raises its AppStatusChanged here.
    /// </summary>
    public class AppStatusManagerProxy : RemoteProxy, IAppStatusManager
    {
        private readonly IAppStatusManager remote;

        public AppStatusManagerProxy(string url) : base(url)
        {
            remote = (IAppStatusManager)Activator.GetObject(typeof(IAppStatusManager), url);
        }

        public IAppStatus AppStatus
        {
            get { return remote.AppStatus; }
        }

        public void Refresh()
        {
            remote.Refresh();
        }

        public event AppStatusChangedHandler AppStatusChanged;

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            // The local copy keeps a concurrent unsubscribe from nulling the delegate between the
            // check and the call.
            AppStatusChangedHandler handler = AppStatusChanged;
            if (eventName == "AppStatusChanged" && handler != null)
            {
                handler((IAppStatus)arguments[0]);
            }
        }
    }
}
