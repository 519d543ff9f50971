namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// Kind of a path ticked in the local view.
    /// </summary>
    public enum ResourceType
    {
        File,
        Folder
    }
}
