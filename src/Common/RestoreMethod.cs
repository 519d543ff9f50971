namespace DalnoVan.Common
{
    /// <summary>
    /// Which version of each file a restore takes.
    /// </summary>
    public enum RestoreMethod
    {
        /// <summary>The newest version.</summary>
        LATEST,
        /// <summary>The newest version changed at or before RestoreTask.RestoreDate.</summary>
        BYDATE,
        /// <summary>The version of RestoreTask.RestoreFileVersion.</summary>
        VERSIONSPECIFIC
    }
}
