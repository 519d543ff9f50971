namespace DalnoVan.Common
{
    /// <summary>
    /// How a restored database (SQL Server, Exchange, mailbox) is put back: not at all (files only),
    /// into the original one, or into a new one named RestoreTask.NewDatabaseName.
    /// </summary>
    public enum PluginRestoreMethod
    {
        NOTHING,
        ORIGINAL,
        NEW
    }
}
