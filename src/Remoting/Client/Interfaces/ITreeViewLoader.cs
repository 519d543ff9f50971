using DalnoVan.ResourceModel;

namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// Reads the resource trees of backups for the client's views.
    /// </summary>
    public interface ITreeViewLoader
    {
        /// <summary>
        /// The mailboxes of an imported local backup: path is the computer's folder of the backup below
        /// localBackupRoot (extracted from localBackupFile when that is a zip).
        /// </summary>
        ServerMAPIResources GetMapiResourcesLocal(string path, string localBackupRoot, string localBackupFile);
    }
}
