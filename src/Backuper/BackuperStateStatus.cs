namespace DalnoVan.Backuper
{
    /// <summary>
    /// The outcome of a job.
    /// </summary>
    public enum BackuperStateStatus
    {
        Passed,
        Error
    }
}
