namespace DalnoVan.Backuper
{
    /// <summary>
    /// The kind of resource a file of a job holds.
    /// </summary>
    public enum ResourceFileType
    {
        File,
        SQL
    }
}
