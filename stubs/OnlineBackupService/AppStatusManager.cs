// Part of the stand-in for the local backup service: its status, kept in AppStatus.xml and set by
// the backups it runs; online while the backup server answers.
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Entities;
using DalnoVan.Known.Objects.Framework;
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
            AppStatus read = new AppStatus();
            if (File.Exists(path))
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    read = (AppStatus)serializer.Deserialize(stream);
                }
            }
            read.IsStatusOnline = ServerAnswers();
            return read;
        }

        /// <summary>
        /// Whether the backup server at ServiceSettings.webref answers at all.
        /// </summary>
        private static bool ServerAnswers()
        {
            try
            {
                WebRequest request = WebRequest.Create(Singleton<ServiceSettingsEngine>.Instance.Settings.webref);
                request.Timeout = 5000;
                request.GetResponse().Close();
                return true;
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    e.Response.Close();
                    return true;
                }
                return false;
            }
            catch (UriFormatException)
            {
                return false;
            }
        }
    }
}
