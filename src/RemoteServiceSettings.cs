/*
 * Caches, process-wide, the service settings held by the remote objects factory's settings
 * manager. Reads fill the cache lazily, Load refreshes it, and Update writes it back then clears
 * it so the next read refetches; manager change notifications replace it and raise SettingChanged.
 */
using System;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Proxy;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Common.Entities.Settings;

namespace DalnoVan
{
    public sealed class RemoteServiceSettings
    {
        static ServiceSettings serviceSettingsValue;
        static RemoteServiceSettings()
        {
            FactoryManager.Instance.RemoteObjectsFactory.SettingsManager.ServiceSettingsChanged += ServiceSettingsChanged;
        }

        public static ServiceSettings Settings
        {
            get
            {
                if (serviceSettingsValue == null)
                {
                    serviceSettingsValue = FactoryManager.Instance.RemoteObjectsFactory.SettingsManager.Settings;
                }
                return serviceSettingsValue;
            }
            set
            {
                // Writes straight to the manager and leaves the cache as is until a notification,
                // Load or Update replaces it.
                FactoryManager.Instance.RemoteObjectsFactory.SettingsManager.Settings = value;
            }
        }

        public static void Update()
        {
            FactoryManager.Instance.RemoteObjectsFactory.SettingsManager.Settings = serviceSettingsValue;
            serviceSettingsValue = null;
        }

        public static void Load()
        {
            serviceSettingsValue = FactoryManager.Instance.RemoteObjectsFactory.SettingsManager.Settings;
        }

        private static void ServiceSettingsChanged(ServiceSettings oldServiceSettings, ServiceSettings newServiceSettings)
        {
            serviceSettingsValue = newServiceSettings;
            // The sender is null since the event is static.
            if (SettingChanged != null) SettingChanged(null, EventArgs.Empty);
        }

        public static event EventHandler<EventArgs> SettingChanged;
    }
}
