namespace DalnoVan.Explorer
{
    /// <param name="status">Whether the selected node can be refreshed.</param>
    public delegate void RefreshStatusUpdatedHandler(object sender, bool status);
}
