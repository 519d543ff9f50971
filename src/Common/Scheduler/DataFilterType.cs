namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// Which files a task takes: all, all except the filter's, or only the filter's.
    /// </summary>
    public enum DataFilterType
    {
        None,
        Exclude,
        Include
    }
}
