namespace DalnoVan.Common.Entities.Settings
{
    /// <summary>
    /// Loads and saves ServiceSettings.xml; settings made up when the file is missing say so
    /// through UseDefaultSettings.
    /// </summary>
    public class ServiceSettingsEngine : SettingsEngine<ServiceSettingsEngine, ServiceSettings>
    {
        private ServiceSettingsEngine() : base("ServiceSettings.xml")
        {
        }

        protected override ServiceSettings CreateDefaultSettings()
        {
            ServiceSettings settings = new ServiceSettings();
            settings.UseDefaultSettings = true;
            return settings;
        }
    }
}
