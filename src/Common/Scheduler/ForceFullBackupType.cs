namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// Whether the plugins' backups (Exchange, SQL Server) are made full.
    /// </summary>
    public enum ForceFullBackupType
    {
        Auto,
        ForceFullBackup,
        ForceNoFullBackup
    }
}
