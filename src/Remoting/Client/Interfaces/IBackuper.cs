using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Remoting.Client.Interfaces
{
    using Resources = DalnoVan.ResourceModel.Resources;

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

        /// <summary>Restores the task's files in the background; rootNodeName names an imported local backup's root.</summary>
        void StartRestore(RestoreTask task, string rootNodeName);

        /// <summary>Deletes the versions the criteria select from the resources on the server, in the background.</summary>
        void StartDelete(Resources resources, string rootNodeName, DeleteCriteria criteria);

        /// <summary>Sets the retention (days, 0 = permanent) of the files below the resources, in the background.</summary>
        void StartAlterRetention(Resources resources, string rootNodeName, int retentionValue);
    }
}
