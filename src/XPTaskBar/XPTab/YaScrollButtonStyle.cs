namespace DalnoVan.XPTaskBar.XPTab
{
    /// <summary>
    /// Look of the buttons that a <see cref="YaTabControl"/> shows when its tabs do not fit.
    /// </summary>
    public enum YaScrollButtonStyle
    {
        /// <summary>Square buttons with a flat frame.</summary>
        Flat,
        /// <summary>Narrow buttons without a frame.</summary>
        Narrow
    }
}
