namespace DalnoVan.Utils.Update
{
    /// <summary>
    /// Stage of a software update: the new version is being downloaded, or it is ready to be
    /// installed.
    /// </summary>
    public enum UpdateStatus
    {
        Downloading,
        Done
    }
}
