using System;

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
    }
}
