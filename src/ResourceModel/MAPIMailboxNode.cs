/*
 * A MAPI tree node fixed to the MAPIMailbox item type; only its display text comes from the
 * caller.
 */
using System;
using DalnoVan.Plugins.Common;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A mailbox.
    /// </summary>
    [Serializable]
    public class MAPIMailboxNode : MAPIBaseNode
    {
        public MAPIMailboxNode(string text)
            : base(PluginBackupItemType.MAPIMailbox, text)
        {
        }
    }
}
