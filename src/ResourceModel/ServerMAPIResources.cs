using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Plugins.MAPI;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// The mailbox (MAPI) backups stored for a computer: one folder per mailbox below the computer's
    /// MAPI folder, each holding a file per mailbox folder under "Folders". The items are the mailbox
    /// folders; ExplorerTree holds them as tree nodes (Tag: the folder's description) with a child per
    /// stored mailbox folder (Tag: its RemoteFile).
    /// </summary>
    [Serializable]
    public class ServerMAPIResources : Resources
    {
        /// <summary>Where the stored item of each MAPI node ID lives.</summary>
        public static readonly Dictionary<string, ServerItemFolderDescription> MapiObjectsDescription = new Dictionary<string, ServerItemFolderDescription>();

        [Serializable]
        public class ServerItemFolderDescription
        {
            public string Computer;
            /// <summary>Mailbox folder below the computer, e.g. "MAPI\john".</summary>
            public string ServerFolder;
            /// <summary>File of a mailbox folder below ServerFolder\Folders; empty for the mailbox itself.</summary>
            public string FileName;
        }

        private readonly string computerName;
        private bool activated;
        public Exception Error;
        public TreeNode ExplorerTree;

        public ServerMAPIResources(string computerName)
        {
            this.computerName = computerName;
        }

        /// <summary>Loads the stored mailboxes while MAPI backup is activated in the settings; a failure is kept in Error.</summary>
        public void Refresh(ServiceSettings settings)
        {
            activated = settings.ActivateMAPI;
            Error = null;
            try
            {
                Refresh();
            }
            catch (Exception ex)
            {
                Error = ex;
            }
        }

        protected override ArrayList Load()
        {
            ArrayList result = new ArrayList();
            ExplorerTree = new TreeNode(computerName);
            if (!activated)
            {
                return result;
            }
            string mapi = MAPIHelper.Server_GetMAPIDirectory();
            foreach (string mailbox in CommunicationService.Service.GetFolders(mapi, computerName))
            {
                string folder = mapi + @"\" + mailbox;
                result.Add(new ServerFolder(computerName, folder));
                TreeNode mailboxNode = ExplorerTree.Nodes.Add(mailbox);
                mailboxNode.Tag = Describe(computerName + @"\" + folder, folder, string.Empty);
                foreach (RemoteFile file in CommunicationService.Service.GetFiles(folder + @"\Folders", computerName))
                {
                    string fileName = Resource.LastPart(file.fullName);
                    mailboxNode.Nodes.Add(fileName).Tag = file;
                    Describe(file.fullName, folder, fileName);
                }
            }
            return result;
        }

        /// <summary>Notes where the stored item of that MAPI node ID lives.</summary>
        public ServerItemFolderDescription Describe(string id, string folder, string fileName)
        {
            ServerItemFolderDescription description = new ServerItemFolderDescription { Computer = computerName, ServerFolder = folder, FileName = fileName };
            lock (MapiObjectsDescription)
            {
                MapiObjectsDescription[id] = description;
            }
            return description;
        }
    }
}
