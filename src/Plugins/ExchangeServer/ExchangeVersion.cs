namespace DalnoVan.Plugins.ExchangeServer
{
    /// <summary>
    /// The Exchange Server installed on this machine; None when there is none.
    /// </summary>
    public enum ExchangeVersion
    {
        None,
        Exchange2000,
        Exchange2007,
        Exchange2010
    }
}
