using System.Collections;

namespace DalnoVan.Common
{
    /// <summary>
    /// The service's side of the client's status polling.
    /// </summary>
    public interface IClientCommunication
    {
        /// <summary>
        /// Hands out the status messages queued since the last call: their modes and, by index,
        /// their data. count numbers the client's calls.
        /// </summary>
        void GetStatus(ref string[] modes, ref ArrayList list, int count);

        /// <summary>
        /// What the service is doing: "idle", or the mode of the running job ("backup").
        /// </summary>
        string ServiceState { get; }

        /// <summary>
        /// Starts the backup of the named task.
        /// </summary>
        void BackupTask(string task);
    }
}
