namespace DalnoVan.Plugins.ExchangeVss
{
    /// <summary>
    /// Marks that Exchange 2007/2010 stores are backed up through VSS; PluginsHelper creates it
    /// only when such a server is installed.
    /// </summary>
    public class ExchangeVssBackend
    {
    }
}
