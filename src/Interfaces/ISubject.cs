namespace DalnoVan.Interfaces
{
    /// <summary>
    /// A source of notifications that observers attach to.
    /// </summary>
    public interface ISubject
    {
        void Attach(IObserver observer);

        void Detach(IObserver observer);
    }

    /// <summary>
    /// Receives the notifications of the subjects it is attached to.
    /// </summary>
    public interface IObserver
    {
        void Update(ISubject subject, string mode, object data);
    }

    /// <summary>
    /// A subject that sends a notification to all its observers.
    /// </summary>
    public interface INotifier : ISubject
    {
        void Notify(string mode, object data);
    }
}
