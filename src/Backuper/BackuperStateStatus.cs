namespace DalnoVan.Backuper
{
    /// <summary>
    /// The outcome of a job: passed, passed with files left out (Warning), failed, or cancelled by
    /// the user.
    /// </summary>
    public enum BackuperStateStatus
    {
        Passed,
        Error,
        Warning,
        Cancelled
    }
}
