using System.Collections.Generic;

namespace DalnoVan.Interfaces
{
    /// <summary>
    /// Keeps a list of observers and passes each notification to all of them, in the order they attached.
    /// </summary>
    public class Subject : INotifier
    {
        private readonly List<IObserver> observers = new List<IObserver>();
        private readonly string name;

        public Subject(string name)
        {
            this.name = name;
        }

        public void Attach(IObserver observer)
        {
            lock (observers)
            {
                observers.Add(observer);
            }
        }

        public void Detach(IObserver observer)
        {
            lock (observers)
            {
                observers.Remove(observer);
            }
        }

        public void Notify(string mode, object data)
        {
            IObserver[] current;
            lock (observers)
            {
                current = observers.ToArray();
            }
            // An observer may detach itself while it is notified.
            foreach (IObserver observer in current)
            {
                observer.Update(this, mode, data);
            }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
