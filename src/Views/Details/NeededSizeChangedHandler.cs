namespace DalnoVan.Views.Details
{
    /// <summary>
    /// Tells the height, in pixels, that the details view needs.
    /// </summary>
    public delegate void NeededSizeChangedHandler(int neededSize);
}
