// Part of the stand-in for the local backup service: its settings, kept in ServiceSettings.xml.
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    /// <summary>
    /// Gets and saves the ServiceSettingsEngine singleton's settings under one lock; a save then
    /// raises ServiceSettingsChanged with old and new, outside it.
    /// </summary>
    internal class SettingsManager : RemoteObject, ISettingsManager
    {
        private readonly object sync = new object();

        public SettingsManager()
        {
            ServiceSettings settings = Singleton<ServiceSettingsEngine>.Instance.Settings;
            settings.StartedWithoutAccountName = string.IsNullOrEmpty(settings.Account.UserName);
        }

        public ServiceSettings Settings
        {
            get
            {
                lock (sync)
                {
                    return Singleton<ServiceSettingsEngine>.Instance.Settings;
                }
            }
            set
            {
                ServiceSettings old;
                lock (sync)
                {
                    old = Singleton<ServiceSettingsEngine>.Instance.Settings;
                    Singleton<ServiceSettingsEngine>.Instance.Save(value);
                }
                ServiceSettingsChangedHandler handler = ServiceSettingsChanged;
                if (handler != null)
                {
                    handler(old, value);
                }
            }
        }

        public event ServiceSettingsChangedHandler ServiceSettingsChanged;
    }
}
