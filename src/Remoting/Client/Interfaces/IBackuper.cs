using DalnoVan.Backuper;

namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// The service's backup and restore engine.
    /// </summary>
    public interface IBackuper
    {
        /// <summary>
        /// Starts the backup of the named task unless a job is running.
        /// </summary>
        void StartBackup(string taskName);

        /// <summary>
        /// Stops the running job after the file under way.
        /// </summary>
        void CancelProcess(BackuperCancelReason reason);
    }
}
