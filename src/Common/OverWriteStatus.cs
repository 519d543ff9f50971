namespace DalnoVan.Common
{
    /// <summary>
    /// What happens to a file that already exists where a restore puts it: the rule chosen before
    /// the restore (Skip, Rename, Overwrite, Ask), or the user's answer when asked (Yes, No).
    /// </summary>
    public enum OverWriteStatus
    {
        Ask,
        Skip,
        Rename,
        Overwrite,
        Yes,
        No,
        /// <summary>Restore as a new file next to the existing one.</summary>
        NEW = Rename,
        /// <summary>Existing files may be overwritten.</summary>
        OVERWRITE_ALLOW = Overwrite
    }
}
