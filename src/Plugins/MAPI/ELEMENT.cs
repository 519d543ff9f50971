using DalnoVan.Plugins.Common;

namespace DalnoVan.Plugins.MAPI
{
    /// <summary>
    /// A node of the MAPI mailbox tree ticked in the local view.
    /// </summary>
    public class ELEMENT
    {
        /// <summary>Display path below the MAPI root.</summary>
        public string Path { get; set; }

        public PluginBackupItemType Type { get; set; }

        /// <summary>The node's MAPI entry ID and those of its parents.</summary>
        public string ID { get; set; }

        public string IDPath { get; set; }
    }
}
