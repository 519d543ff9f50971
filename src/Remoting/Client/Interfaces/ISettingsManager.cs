using DalnoVan.Common.Entities.Settings;

namespace DalnoVan.Remoting.Client.Interfaces
{
    public delegate void ServiceSettingsChangedHandler(ServiceSettings oldServiceSettings, ServiceSettings newServiceSettings);

    /// <summary>
    /// The service's settings (ServiceSettings.xml).
    /// </summary>
    public interface ISettingsManager
    {
        /// <summary>
        /// Reads the settings; setting writes them to the file and raises ServiceSettingsChanged.
        /// </summary>
        ServiceSettings Settings { get; set; }

        event ServiceSettingsChangedHandler ServiceSettingsChanged;
    }
}
