/*
 * Loads the subfolders of one folder of a computer from the service, making one ServerFolder per
 * name that comes back.
 */
using System;
using System.Collections;
using DalnoVan.Service.Communication;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// The folders right below a folder of a computer ("" for its drives).
    /// </summary>
    [Serializable]
    public class ServerFolders : Resources
    {
        private readonly string computerName;
        private readonly string path;

        public ServerFolders(string computerName, string path)
        {
            this.computerName = computerName;
            this.path = path;
        }

        protected override ArrayList Load()
        {
            ArrayList result = new ArrayList();
            foreach (string name in CommunicationService.Service.GetFolders(path, computerName))
            {
                // Child paths join with a backslash, except at the drive level where the path is
                // empty: there "C_ROOT" stays "C_ROOT", and below it a folder "Data" becomes
                // "C_ROOT\Data".
                result.Add(new ServerFolder(computerName, path.Length == 0 ? name : path + @"\" + name));
            }
            return result;
        }
    }
}
