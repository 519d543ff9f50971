namespace DalnoVan.Entities.Progress
{
    /// <summary>
    /// The kind of job the service is running.
    /// </summary>
    public enum ActionType
    {
        NoActive,
        Backup,
        Restore,
        Deleting
    }
}
