using System;
using DalnoVan.Plugins.Common;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// An attachment of a message.
    /// </summary>
    [Serializable]
    public class MAPIAttachmentNode : MAPIBaseNode
    {
        public MAPIAttachmentNode(string text)
            : base(PluginBackupItemType.MAPIAttachment, text)
        {
        }
    }
}
