namespace DalnoVan.Backuper
{
    /// <summary>
    /// Custom commands sent to the backup service through the service control manager (codes 128 to 255).
    /// </summary>
    public enum BackupCommands
    {
        AllowBackupProcess = 128,
        BackupCompleted = 129
    }
}
