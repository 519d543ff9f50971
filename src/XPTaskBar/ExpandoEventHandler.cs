namespace DalnoVan.XPTaskBar
{
    /// <summary>
    /// Handles a change of an <see cref="Expando"/>'s state.
    /// </summary>
    public delegate void ExpandoEventHandler(ExpandoEventArgs e);
}
