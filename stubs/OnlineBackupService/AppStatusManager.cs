// Part of the stand-in for the local backup service: its status, kept in AppStatus.xml and set by
// the jobs it runs.
using System.IO;
using System.Xml.Serialization;
using DalnoVan.Entities;
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    internal class AppStatusManager : RemoteObject, IAppStatusManager
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(AppStatus));
        private readonly object sync = new object();
        private readonly string path;
        private AppStatus status;

        public AppStatusManager(string path)
        {
            this.path = path;
            status = Read();
        }

        public IAppStatus AppStatus
        {
            get
            {
                lock (sync)
                {
                    return status;
                }
            }
        }

        public void Refresh()
        {
            AppStatus current;
            lock (sync)
            {
                status = current = Read();
            }
            AppStatusChangedHandler handler = AppStatusChanged;
            if (handler != null)
            {
                handler(current);
            }
        }

        public event AppStatusChangedHandler AppStatusChanged;

        /// <summary>
        /// Keeps the new status and raises AppStatusChanged with it.
        /// </summary>
        public void Set(AppStatus newStatus)
        {
            lock (sync)
            {
                using (FileStream stream = File.Create(path))
                {
                    serializer.Serialize(stream, newStatus);
                }
            }
            Refresh();
        }

        private AppStatus Read()
        {
            if (!File.Exists(path))
            {
                return new AppStatus();
            }
            using (FileStream stream = File.OpenRead(path))
            {
                return (AppStatus)serializer.Deserialize(stream);
            }
        }
    }
}
