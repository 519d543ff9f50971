using System;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A System State component that a backup task takes, by its name.
    /// </summary>
    [Serializable]
    public class ClientSystemstate
    {
        public ClientSystemstate(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
