using System;
using DalnoVan.Plugins.Common;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A mailbox store of an Exchange server.
    /// </summary>
    [Serializable]
    public class MAPIMailboxStoreNode : MAPIBaseNode
    {
        public MAPIMailboxStoreNode(string text)
            : base(PluginBackupItemType.MAPIMailboxStore, text)
        {
        }
    }
}
