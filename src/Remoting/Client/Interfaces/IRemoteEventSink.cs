namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// A client object that the service calls to raise an event of a remote object in the client.
    /// </summary>
    public interface IRemoteEventSink
    {
        void Raise(string eventName, object[] arguments);
    }

    /// <summary>
    /// A remote object whose events reach the sinks registered with it.
    /// </summary>
    public interface IRemoteEventSource
    {
        void Subscribe(IRemoteEventSink sink);

        void Unsubscribe(IRemoteEventSink sink);
    }
}
