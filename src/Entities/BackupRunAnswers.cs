namespace DalnoVan.Entities
{
    /// <summary>
    /// The user's answer when a scheduled backup task missed its time: none given, run it now,
    /// or skip it until its next scheduled time.
    /// </summary>
    public enum BackupRunAnswers
    {
        None,
        RunNow,
        Skip
    }
}
