using System;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A SQL Server database that a backup task takes, by its name.
    /// </summary>
    [Serializable]
    public class ClientSQLDatabase
    {
        public ClientSQLDatabase(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
