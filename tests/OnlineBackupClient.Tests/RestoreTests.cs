using System;
using DalnoVan.Common.Scheduler;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Threading;
using System.Xml;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Reporter;
using DalnoVan.ResourceModel;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("CommunicationService")]
    public class RestoreTests
    {
        private const string Accounts =
            "<accounts><account userName='anna' password='secret' accountType='1' userProfile='HomeUser' language='EN'>" +
            "<computer id='1' name='ANNA-PC' /><computer id='2' name='OLD-PC' /></account></accounts>";

        private const string Files =
            "<files><file path='C_ROOT\\Docs\\letter.txt' retention='30'>" +
            "<version number='1' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-03-01T09:00:00Z' size='3' />" +
            "<version number='2' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-04-15T16:30:00Z' size='3' /></file>" +
            "<file path='C_ROOT\\Docs\\Photos\\new.jpg'><version number='1' dateCreated='2024-05-20T12:00:00Z' dateChanged='2024-05-20T12:00:00Z' size='9' pending='true' /></file>" +
            "</files>";

        /// <summary>The stand-in holding anna's files; this process's CommunicationService signs in to it when asked.</summary>
        internal static BAWebServiceStandIn Server(bool signIn = true)
        {
            BAWebServiceStandIn server = new BAWebServiceStandIn(Accounts);
            Directory.CreateDirectory(Path.Combine(server.DataFolder, "anna"));
            File.WriteAllText(Path.Combine(Path.Combine(server.DataFolder, "anna"), "ANNA-PC.xml"), Files);
            if (signIn)
            {
                CommunicationService.InitCommunicationService("anna", "secret", 10000, server.ServerUrl + "/DalnoVanServices/BAWebService.asmx", null, false);
            }
            return server;
        }

        [Fact]
        public void RemoteModelListsTheComputersFoldersFilesAndVersionsTheServerHoldsAndDeletesOldVersions()
        {
            using (Server())
            {
                Computers computers = new Computers();
                computers.Refresh();
                Assert.True(computers.Modified);
                Assert.Equal(new[] { "ANNA-PC", "OLD-PC" }, computers.Cast<Computer>().Select(c => c.Name));
                computers.Refresh();
                Assert.False(computers.Modified);

                ServerFolder drive = (ServerFolder)((Computer)computers[0]).Folders.Cast<ServerFolder>().Single();
                Assert.Equal("C_ROOT", drive.Path);
                ServerFolder docs = (ServerFolder)drive.Folders[0];
                Assert.Equal(@"C_ROOT\Docs", docs.Path);
                Assert.Equal("Photos", ((ServerFolder)docs.Folders.Cast<object>().Single()).Name);
                ServerFile letter = (ServerFile)docs.Files.Cast<object>().Single();
                Assert.Equal(@"ANNA-PC\C_ROOT\Docs\letter.txt", letter.FullName);
                Assert.Equal(new[] { 1, 2 }, letter.Versions.Select(v => v.versionNumber));
                Assert.Equal(30, letter.RetentionValue);
                Assert.False(letter.IsLastVersionPending);
                Assert.True(((ServerFile)((ServerFolder)docs.Folders[0]).Files[0]).IsLastVersionPending);

                docs.Delete(new DeleteCriteria { DeleteAllBefore = DateTime.MaxValue, KeepLatestVersion = true });
                docs.Refresh();
                Assert.Equal(new[] { 2 }, ((ServerFile)docs.Files[0]).Versions.Select(v => v.versionNumber));
                Assert.True(docs.Files.Modified);
                Assert.False(docs.Folders.Modified);
            }
        }

        [Fact]
        public void StoredMailboxesBecomeTheMapiRestoreTreeOnlyWhileMapiIsActivated()
        {
            using (BAWebServiceStandIn server = Server())
            {
                File.WriteAllText(Path.Combine(server.DataFolder, "anna", "ANNA-PC.xml"),
                    "<files><file path='MAPI\\john\\Folders\\Inbox.dat'>" +
                    "<version number='1' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-03-01T09:00:00Z' size='5' />" +
                    "<version number='2' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-03-02T09:00:00Z' size='7' /></file></files>");
                Computer computer = new Computer("ANNA-PC");
                computer.MapiClientRefresh(new ServiceSettings { ActivateMAPI = false });
                Assert.Empty(computer.MAPI);
                computer.MapiClientRefresh(new ServiceSettings { ActivateMAPI = true });
                Assert.Null(computer.MAPI.Error);

                System.Windows.Forms.TreeNode root = new DalnoVan.Plugins.MAPI.MAPIBackend(0, null, null, null, false, null).GetRestoreItems(computer.MAPI.ExplorerTree);
                Assert.Equal("ANNA-PC", ((MAPIRootNode)root.Tag).ServerName);
                MAPIFolderNode inbox = (MAPIFolderNode)root.Nodes[0].Nodes[0].Tag;
                Assert.Equal("john", root.Nodes[0].Text);
                Assert.Equal(7, inbox.SizeBytes);
                Assert.Equal(@"ANNA-PC\MAPI\john\Folders\Inbox.dat", new ServerFile(inbox, new FileVersion[0]).FullName);
            }
        }
    }
}
