using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Scheduler;
using DalnoVan.Facade;
using DalnoVan.Facade.Dialogs;
using DalnoVan.Forms;
using DalnoVan.Resources.Constants.Language;
using Xunit;

namespace OnlineBackupClient.Tests
{
    /// <summary>
    /// The client run from Bootstrap's command line on the account demo, whose computer holds one
    /// file on the server, with one task, Documents, due tomorrow at 10:00.
    /// </summary>
    [Collection("OnlineBackupService")]
    public class MainWindowTests
    {
        [Fact]
        public void StartShowsTheMainWindowWithHomeAndTheAccount()
        {
            Run(new string[0], data =>
            {
                // Gives false until the account panel shows the user demo, which marks the main
                // window as loaded.
                if (Text("AccountInfoUser") != "demo")
                    return false;
                Assert.Equal("Online Backup", Controller.MainForm.Text);
                Assert.Equal("home", Controller.ActiveView);
                // The date is formatted with the current culture's default format, matching
                // tomorrow at 10:00 from the Once task set up in Run.
                Assert.Equal("Documents: " + DateTime.Today.AddDays(1).AddHours(10), Text("lblNextDateTime"));
                return true;
            });
        }

        [Fact]
        public void HelpArgumentShowsTheHelpMessageAndNoMainWindow()
        {
            Run(new[] { "/help" }, data =>
            {
                // The help box is taken to be the last visible open form.
                Form box = Application.OpenForms.Cast<Form>().Last(f => f.Visible);
                Assert.Equal(ResourceStrings.GetString("CONSOLE_HELP_CAPTION"), box.Text);
                Assert.Contains("/task", MessageText(box));
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is BAMainForm && f.Visible);
                // Setting DialogResult on the modal box closes it.
                box.DialogResult = DialogResult.OK;
                return true;
            });
        }

        [Fact]
        public void DebugWindowArgumentAddsTheDebugWindowListingTheServicesMessages()
        {
            Run(new[] { "/debugWindow" },
                data =>
                {
                    Assert.True(Application.OpenForms.OfType<TestCompleteExtraInfo>().Single().Visible);
                    // Starting this backup makes the service send the messages that the next step
                    // looks for.
                    RemoteBackup.Instance.StartBackup("Documents");
                    return true;
                },
                data =>
                {
                    ListBox messages = (ListBox)Application.OpenForms.OfType<TestCompleteExtraInfo>().Single().Controls.Find("messages", true)[0];
                    // Messages are matched by their end only; the step waits for the finished
                    // message, after which the started one must be listed too.
                    if (!messages.Items.Cast<string>().Any(m => m.EndsWith("backup-finished: Documents")))
                        return false;
                    Assert.Contains(messages.Items.Cast<string>(), m => m.EndsWith("backup-started: Documents"));
                    return true;
                });
        }

        [Fact]
        public void HelpAndAboutLinksShowTheSupportContactsAndTheVersion()
        {
            Run(new string[0], data =>
            {
                // Link's result is not checked, and each view is asserted right after the switch.
                MainWindow.Link("help");
                Assert.Equal("help", Controller.ActiveView);
                Assert.Equal("support@example.com", Text("lnkSupportContactMail"));
                Assert.Equal("https://www.example.com", Text("lnkSupportHome"));
                MainWindow.Link("about");
                Assert.Equal("about", Controller.ActiveView);
                Assert.Equal(Application.ProductVersion, Text("lblVersion"));
                return true;
            });
        }

        [Fact]
        public void RetentionChangedInOnlineStorageIsHeldByTheServer()
        {
            string files = Run(new string[0],
                data => MainWindow.Link("remote"),
                data =>
                {
                    ListView list = MainWindow.Find<ListView>("FilesView");
                    // Gives false until the list shows an entry named after this machine.
                    ListViewItem computer = list.Items.Cast<ListViewItem>().SingleOrDefault(i => i.Text == Environment.MachineName);
                    if (computer == null)
                        return false;
                    list.Focus();
                    computer.Selected = true;
                    return true;
                },
                data =>
                {
                    Button more = MainWindow.Find<Button>("btnMore");
                    // Gives false while More is still disabled.
                    if (!more.Enabled)
                        return false;
                    // The dialog shows the stored 30 days; the question names the new 45.
                    MainWindow.Answer("RetentionAlterDlg", dialog =>
                    {
                        ((NumericUpDown)dialog.Controls.Find("updnRetention", true)[0]).Value = ((RetentionAlterDlg)dialog).RetentionValue == 30 ? 45 : 1;
                        // With the line above, 45 is entered only when the dialog shows 30,
                        // otherwise 1, and the confirmation is answered Yes only when its text
                        // holds 45, so the final assert passes only if both hold.
                        MainWindow.Answer("MessageBoxForm", box => box.DialogResult = MessageText(box).Contains("45") ? DialogResult.Yes : DialogResult.No);
                        ((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick();
                    });
                    // The retention item is found in More's context menu by its localized text;
                    // both handlers were registered before this click opens the dialog.
                    more.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == ResourceStrings.GetString("ALTERRETENTIONBUTTON")).PerformClick();
                    return true;
                },
                data => File.ReadAllText(File.ReadAllText(Path.Combine(data, "server.txt"))).Contains("retention="));
            // The last step waited until the record had a retention attribute at all; here its
            // value must be 45.
            Assert.Contains("retention=\"45\"", files);
        }

        /// <summary>
        /// Runs the client with the arguments and the steps; gives the server's record of this
        /// computer's files as the client left it.
        /// </summary>
        private static string Run(string[] arguments, params Func<string, bool>[] steps)
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                string files = Path.Combine(server.DataFolder, "demo", Environment.MachineName + ".xml");
                Directory.CreateDirectory(Path.GetDirectoryName(files));
                File.WriteAllText(files, "<files><file path='C_ROOT\\Documents\\letter.txt'><version number='1' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-03-01T09:00:00Z' size='37'/></file></files>");
                string folder = MainWindow.NewFolder();
                // server.txt holds only the record's path, so a step can reach the record from the
                // client's folder.
                File.WriteAllText(Path.Combine(folder, "server.txt"), files);
                ScheduleTask task = new ScheduleTask { TaskName = "Documents", RealScheduler = new Once { RunOnceDate = DateTime.Today.AddDays(1), StartHour = 10, StartMinute = 0 } };
                MainWindow.Run(server, folder, new ScheduleTasks { task }, MainWindow.Demo, new[] { new MainWindow.Client { Arguments = arguments } }, steps);
                return File.ReadAllText(files);
            }
        }

        private static string Text(string name)
        {
            Control[] found = Controller.MainForm.Controls.Find(name, true);
            // Find searches child controls at any depth and the first match is taken.
            return found.Length == 0 ? null : found[0].Text;
        }

        /// <summary>The message of a message box: Mono's draws it, keeping it in a field.</summary>
        private static string MessageText(Form box)
        {
            // Where the field is absent, the text is built by joining the Text of the box's direct
            // children, starting from an empty string.
            FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return field == null ? box.Controls.Cast<Control>().Aggregate(string.Empty, (all, c) => all + c.Text) : (string)field.GetValue(box);
        }
    }
}
