// Part of the stand-in for the local backup service: reads the resource trees of imported local backups.
using System;
using System.IO;
using System.Windows.Forms;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Plugins.MAPI;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.ResourceModel;

namespace OnlineBackupService
{
    internal class TreeViewLoader : RemoteObject, ITreeViewLoader
    {
        /// <summary>
        /// The mailboxes of an imported local backup, read from the computer's folder (path) in it
        /// while MAPI backup is activated; a local backup keeps the server's layout,
        /// MAPI\mailbox\Folders\file. A failure is kept in Error.
        /// </summary>
        public ServerMAPIResources GetMapiResourcesLocal(string path, string localBackupRoot, string localBackupFile)
        {
            string computerName = Path.GetFileName(path.TrimEnd('\\', '/'));
            ServerMAPIResources resources = new ServerMAPIResources(computerName) { ExplorerTree = new TreeNode(computerName) };
            if (!Singleton<ServiceSettingsEngine>.Instance.Settings.ActivateMAPI)
            {
                return resources;
            }
            try
            {
                string mapi = MAPIHelper.Server_GetMAPIDirectory();
                string mapiFolder = Path.Combine(path, mapi);
                foreach (string mailboxFolder in Directory.Exists(mapiFolder) ? Directory.GetDirectories(mapiFolder) : new string[0])
                {
                    string mailbox = Path.GetFileName(mailboxFolder);
                    string folder = mapi + @"\" + mailbox;
                    resources.Add(new ServerFolder(computerName, folder));
                    TreeNode mailboxNode = resources.ExplorerTree.Nodes.Add(mailbox);
                    mailboxNode.Tag = resources.Describe(computerName + @"\" + folder, folder, string.Empty);
                    string folders = Path.Combine(mailboxFolder, "Folders");
                    foreach (string file in Directory.Exists(folders) ? Directory.GetFiles(folders) : new string[0])
                    {
                        string fileName = Path.GetFileName(file);
                        mailboxNode.Nodes.Add(fileName).Tag = file;
                        resources.Describe(computerName + @"\" + folder + @"\Folders\" + fileName, folder, fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                resources.Error = ex;
            }
            return resources;
        }
    }
}
