using DalnoVan.Known.Objects.Framework;

namespace DalnoVan.Remoting.Client.Factory
{
    /// <summary>
    /// Holds the factory of the service's objects and the client objects registered with the service.
    /// </summary>
    public class FactoryManager
    {
        private readonly ClientFactoryManager cfManager = new ClientFactoryManager();

        private FactoryManager()
        {
        }

        public static FactoryManager Instance
        {
            get { return Singleton<FactoryManager>.Instance; }
        }

        public IRemoteObjectsFactory RemoteObjectsFactory { get; set; }

        public ClientFactoryManager CFManager
        {
            get { return cfManager; }
        }
    }
}
