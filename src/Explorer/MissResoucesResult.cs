namespace DalnoVan.Explorer
{
    /// <summary>
    /// The user's answer on removing a task's files and folders that no longer exist.
    /// </summary>
    public enum MissResoucesResult
    {
        Ask,
        Delete,
        Decline
    }
}
