using System;

namespace DalnoVan.ExchangeVSS
{
    /// <summary>
    /// An Exchange 2007/2010 store database taken through VSS, by its name.
    /// </summary>
    [Serializable]
    public class ExchangeStoreMetadata
    {
        public ExchangeStoreMetadata(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
