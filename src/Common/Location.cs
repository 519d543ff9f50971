namespace DalnoVan.Common
{
    /// <summary>
    /// Where a restore writes the files.
    /// </summary>
    public enum Location
    {
        /// <summary>The restore directory of the settings, in a folder named after the date.</summary>
        DEFAULT,
        /// <summary>Where the files were backed up from.</summary>
        ORIGINAL,
        /// <summary>A folder the user chose.</summary>
        ALTERNATIVE,
        /// <summary>A folder the files are downloaded to, e.g. the desktop.</summary>
        Folder
    }
}
