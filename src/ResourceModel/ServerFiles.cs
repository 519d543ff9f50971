/*
 * Loads the files of one folder of one computer from the service and wraps each RemoteFile in a
 * ServerFile. The computer name and the folder path are fixed when the list is made.
 */
using System;
using System.Collections;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// The files right in a folder of a computer, with their versions.
    /// </summary>
    [Serializable]
    public class ServerFiles : Resources
    {
        private readonly string computerName;
        private readonly string path;

        public ServerFiles(string computerName, string path)
        {
            this.computerName = computerName;
            this.path = path;
        }

        protected override ArrayList Load()
        {
            ArrayList result = new ArrayList();
            // GetFiles takes the path first and the computer name second.
            foreach (RemoteFile file in CommunicationService.Service.GetFiles(path, computerName))
            {
                result.Add(new ServerFile(file));
            }
            return result;
        }
    }
}
