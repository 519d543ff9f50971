using DalnoVan.Entities;

namespace DalnoVan.Remoting.Client.Interfaces
{
    public delegate void AppStatusChangedHandler(IAppStatus newStatus);

    /// <summary>
    /// The backup service's status.
    /// </summary>
    public interface IAppStatusManager
    {
        IAppStatus AppStatus { get; }

        /// <summary>
        /// Makes the service take up its status again and raise AppStatusChanged with it.
        /// </summary>
        void Refresh();

        event AppStatusChangedHandler AppStatusChanged;
    }
}
