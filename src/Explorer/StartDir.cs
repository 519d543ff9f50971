namespace DalnoVan.Explorer
{
    /// <summary>
    /// Where the explorer's tree starts when it is (re)loaded.
    /// </summary>
    public enum StartDir
    {
        /// <summary>The computer: its drives and the plugins' resources.</summary>
        Root
    }
}
