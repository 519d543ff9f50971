namespace DalnoVan.Reporter
{
    /// <summary>
    /// The kind of run a report is about.
    /// </summary>
    public enum ReportType
    {
        Backup,
        Restore
    }
}
