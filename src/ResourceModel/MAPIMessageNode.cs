using System;
using DalnoVan.Plugins.Common;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A message; its children are its attachments.
    /// </summary>
    [Serializable]
    public class MAPIMessageNode : MAPIBaseNode
    {
        public MAPIMessageNode(string text)
            : base(PluginBackupItemType.MAPIMessage, text)
        {
        }

        public System.Collections.IEnumerable ChildNodes
        {
            get { return ChildCollection; }
        }
    }
}
