using DalnoVan.Entities;
using DalnoVan.Known.Objects.Framework;

namespace DalnoVan.Remoting.Client.Factory
{
    /// <summary>
    /// What the client may do now, from the backup service's status (read from the service on each
    /// access) and the deletion the client itself runs.
    /// </summary>
    public class ApplicationStatus
    {
        public static readonly ApplicationStatus Instance = new ApplicationStatus();

        private bool isDeleting;

        /// <summary>
        /// The service's status, or null while the service does not answer.
        /// </summary>
        private static IAppStatus Service
        {
            get
            {
                try
                {
                    return Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AppStatusManager.AppStatus;
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }

        public bool IsStatusOnline
        {
            get { return Service != null; }
        }

        public bool IsProcessingBackupOrRestore
        {
            get { IAppStatus s = Service; return s != null && s.IsProcessingBackupOrRestore; }
        }

        public bool IsBackuping
        {
            get { IAppStatus s = Service; return s != null && s.IsProcessingBackupOrRestore && s.IsBackuping; }
        }

        public bool IsRestoring
        {
            get { IAppStatus s = Service; return s != null && s.IsProcessingBackupOrRestore && !s.IsBackuping; }
        }

        /// <summary>
        /// True while the service deletes, or while the client has set it for its own deletion.
        /// </summary>
        public bool IsDeleting
        {
            get { IAppStatus s = Service; return isDeleting || (s != null && s.IsDeleting); }
            set { isDeleting = value; }
        }

        public bool CanBackup
        {
            get { IAppStatus s = Service; return s != null && !s.IsProcessingBackupOrRestore; }
        }

        public bool CanRestore
        {
            get { IAppStatus s = Service; return s != null && !s.IsProcessingBackupOrRestore && !s.IsDeleting && !isDeleting; }
        }
    }
}
