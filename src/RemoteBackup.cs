/*
 * Holds the remote backuper proxy, taken once from the factory manager singleton when the class is
 * first used, and hands that same instance to every caller.
 */
using DalnoVan.Common;
using DalnoVan.Diagnostics;
using DalnoVan.Utils;
using DalnoVan.Utils.IO;
using DalnoVan.Entities;

namespace DalnoVan
{
    public class RemoteBackup
    {
        private static DalnoVan.Remoting.Client.Interfaces.IBackuper backuper;
      
        /// <summary>
        /// An exception here surfaces as TypeInitializationException on any later use of
        /// RemoteBackup.
        /// </summary>
        static RemoteBackup()
        {
            backuper = DalnoVan.Known.Objects.Framework.Singleton<DalnoVan.Remoting.Client.Factory.FactoryManager>.Instance.RemoteObjectsFactory.Backuper;
        }

        public static DalnoVan.Remoting.Client.Interfaces.IBackuper Instance
        {
            get
            {
                return backuper;
            }
        }
    }
}
