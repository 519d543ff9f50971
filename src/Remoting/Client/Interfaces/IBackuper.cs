namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// The service's backup and restore engine.
    /// </summary>
    public interface IBackuper
    {
    }
}
