/*
 * Serializable resource for one computer of the account, named by its computer name. Its folders
 * and its mailbox list are both made on first use and fetched through CommunicationService.Service
 * with that name. Unload drops only the folders, so the next Folders read asks the server again,
 * while MAPI keeps its object.
 */
using System;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A computer of the account; its top folders are its drives ("C_ROOT", ...).
    /// </summary>
    [Serializable]
    public class Computer : Resource
    {
        private ServerFolders folders;
        private ServerMAPIResources mapi;

        public Computer(string name)
        {
            Name = name;
        }

        /// <summary>The drives, loaded on first use.</summary>
        public ServerFolders Folders
        {
            get
            {
                if (folders == null)
                {
                    folders = new ServerFolders(Name, string.Empty);
                    // Refresh runs inside the getter, so the first Folders read, and the first
                    // read after Unload, makes a call to the server.
                    folders.Refresh();
                }
                return folders;
            }
        }

        /// <summary>The stored mailboxes; loaded by MapiClientRefresh.</summary>
        public ServerMAPIResources MAPI
        {
            get { return mapi ?? (mapi = new ServerMAPIResources(Name)); }
        }

        internal override void Unload()
        {
            // The mailbox list is left in place, so mailboxes loaded by MapiClientRefresh survive
            // Unload.
            folders = null;
        }

        public void MapiClientRefresh(ServiceSettings settings)
        {
            MAPI.Refresh(settings);
        }

        public override void Delete(DeleteCriteria criteria)
        {
            CommunicationService.Service.RetentionDeleteComputer(Name, criteria);
        }
    }
}
