/*
 * Every logging call and queue operation goes straight to the service's ILogging at the given URL,
 * synchronously. Logging from here therefore costs a round trip and fails when the service cannot
 * be reached. LogQueueChanged is the one remote event passed on; other event names are ignored.
 */
using System;
using System.Collections.Generic;
using DalnoVan.Known.Objects;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Forwards to the service's log and raises its LogQueueChanged here.
    /// </summary>
    public class LoggingProxy : RemoteProxy, ILogging
    {
        private readonly ILogging remote;

        public LoggingProxy(string url) : base(url)
        {
            remote = (ILogging)Activator.GetObject(typeof(ILogging), url);
        }

        public void LogError(string message, Exception exception)
        {
            remote.LogError(message, exception);
        }

        public void LogError(Exception exception)
        {
            remote.LogError(exception);
        }

        public void LogWarning(string message, Exception exception)
        {
            remote.LogWarning(message, exception);
        }

        public void LogInformation(string message)
        {
            remote.LogInformation(message);
        }

        public List<LogEvent> GetItems()
        {
            return remote.GetItems();
        }

        public void RemoveLog(LogEvent logEvent)
        {
            remote.RemoveLog(logEvent);
        }

        public void Save()
        {
            remote.Save();
        }

        /// <summary>
        /// Named in full because a bare Action would mean System.Action, which comes in with the
        /// System import.
        /// </summary>
        public event DalnoVan.Known.Objects.Framework.Action LogQueueChanged;

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            // Copied to a local so that an unsubscribe between the check and the call cannot leave
            // it null.
            DalnoVan.Known.Objects.Framework.Action handler = LogQueueChanged;
            if (eventName == "LogQueueChanged" && handler != null)
            {
                handler();
            }
        }
    }
}
