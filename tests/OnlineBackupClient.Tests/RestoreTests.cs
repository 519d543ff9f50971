using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using DalnoVan;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Dialogs;
using DalnoVan.Entities.Progress;
using DalnoVan.Facade.Dialogs;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Reporter;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.ResourceModel;
using DalnoVan.Service.Communication;
using DalnoVan.Views;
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
        public void OldVersionsDeletedInTheRemoteModelAreGoneFromTheServer()
        {
            using (Server())
            {
                Computers computers = new Computers();
                computers.Refresh();
                ServerFolder docs = (ServerFolder)((ServerFolder)((Computer)computers[0]).Folders[0]).Folders[0];
                docs.Delete(new DeleteCriteria { DeleteAllBefore = DateTime.MaxValue, KeepLatestVersion = true });
                docs.Refresh();
                Assert.Equal(new[] { 2 }, ((ServerFile)docs.Files[0]).Versions.Select(v => v.versionNumber));
                Assert.True(docs.Files.Modified);
                Assert.False(docs.Folders.Modified);
            }
        }
    }

    /// <summary>
    /// Online storage in the main window, on the service and server stand-ins with anna's account:
    /// the user's restores, from the server and from an imported local backup, through the
    /// view's buttons and the dialogs they open.
    /// </summary>
    [Collection("OnlineBackupService")]
    public class OnlineStorageRestoreTests
    {
        private static readonly List<string> asked = new List<string>();
        private static readonly HashSet<Form> handled = new HashSet<Form>();
        private static Func<Form, bool> answer = f => false;

        /// <summary>
        /// Runs the main window on anna's account in Online storage once its tree is there, then the
        /// test; each dialog the view or the service opens is answered once, by the test's answer.
        /// The data folder holds server.txt, the server's data folder.
        /// </summary>
        private static void Run(Func<string, bool> test)
        {
            using (BAWebServiceStandIn server = RestoreTests.Server(false))
            {
                string folder = MainWindow.NewFolder();
                File.WriteAllText(Path.Combine(folder, "server.txt"), server.DataFolder);
                MainWindow.Run(server, folder, new ScheduleTasks(), "<UserName>anna</UserName><Password>secret</Password>", new[] { new MainWindow.Client() },
                    data => MainWindow.Show("remote"),
                    data =>
                    {
                        if (Tree.Nodes.Count == 0)
                            return false;
                        Timer dialogs = new Timer { Interval = 100 };
                        dialogs.Tick += delegate
                        {
                            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != Controller.MainForm && !handled.Contains(f)).ToArray())
                            {
                                YesNoAllDialog question = form as YesNoAllDialog;
                                if (question != null)
                                {
                                    asked.Add(Find<Label>(question, "lblQuery").Text);
                                }
                                if (answer(form))
                                {
                                    handled.Add(form);
                                }
                            }
                        };
                        dialogs.Start();
                        return true;
                    },
                    test);
            }
        }

        private static TreeView Tree
        {
            get { return MainWindow.Find<TreeView>("RemoteTree"); }
        }

        private static ListView List
        {
            get { return MainWindow.Find<ListView>("FilesView"); }
        }

        /// <summary>
        /// Restores two stored files over the ones in the restore folder under "Ask me": the user is
        /// asked for each, No keeps the file and Yes restores it; next time "Yes to all" answers
        /// the first question for both.
        /// </summary>
        [Fact]
        public void RestoreUnderAskPutsEachExistingFileToTheUserAndAppliesTheAnswers()
        {
            Run(data =>
            {
                string server = File.ReadAllText(Path.Combine(data, "server.txt"));
                string stored = Path.Combine(server, "anna", "ANNA-PC", "C_ROOT", "Docs");
                File.WriteAllText(Path.Combine(server, "anna", "ANNA-PC.xml"),
                    "<files><file path='C_ROOT\\Docs\\letter.txt'><version number='1' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-03-01T09:00:00Z' size='3' />" +
                    "<version number='2' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-04-15T16:30:00Z' size='3' /></file>" +
                    "<file path='C_ROOT\\Docs\\note.txt'><version number='1' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-03-01T09:00:00Z' size='4' /></file></files>");
                Directory.CreateDirectory(Path.Combine(stored, "letter.txt"));
                File.WriteAllText(Path.Combine(stored, "letter.txt", "2"), "two");
                Directory.CreateDirectory(Path.Combine(stored, "note.txt"));
                File.WriteAllText(Path.Combine(stored, "note.txt", "1"), "note");
                string restored = Path.Combine(data, "Restore", DateTime.Now.ToString(ResourceStrings.DateFormatString), "C_ROOT", "Docs");
                Directory.CreateDirectory(restored);
                File.WriteAllText(Path.Combine(restored, "letter.txt"), "old");
                File.WriteAllText(Path.Combine(restored, "note.txt"), "old");

                Select(Tree.Nodes[0], "ANNA-PC", "C:", "Docs");
                Assert.Equal(new[] { "letter.txt", "note.txt" }, List.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
                Func<Form, bool> ask = form =>
                {
                    Find<RadioButton>(form, "rbAsk").Checked = true;
                    return Click(form, "btnOK");
                };
                Restore(ask, "btnNo", "btnYes");
                Assert.Equal(2, asked.Count);
                Assert.Contains("letter.txt", asked[0]);
                Assert.Equal("old", File.ReadAllText(Path.Combine(restored, "letter.txt")));
                Assert.Equal("note", File.ReadAllText(Path.Combine(restored, "note.txt")));

                File.WriteAllText(Path.Combine(restored, "note.txt"), "old");
                asked.Clear();
                Restore(ask, "btnYesToAll");
                Assert.Single(asked);
                Assert.Equal("two", File.ReadAllText(Path.Combine(restored, "letter.txt")));
                Assert.Equal("note", File.ReadAllText(Path.Combine(restored, "note.txt")));
                return true;
            });
        }

        /// <summary>
        /// A task with a compressed local backup run twice, a file changed between, leaves a zip
        /// that Online storage imports, lists with both versions of the file (and a folder kept
        /// under [Truncated] where its parent's folder.xml names it), and restores the first
        /// version from byte for byte.
        /// </summary>
        [Fact]
        public void LocalBackupZipIsImportedListedWithVersionsAndRestoredByVersion()
        {
            Run(folder =>
            {
                string data = Directory.CreateDirectory(Path.Combine(folder, "data")).FullName;
                byte[] first = { 0, 1, 2, 255 };
                File.WriteAllBytes(Path.Combine(data, "a.bin"), first);
                ScheduleTask task = new ScheduleTask { TaskName = "local", LocalBackupActive = true, LocalBackupLocation = Path.Combine(folder, "local"), CompressionEnabled = true };
                task.Folders.Add(data);
                FactoryManager.Instance.RemoteObjectsFactory.TasksManager.AddOrUpdateTask(task, string.Empty);
                Backup("local");
                File.WriteAllBytes(Path.Combine(data, "a.bin"), new byte[] { 9, 9 });
                File.SetLastWriteTimeUtc(Path.Combine(data, "a.bin"), DateTime.UtcNow.AddMinutes(1));
                Backup("local");

                answer = form =>
                {
                    Button ok = form.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.OK || b.Text == "OK");
                    ComboBox name = form.Controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList);
                    if (name != null)
                    {
                        name.Text = Path.Combine(folder, "local", "local.zip");
                        form.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                        return true;
                    }
                    return ok != null && Click(ok);
                };
                // Mono's file dialog opens on the desktop when the folder it remembers is gone.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.DoNotVerify));
                ToolStripDropDownButton import = (ToolStripDropDownButton)MainWindow.Find<ToolStrip>("BASystemToolStrip").Items["stripBtnImportLocalBackup"];
                import.DropDownItems["btnImportFromFile"].PerformClick();
                MainWindow.WaitUntil(() => Tree.Nodes.Count > 1);

                // A folder whose long path the backup kept under the computer's [Truncated] folder
                // is listed, with its folders, below the folder whose folder.xml names it.
                Select(Tree.Nodes[1], Environment.MachineName);
                TreeNode computer = Tree.SelectedNode;
                computer.Expand();
                File.WriteAllText(Path.Combine((string)computer.Nodes[0].Tag, "folder.xml"), "<folders><folder folderID='7' name='long' /></folders>");
                Directory.CreateDirectory(Path.Combine((string)computer.Tag, "[Truncated]", "7", "sub"));
                Select(computer.Nodes[0], "long", "sub");

                string[] place = data.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                Select(Tree.Nodes[1], new[] { Environment.MachineName, "c:\\" }.Concat(place).ToArray());
                ListViewItem file = List.Items.Cast<ListViewItem>().Single();
                Assert.Equal("a.bin", file.Text);
                Assert.Equal(new[] { 1, 2 }, ((List<LocalFileVersion>)file.Tag).Select(v => v.versionNumber));

                DateTime start = DateTime.Now;
                Restore(form =>
                {
                    Find<RadioButton>(form, "radioVersionSpecific").Checked = true;
                    Find<ComboBox>(form, "comboVersionSpecific").SelectedIndex = 0;
                    return Click(form, "btnOK");
            });
            string restored = Path.Combine(new[] { folder, "Restore", DateTime.Now.ToString(ResourceStrings.DateFormatString), "C_ROOT" }.Concat(place).ToArray());
            Assert.Equal(first, File.ReadAllBytes(Path.Combine(restored, "a.bin")));
            // The progress the details panel polls is the restore's: its file, size, bytes and start.
            ProgressData shown = FactoryManager.Instance.RemoteObjectsFactory.ProgressManager.Progress;
            Assert.Equal(Path.Combine(restored, "a.bin"), shown.File.Name);
            Assert.Equal(new[] { 4L, 4L }, new[] { shown.Progress.TotalRestoreBytes, shown.Progress.FullFileSendBytes });
            Assert.True(shown.Progress.StartTime >= start);
            return true;
            });
        }

        /// <summary>
        /// Online storage lists the account's computers; a double-click in the list opens a
        /// computer, its drive and a folder in the tree, and Back and Forward walk below the drive.
        /// </summary>
        [Fact]
        public void DoubleClickedRowsOpenInTheTreeAndBackAndForwardWalkBelowTheDrive()
        {
            Run(data =>
            {
                MainWindow.WaitUntil(() => List.Items.Count > 0);
                Assert.Equal(new[] { "ANNA-PC", "OLD-PC" }, Listed());
                DoubleClick("ANNA-PC");
                Assert.Equal("ANNA-PC", Tree.SelectedNode.Text);
                Assert.Equal(new[] { "C_ROOT" }, Listed());
                DoubleClick("C_ROOT");
                string drive = Tree.SelectedNode.FullPath;
                Assert.EndsWith(";ANNA-PC;C:", drive);
                Assert.Equal(new[] { "Docs" }, Listed());
                DoubleClick("Docs");
                Assert.Equal(drive + ";Docs", Tree.SelectedNode.FullPath);
                Assert.Equal(new[] { "Photos", "letter.txt" }, Listed());

                ToolStrip tools = MainWindow.Find<ToolStrip>("BASystemToolStrip");
                tools.Items["sbBackButton"].PerformClick();
                Assert.Equal(drive, Tree.SelectedNode.FullPath);
                tools.Items["sbForwardButton"].PerformClick();
                Assert.Equal(drive + ";Docs", Tree.SelectedNode.FullPath);
                return true;
            });
        }

        private static string[] Listed()
        {
            return List.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t, StringComparer.Ordinal).ToArray();
        }

        /// <summary>Selects the row and double-clicks it, as the user does.</summary>
        private static void DoubleClick(string row)
        {
            List.Items.Cast<ListViewItem>().Single(i => i.Text == row).Selected = true;
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(List, new object[] { EventArgs.Empty });
            MainWindow.WaitUntil(() => true);
        }

        /// <summary>Expands the nodes below the given one along the path and selects the last.</summary>
        private static void Select(TreeNode node, params string[] path)
        {
            foreach (string name in path)
            {
                node.Expand();
                MainWindow.WaitUntil(() => true);
                node = node.Nodes.Cast<TreeNode>().Single(n => string.Equals(n.Text, name, StringComparison.OrdinalIgnoreCase));
            }
            Tree.SelectedNode = node;
            MainWindow.WaitUntil(() => true);
        }

        /// <summary>
        /// Selects every file of the list and clicks Restore: the restore dialog gets the given
        /// answer, then each question of the service the next of the buttons; returns when the
        /// service has reported the restore.
        /// </summary>
        private static void Restore(Func<Form, bool> setUp, params string[] buttons)
        {
            int reports = FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems().Count(r => r.Type == ReportType.Restore);
            Queue<string> answers = new Queue<string>(buttons);
            answer = form => form is RestoreDlg ? setUp(form) : form is YesNoAllDialog && Click(form, answers.Dequeue());
            foreach (ListViewItem item in List.Items)
            {
                item.Selected = true;
            }
            List.Focus();
            Button restore = MainWindow.Find<Button>("restoreButton");
            MainWindow.WaitUntil(() => restore.Enabled);
            restore.PerformClick();
            MainWindow.WaitUntil(() => FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems().Count(r => r.Type == ReportType.Restore) > reports);
        }

        private static void Backup(string taskName)
        {
            int reports = FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems().Count(r => r.Type == ReportType.Backup);
            FactoryManager.Instance.RemoteObjectsFactory.Backuper.StartBackup(taskName);
            MainWindow.WaitUntil(() => FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems().Count(r => r.Type == ReportType.Backup) > reports);
        }

        private static bool Click(Form form, string button)
        {
            return Click(Find<Button>(form, button));
        }

        private static bool Click(Button button)
        {
            button.PerformClick();
            return true;
        }

        private static T Find<T>(Control owner, string name) where T : Control
        {
            return (T)owner.Controls.Find(name, true).Single();
        }
    }
}
