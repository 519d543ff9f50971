using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Diagnostics
{
    /// <summary>
    /// The service's log, as DalnoVan.Logging reaches it.
    /// </summary>
    public static class Logging
    {
        public static ILogging Instance
        {
            get { return DalnoVan.Logging.Instance; }
        }
    }
}
