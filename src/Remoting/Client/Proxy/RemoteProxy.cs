using System;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Client side of a remote object with events: the service raises them through a sink that
    /// lives in this process, so no delegate crosses the process boundary.
    /// </summary>
    public abstract class RemoteProxy
    {
        private readonly IRemoteEventSource source;
        private readonly EventSink sink;

        protected RemoteProxy(string url)
        {
            source = (IRemoteEventSource)Activator.GetObject(typeof(IRemoteEventSource), url);
            sink = new EventSink(this);
        }

        /// <summary>
        /// Registers the sink with the remote object; needed again after the service restarted.
        /// </summary>
        public void Subscribe()
        {
            source.Subscribe(sink);
        }

        /// <summary>
        /// Takes the sink back from the remote object.
        /// </summary>
        public void Unsubscribe()
        {
            source.Unsubscribe(sink);
        }

        protected abstract void OnRemoteEvent(string eventName, object[] arguments);

        private class EventSink : MarshalByRefObject, IRemoteEventSink
        {
            private readonly RemoteProxy proxy;

            public EventSink(RemoteProxy proxy)
            {
                this.proxy = proxy;
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }

            public void Raise(string eventName, object[] arguments)
            {
                proxy.OnRemoteEvent(eventName, arguments);
            }
        }
    }
}
