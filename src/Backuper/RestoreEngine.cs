using DalnoVan.ResourceModel;

namespace DalnoVan.Backuper
{
    /// <summary>
    /// What the client needs to know of a restore before it asks the service for it.
    /// </summary>
    public static class RestoreEngine
    {
        /// <summary>
        /// An Exchange 2010 database: stored right in its server's folder ("\MSExchange\SERVER\db.edb"),
        /// where older versions keep a storage group folder between.
        /// </summary>
        public static bool IsExchange2010(Resource resource)
        {
            ServerFile file = resource as ServerFile;
            if (file == null)
            {
                return false;
            }
            string[] folders = file.Directory.Trim('\\').Split('\\');
            return folders.Length == 2 && folders[0] == "MSExchange";
        }
    }
}
