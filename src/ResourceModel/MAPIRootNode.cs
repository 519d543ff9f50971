using System;
using DalnoVan.Plugins.Common;
using DalnoVan.Plugins.MAPI;
using DalnoVan.WebService.BAService;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// Top of a computer's mailbox tree; carries the error when the tree could not be read.
    /// </summary>
    [Serializable]
    public class MAPIRootNode : MAPIBaseNode
    {
        public readonly Exception Error;
        /// <summary>The computer the mailboxes were backed up from.</summary>
        public string ServerName;

        public MAPIRootNode(Exception error)
            : base(PluginBackupItemType.MAPIRoot, "MAPI")
        {
            Error = error;
        }

        /// <summary>Deletes the versions the criteria select from the computer's whole MAPI folder.</summary>
        public override void Delete(DeleteCriteria criteria)
        {
            new ServerFolder(ServerName + @"\" + MAPIHelper.Server_GetMAPIDirectory()).Delete(criteria);
        }
    }
}
