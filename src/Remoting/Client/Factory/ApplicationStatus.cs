using DalnoVan.Entities;
using DalnoVan.Known.Objects.Framework;

namespace DalnoVan.Remoting.Client.Factory
{
    /// <summary>
    /// What the client may do now: the backup service's status (read from the service on each
    /// access; all false while the service does not answer) and the deletion the client itself runs.
    /// </summary>
    public class ApplicationStatus : IAppStatus
    {
        public static readonly ApplicationStatus Instance = new ApplicationStatus();

        private bool isDeleting;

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
                    return new AppStatus();
                }
            }
        }

        /// <summary>
        /// Whether the service reaches the backup server.
        /// </summary>
        public bool IsStatusOnline
        {
            get { return Service.IsStatusOnline; }
        }

        public bool IsProcessingBackupOrRestore
        {
            get { return Service.IsProcessingBackupOrRestore; }
        }

        public bool IsBackuping
        {
            get { IAppStatus s = Service; return s.IsProcessingBackupOrRestore && s.IsBackuping; }
        }

        public bool IsRestoring
        {
            get { IAppStatus s = Service; return s.IsProcessingBackupOrRestore && !s.IsBackuping; }
        }

        /// <summary>
        /// True while the service deletes, or while the client has set it for its own deletion.
        /// </summary>
        public bool IsDeleting
        {
            get { return isDeleting || Service.IsDeleting; }
            set { isDeleting = value; }
        }

        public bool CanBackup
        {
            get { IAppStatus s = Service; return s.IsStatusOnline && !s.IsProcessingBackupOrRestore; }
        }

        public bool CanRestore
        {
            get { IAppStatus s = Service; return s.IsStatusOnline && !s.IsProcessingBackupOrRestore && !s.IsDeleting && !isDeleting; }
        }
    }
}
