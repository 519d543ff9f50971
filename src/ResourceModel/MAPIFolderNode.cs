using System;
using DalnoVan.Plugins.Common;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A folder of a mailbox.
    /// </summary>
    [Serializable]
    public class MAPIFolderNode : MAPIBaseNode
    {
        public MAPIFolderNode(string text)
            : base(PluginBackupItemType.MAPIFolder, text)
        {
        }
    }
}
