using System;
using DalnoVan.ExchangeVSS;

namespace DalnoVan.ResourceModel.Exchange
{
    /// <summary>
    /// An Exchange store that a backup task takes through VSS.
    /// </summary>
    [Serializable]
    public class ClientExchangeVssStore
    {
        public ClientExchangeVssStore(ExchangeStoreMetadata data)
        {
            Data = data;
        }

        public ExchangeStoreMetadata Data { get; private set; }

        public string Name
        {
            get { return Data.Name; }
        }
    }
}
