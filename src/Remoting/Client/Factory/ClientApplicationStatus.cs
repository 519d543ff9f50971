using DalnoVan.Entities;
using DalnoVan.Known.Objects.Framework;

namespace DalnoVan.Remoting.Client.Factory
{
    /// <summary>
    /// The backup service's status as the client sees it.
    /// </summary>
    public static class ClientApplicationStatus
    {
        public static IAppStatus Status
        {
            get { return Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AppStatusManager.AppStatus; }
        }
    }
}
