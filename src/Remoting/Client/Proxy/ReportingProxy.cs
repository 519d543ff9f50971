/*
 * Client-side IReporting: GetItems is forwarded to a remote IReporting object for the same url.
 * Remote events reaching OnRemoteEvent under the name ReportItemAdded are raised here, with their
 * first argument cast to ReportEvent.
 */
using System;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Reporter;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Forwards to the service's reports and raises its ReportItemAdded here.
    /// </summary>
    public class ReportingProxy : RemoteProxy, IReporting
    {
        private readonly IReporting remote;

        public ReportingProxy(string url) : base(url)
        {
            // Activator.GetObject only builds a transparent proxy, so nothing reaches the service
            // until GetItems is called.
            remote = (IReporting)Activator.GetObject(typeof(IReporting), url);
        }

        public ReportEvents GetItems()
        {
            return remote.GetItems();
        }

        public event ReportItemAddedHandler ReportItemAdded;

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            ReportItemAddedHandler handler = ReportItemAdded;
            if (eventName == "ReportItemAdded" && handler != null)
            {
                handler((ReportEvent)arguments[0]);
            }
        }
    }
}
