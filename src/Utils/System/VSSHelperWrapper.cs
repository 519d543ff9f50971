using DalnoVan.VSS.Wrappers;

namespace DalnoVan.Utils.System
{
    /// <summary>
    /// The process's one client of the shadow copy wrapper.
    /// </summary>
    public static class VSSHelperWrapper
    {
        private static readonly VssClient vssClient = new VssClient();

        public static VssClient VSSClient
        {
            get { return vssClient; }
        }
    }
}
