using System.Windows.Forms;
using DalnoVan.MAPIPluginInteropLib;
using DalnoVan.ResourceModel;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Plugins.MAPI
{
    /// <summary>
    /// Folder-level (MAPI) mailbox backup, set up from the service settings.
    /// </summary>
    public class MAPIBackend
    {
        private readonly int mailBatchSize;
        private readonly string adminAccount;
        private readonly string schedulerFilePath;
        private readonly bool remoteMAPI;
        private readonly string remoteExchangeServer;

        public MAPIBackend(int mailBatchSize, string adminAccount, string schedulerFilePath, string tempDirectory,
            bool remoteMAPI, string remoteExchangeServer)
        {
            this.mailBatchSize = mailBatchSize;
            this.adminAccount = adminAccount;
            this.schedulerFilePath = schedulerFilePath;
            AppTempDirectory = tempDirectory;
            this.remoteMAPI = remoteMAPI;
            this.remoteExchangeServer = remoteExchangeServer;
        }

        /// <summary>
        /// Where messages are written before upload; follows the service's temp folder setting.
        /// </summary>
        public string AppTempDirectory { get; set; }

        /// <summary>
        /// The restore tree of a computer's stored mailboxes (ServerMAPIResources.ExplorerTree): a
        /// MAPIRootNode with a node per mailbox and per stored mailbox folder.
        /// </summary>
        public TreeNode GetRestoreItems(TreeNode explorerTree)
        {
            MAPIRootNode root = new MAPIRootNode(null);
            root.ServerName = explorerTree.Text;
            foreach (TreeNode mailboxNode in explorerTree.Nodes)
            {
                MAPIMailboxNode mailbox = new MAPIMailboxNode(mailboxNode.Text);
                mailbox.ID = root.ServerName + @"\" + ((ServerMAPIResources.ServerItemFolderDescription)mailboxNode.Tag).ServerFolder;
                foreach (TreeNode folderNode in mailboxNode.Nodes)
                {
                    RemoteFile file = (RemoteFile)folderNode.Tag;
                    MAPIFolderNode folder = new MAPIFolderNode(folderNode.Text);
                    folder.ID = file.fullName;
                    folder.IsRestorable = true;
                    foreach (FileVersion version in file.versions)
                    {
                        folder.Versions.Add(new VERSION { Number = (uint)version.versionNumber, Created = version.dateCreated, Modified = version.dateChanged, Size = version.SizeOnServer, RetentionValue = file.retentionValue });
                    }
                    mailbox.Children.Add(folder);
                }
                root.Children.Add(mailbox);
            }
            return root.AddNode(null, true);
        }

        /// <summary>An empty root node, whose text names the MAPI root below a computer.</summary>
        public TreeNode GetRestoreRootItem()
        {
            return new MAPIRootNode(null).AddNode(null, false);
        }
    }
}
