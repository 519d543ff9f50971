namespace DalnoVan.Common
{
    /// <summary>
    /// How a local backup was imported for restore: unpacked from a file into a temporary folder,
    /// or read in place from a folder.
    /// </summary>
    public enum LocalRestoreSource
    {
        FileImport,
        ImportFolder
    }
}
