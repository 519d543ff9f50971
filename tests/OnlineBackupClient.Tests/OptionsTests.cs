using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DalnoVan;
using DalnoVan.Common.Scheduler;
using DalnoVan.WebService.BAService;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Entities.Settings;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Views;
using DalnoVan.XPTaskBar.XPTab;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class OptionsTests
    {
        /// <summary>
        /// Runs the server stand-in with an account of the profile that shows the SQL Server and
        /// Exchange pages, and the main window on it; once the profile has come from the server,
        /// the step runs there (the data folder's accounts.txt names the server's accounts.xml).
        /// Then, while the service still runs, the test gets the data folder, the server and what
        /// the step noted.
        /// </summary>
        private static void WithClient(Func<string, bool> step, System.Action<string, BAWebServiceStandIn, string[]> test)
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(
                "<accounts><account userName='anna' password='old' accountType='1' userProfile='ADVANCED' language='EN' /></accounts>"))
            {
                string folder = MainWindow.NewFolder();
                File.WriteAllText(Path.Combine(folder, "accounts.txt"), Path.Combine(server.DataFolder, "accounts.xml"));
                MainWindow.Run(server, folder, new ScheduleTasks(), "<UserName>anna</UserName><Password>old</Password>",
                    new[] { new MainWindow.Client { After = () => test(folder, server, File.ReadAllLines(Path.Combine(folder, "noted.txt"))) } },
                    data => RemoteServiceSettings.Settings.UserProfile == UserProfileTypes.ADVANCED,
                    step);
            }
        }

        private static string Node(string file, string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            return xml.SelectSingleNode(path).InnerText;
        }

        /// <summary>
        /// The side bar's Options shows the options view: Cancel drops an edit on the VSS page;
        /// Diagnostics switched on is stored on Apply, which asks to restart; Yes restarts the
        /// service, which then holds Diagnostics as stored; a changed flag stays on the client's side.
        /// </summary>
        [Fact]
        public void DiagnosticsAppliedInOptionsIsStoredAndYesRestartsTheService()
        {
            WithClient(data => OptionsClient.Note(data, new OptionsClient().CancelVssThenApplyDiagnostics()), (folder, server, noted) =>
            {
                Assert.Equal(new[] { "VSS kept: True", "restart asked" }, noted);

                Assert.Equal("true", Node(Path.Combine(folder, "ServiceSettings.xml"), "/ServiceSettings/Diagnostics"));
                FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                ServiceSettings held = FactoryManager.Instance.RemoteObjectsFactory.SettingsManager.Settings;
                Assert.True(held.Diagnostics);
                held.DiagnosticsChanged = true;
                FactoryManager.Instance.RemoteObjectsFactory.SettingsManager.Settings = held;
                Assert.False(FactoryManager.Instance.RemoteObjectsFactory.SettingsManager.Settings.DiagnosticsChanged);
            });
        }

        /// <summary>
        /// General page, Change password: a wrong current password is refused with a message and
        /// changes nothing; the right one changes the password on the server and in the settings,
        /// without an edit not applied yet, which Cancel then drops.
        /// </summary>
        [Fact]
        public void ChangePasswordRefusesAWrongCurrentPasswordAndStoresTheNewOne()
        {
            WithClient(data => OptionsClient.Note(data, new OptionsClient().ChangePassword("wrong", "new", File.ReadAllText(Path.Combine(data, "accounts.txt")), Path.Combine(data, "ServiceSettings.xml"))), (folder, server, noted) =>
            {
                string accounts = Path.Combine(server.DataFolder, "accounts.xml");
                Assert.Equal(new[] { "refused, server: old", "e-mail report after Cancel: false" }, noted);
                Assert.Equal("new", Node(accounts, "/accounts/account/@password"));
                Assert.Equal("new", Node(Path.Combine(folder, "ServiceSettings.xml"), "/ServiceSettings/Account/Password"));
            });
        }

        /// <summary>
        /// Apply with a temp folder that can't be made (a file stands at its path) fails and leaves
        /// Apply on, so that the edits can be applied again.
        /// </summary>
        [Fact]
        public void ApplyThatFailsLeavesTheEditsToApplyAgain()
        {
            WithClient(data => OptionsClient.Note(data, new OptionsClient().ApplyTempFolder(Path.Combine(data, "accounts.txt", "Temp"))), (folder, server, noted) =>
                Assert.Equal(new[] { "Apply after the failure: True" }, noted));
        }

        /// <summary>
        /// On this machine (no Outlook, Exchange or SQL Server) the MAPI page gives the
        /// wrapper's reason and switches MAPI backup off, Exchange backup can't be switched on, and
        /// a stored SQL instance that the registry no longer lists is not offered.
        /// </summary>
        [Fact]
        public void OptionsOfferNoPluginThisMachineLacks()
        {
            WithClient(data => OptionsClient.Note(data, new OptionsClient().OpenOptionsWithPluginsOn()), (folder, server, shown) =>
            {
                Assert.Equal(new[] { "MAPI enabled: False", "MAPI on: False", "Exchange enabled: False", "SQL instances: 0" }, shown.Take(4));
                Assert.Contains("MAPI subsystem", shown.Last());
            });
        }

        /// <summary>
        /// What the user does in the main window's options.
        /// </summary>
        private sealed class OptionsClient
        {
            private readonly Form main = Controller.MainForm;

            /// <summary>Keeps the lines in the data folder's noted.txt.</summary>
            public static bool Note(string folder, string[] lines)
            {
                File.WriteAllLines(Path.Combine(folder, "noted.txt"), lines);
                return true;
            }

            /// <summary>Clicks the side bar's Options link.</summary>
            private void OpenOptions()
            {
                LinkLabel link = All(main).OfType<LinkLabel>().Single(l => l.Tag is Task && ((Task)l.Tag).View == TaskConstants.OPTIONS_TASK);
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                Application.DoEvents();
            }

            private static IEnumerable<Control> All(Control parent)
            {
                return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
            }

            private T Find<T>(string name, Control within = null) where T : Control
            {
                return (T)(within ?? main).Controls.Find(name, true)[0];
            }

            /// <summary>
            /// Runs the action while a timer hands the topmost dialog to the handler, and gives what
            /// the handler noted. The handler posts its clicks (Click), as a timer does not tick
            /// again while a dialog opened in its tick is shown.
            /// </summary>
            private static List<string> Answering(System.Action action, Func<Form, string> handler)
            {
                List<string> noted = new List<string>();
                using (Timer timer = new Timer { Interval = 200 })
                {
                    timer.Tick += delegate
                    {
                        Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                        string note = dialog == null ? null : handler(dialog);
                        if (note == null && dialog != null && dialog.GetType().Name == "MessageBoxForm")
                        {
                            note = "unexpected: " + dialog.Text;
                            dialog.BeginInvoke(new MethodInvoker(dialog.Close));
                        }
                        if (note != null)
                        {
                            noted.Add(note);
                        }
                    };
                    timer.Start();
                    action();
                }
                return noted;
            }

            private static void Click(Button button)
            {
                button.BeginInvoke(new MethodInvoker(button.PerformClick));
            }

            /// <summary>A message box's button (Mono's have no DialogResult set, only their text).</summary>
            private static Button ButtonOf(Form dialog, string text)
            {
                return dialog.GetType().Name == "MessageBoxForm" ? dialog.Controls.OfType<Button>().FirstOrDefault(b => b.Text == text) : null;
            }

            public string[] CancelVssThenApplyDiagnostics()
            {
                OpenOptions();
                Find<CheckBox>("VSSEnabled").Checked = false;
                Find<Button>("btnCancelButton").PerformClick();
                string kept = "VSS kept: " + (Find<CheckBox>("VSSEnabled").Checked && RemoteServiceSettings.Settings.VSSEnabled);

                Find<CheckBox>("Diagnostics").Checked = true;
                List<string> asked = Answering(() => Find<Button>("btnApplyButton").PerformClick(), dialog =>
                {
                    Button yes = ButtonOf(dialog, "Yes");
                    if (yes == null)
                    {
                        return null;
                    }
                    Click(yes);
                    return "restart asked";
                });
                return new[] { kept }.Concat(asked).ToArray();
            }

            public string[] ChangePassword(string wrong, string newPassword, string accounts, string settings)
            {
                OpenOptions();
                Find<CheckBox>("SendBakupStatusReport").Checked = true;
                string current = RemoteServiceSettings.Settings.Account.Password;
                int tries = 0;
                List<string> noted = Answering(() => Find<Button>("btnChangePassword").PerformClick(), dialog =>
                {
                    if (dialog is AccountView)
                    {
                        TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
                        if (tries++ == 0)
                        {
                            boxes[0].Text = wrong;
                            boxes[1].Text = boxes[2].Text = newPassword;
                        }
                        else
                        {
                            boxes[0].Text = current;
                        }
                        Click((Button)dialog.AcceptButton);
                        return null;
                    }
                    Button ok = ButtonOf(dialog, "OK");
                    if (ok == null)
                    {
                        return null;
                    }
                    XmlDocument xml = new XmlDocument();
                    xml.Load(accounts);
                    Click(ok);
                    return "refused, server: " + xml.SelectSingleNode("/accounts/account/@password").InnerText;
                });
                Find<Button>("btnCancelButton").PerformClick();
                noted.Add("e-mail report after Cancel: " + Node(settings, "/ServiceSettings/SendBackupStatusReport"));
                return noted.ToArray();
            }

            public string[] ApplyTempFolder(string temp)
            {
                OpenOptions();
                Find<TextBox>("TempDirectory").Text = temp;
                try
                {
                    Find<Button>("btnApplyButton").PerformClick();
                }
                catch (IOException)
                {
                }
                return new[] { "Apply after the failure: " + Find<Button>("btnApplyButton").Enabled };
            }

            public string[] OpenOptionsWithPluginsOn()
            {
                RemoteServiceSettings.Settings.ActivateMAPI = true;
                RemoteServiceSettings.Settings.ActivateExchange = true;
                RemoteServiceSettings.Settings.SqlServers = new[] { new SqlServerSettings(@"HOST\GONE") { IsChecked = true } };
                RemoteServiceSettings.Update();
                OpenOptions();
                Control mapi = Find<YaTabPage>("MAPITab");
                return new[]
                {
                    "MAPI enabled: " + Find<CheckBox>("ActivateMAPIBackup_Check", mapi).Enabled,
                    "MAPI on: " + RemoteServiceSettings.Settings.ActivateMAPI,
                    "Exchange enabled: " + Find<CheckBox>("ActivateExchange").Enabled,
                    "SQL instances: " + Find<CheckedListBox>("checkedListBoxSQLServer").Items.Count,
                    Find<Label>("MAPIComment_Label", mapi).Text
                };
            }
        }
    }
}
