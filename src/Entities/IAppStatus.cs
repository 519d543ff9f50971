namespace DalnoVan.Entities
{
    /// <summary>
    /// What the backup service is doing. Backup and restore share IsProcessingBackupOrRestore;
    /// IsBackuping tells them apart.
    /// </summary>
    public interface IAppStatus
    {
        bool IsProcessingBackupOrRestore { get; }

        bool IsBackuping { get; }

        bool IsDeleting { get; }

        /// <summary>
        /// Whether the service reaches the backup server.
        /// </summary>
        bool IsStatusOnline { get; }
    }
}
