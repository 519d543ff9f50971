using System.Threading;

namespace DalnoVan.Common
{
    /// <summary>
    /// The client's background threads, kept so that one runs at a time and exit can stop them.
    /// </summary>
    public static class AppConstants
    {
        public static Thread InitAppThread;

        public static Thread InitPluginsThread;

        public static Thread CheckOnlineStatusThread;
    }
}
