using System;
using DalnoVan.Plugins.Common;
using DalnoVan.Plugins.MAPI;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A mailbox, folder or message that a backup task takes through MAPI.
    /// </summary>
    [Serializable]
    public class ClientMAPIResource
    {
        public ClientMAPIResource(ELEMENT element, string root)
        {
            Name = element.Path;
            Type = element.Type;
            ID = element.ID;
            IDPath = element.IDPath;
            DisplayPath = string.IsNullOrEmpty(root) ? element.Path : root + "\\" + element.Path;
        }

        public string Name { get; private set; }

        public PluginBackupItemType Type { get; private set; }

        public string ID { get; private set; }

        public string IDPath { get; private set; }

        /// <summary>The path shown in the task's resource list, from the MAPI root.</summary>
        public string DisplayPath { get; private set; }

        public string DisplayType
        {
            get { return Type.ToString(); }
        }
    }
}
