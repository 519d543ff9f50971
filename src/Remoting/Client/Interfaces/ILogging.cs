using System;
using System.Collections.Generic;
using DalnoVan.Known.Objects;

namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// The service's event log.
    /// </summary>
    public interface ILogging
    {
        void LogError(string message, Exception exception);

        void LogError(Exception exception);

        void LogWarning(string message, Exception exception);

        void LogInformation(string message);

        /// <summary>
        /// The logged events, oldest first.
        /// </summary>
        List<LogEvent> GetItems();

        /// <summary>
        /// Drops the event with the same date, severity and message; Save stores the change.
        /// </summary>
        void RemoveLog(LogEvent logEvent);

        void Save();

        /// <summary>
        /// Raised when an event was logged or the log was saved.
        /// </summary>
        event DalnoVan.Known.Objects.Framework.Action LogQueueChanged;
    }
}
