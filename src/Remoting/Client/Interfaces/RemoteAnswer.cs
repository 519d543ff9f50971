using System;
using System.Threading;

namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// The service's side of a question raised through a client sink: the client gives the
    /// answer back by calling Give on it.
    /// </summary>
    public class RemoteAnswer : MarshalByRefObject
    {
        private readonly ManualResetEvent given = new ManualResetEvent(false);
        private object value;

        public void Give(object answer)
        {
            value = answer;
            given.Set();
        }

        /// <summary>
        /// The answer, or fallback when none came within the timeout.
        /// </summary>
        public object Wait(TimeSpan timeout, object fallback)
        {
            return given.WaitOne(timeout) ? value : fallback;
        }
    }
}
