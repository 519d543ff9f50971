namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// What a filter item's content is: a folder path, a file type such as "*.tmp", or a path
    /// pattern such as "*\Temp\*".
    /// </summary>
    public enum FilterItemType
    {
        Folder,
        AnyExtension,
        PathPattern,
        /// <summary>A file name pattern, as a backup profile excludes it.</summary>
        NamePattern,
        /// <summary>A path that a backup profile excludes, with all it holds.</summary>
        Path
    }
}
