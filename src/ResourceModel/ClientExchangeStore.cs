using System;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// An Exchange store that a backup task takes, by its name.
    /// </summary>
    [Serializable]
    public class ClientExchangeStore
    {
        public ClientExchangeStore(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
