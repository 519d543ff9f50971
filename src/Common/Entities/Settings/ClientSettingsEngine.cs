namespace DalnoVan.Common.Entities.Settings
{
    /// <summary>
    /// Loads and saves ClientSettings.xml.
    /// </summary>
    public class ClientSettingsEngine : SettingsEngine<ClientSettingsEngine, ClientSettings>
    {
        private ClientSettingsEngine() : base("ClientSettings.xml")
        {
        }
    }
}
