using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Xml;
using DalnoVan;
using DalnoVan.Common.Entities;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Facade;
using DalnoVan.Facade.Options;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Options.Facade;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Views;
using DalnoVan.WebService.BAService;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class OptionsTests
    {
        /// <summary>
        /// Runs the service stand-in on a data folder whose ServiceSettings.xml is the shipped one
        /// with a free port and the given web service address; the client settings live there too.
        /// </summary>
        private static void WithService(string webref, Action<string> test)
        {
            string folder = Path.Combine(Path.GetTempPath(), "obc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "ServiceSettings.xml");
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
            probe.Stop();
            xml.SelectSingleNode("/ServiceSettings/webref").InnerText = webref;
            xml.SelectSingleNode("/ServiceSettings/Account").InnerXml = "<UserName>anna</UserName><Password>old</Password>";
            xml.Save(file);
            Environment.SetEnvironmentVariable("ONLINEBACKUP_DATA", folder);
            Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            Singleton<ServiceSettingsEngine>.Instance.Load();
            Singleton<ClientSettingsEngine>.Instance.SettingsLocation = () => () => folder;
            Singleton<ClientSettingsEngine>.Instance.Load();

            ServiceController controller = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
            try
            {
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                RemoteServiceSettings.Load();
                test(folder);
            }
            finally
            {
                // Later tests read RemoteServiceSettings afresh from their own service.
                typeof(RemoteServiceSettings).GetField("serviceSettingsValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                controller.Stop();
                controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Runs the action on the modal dialog the call opens; forms other than the first dialog
        /// (message boxes) are closed.
        /// </summary>
        private static T OnDialog<T>(Func<T> call, Action<Form> action)
        {
            Form dialog = null;
            Timer opener = new Timer { Interval = 200 };
            Timer closer = new Timer { Interval = 200 };
            opener.Tick += (s, e) =>
            {
                if (Application.OpenForms.Count > 0)
                {
                    opener.Stop();
                    dialog = Application.OpenForms[0];
                    action(dialog);
                }
            };
            closer.Tick += (s, e) =>
            {
                foreach (Form other in Application.OpenForms.Cast<Form>().Where(f => dialog != null && f != dialog).ToArray())
                {
                    other.Close();
                }
            };
            opener.Start();
            closer.Start();
            try
            {
                return call();
            }
            finally
            {
                opener.Dispose();
                closer.Dispose();
            }
        }

        private static TControl Find<TControl>(Form dialog, string name) where TControl : Control
        {
            return (TControl)dialog.Controls.Find(name, true).Single();
        }

        private static string Node(string file, string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            return xml.SelectSingleNode(path).InnerText;
        }

        [Fact]
        public void OptionsChangedInTheDialogAreStoredOnOkAndDroppedOnCancel()
        {
            WithService("http://127.0.0.1:1/x", folder =>
            {
                ServiceSettings settings = FactoryManager.Instance.RemoteObjectsFactory.SettingsManager.Settings;
                bool saved = OnDialog(() => OptionsDialogController.CallOptionsDialog(settings), dialog =>
                {
                    Find<CheckBox>(dialog, "ShowHiddenFiles").Checked = true;
                    Find<CheckBox>(dialog, "LogReports").Checked = true;
                    Find<NumericUpDown>(dialog, "BandwidthUsage").Value = 50;
                    Find<Control>(dialog, "VersioningOptions").Controls[0].Controls.OfType<RetentionControl>().Single().RetentionValue = 30;
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                Assert.True(saved);
                Assert.True(settings.LogReportsChanged);
                FactoryManager.Instance.RemoteObjectsFactory.SettingsManager.Settings = settings;

                string serviceFile = Path.Combine(folder, "ServiceSettings.xml");
                string clientFile = Path.Combine(folder, "ClientSettings.xml");
                Assert.Equal("true", Node(serviceFile, "/ServiceSettings/LogReports"));
                Assert.Equal("50", Node(serviceFile, "/ServiceSettings/BandwidthUsage"));
                Assert.Equal("30", Node(serviceFile, "/ServiceSettings/RetentionValue"));
                Assert.Equal("true", Node(clientFile, "/ClientSettings/ShowHiddenFiles"));

                saved = OnDialog(() => OptionsDialogController.CallOptionsDialog(settings), dialog =>
                {
                    Find<CheckBox>(dialog, "ShowHiddenFiles").Checked = false;
                    ((Button)dialog.CancelButton).PerformClick();
                });
                Assert.False(saved);
                Assert.True(ClientSettingsEngine.Instance.Settings.ShowHiddenFiles);
                Assert.Equal("true", Node(clientFile, "/ClientSettings/ShowHiddenFiles"));
            });
        }

        [Fact]
        public void NewPasswordIsKeptOnlyWhenTheServerAcceptsIt()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(
                "<accounts><account userName='anna' password='secret' accountType='1' userProfile='BusinessUser' language='EN' /></accounts>"))
            {
                WithService(server.ServerUrl + "/DalnoVanServices/BAWebService.asmx", folder =>
                {
                    string file = Path.Combine(folder, "ServiceSettings.xml");
                    string afterWrongPassword = null;
                    DialogResult result = OnDialog(() => new AccountView().ShowDialog(), dialog =>
                    {
                        TextBox password = dialog.Controls.OfType<TextBox>().Single();
                        password.Text = "wrong";
                        ((Button)dialog.AcceptButton).PerformClick();
                        afterWrongPassword = Node(file, "/ServiceSettings/Account/Password");
                        password.Text = "secret";
                        ((Button)dialog.AcceptButton).PerformClick();
                    });
                    Assert.Equal("old", afterWrongPassword);
                    Assert.Equal(DialogResult.OK, result);
                    Assert.Equal("secret", Node(file, "/ServiceSettings/Account/Password"));
                });
            }
        }

        [Fact]
        public void OptionsReloadWhenTheServerChangesTheAccountStatus()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(
                "<accounts><account userName='anna' password='old' accountType='1' userProfile='BusinessUser' language='EN' /></accounts>"))
            {
                WithService(server.ServerUrl + "/DalnoVanServices/BAWebService.asmx", folder =>
                {
                    IAccountInfoManager manager = FactoryManager.Instance.RemoteObjectsFactory.AccountInfoManager;
                    Func<Func<IAccountInfo, bool>, IAccountInfo> waitFor = condition =>
                    {
                        for (int i = 0; i < 100; i++)
                        {
                            IAccountInfo account = manager.CurrentAccount;
                            if (account != null && condition(account))
                            {
                                return account;
                            }
                            System.Threading.Thread.Sleep(100);
                        }
                        throw new System.TimeoutException();
                    };
                    IAccountInfo before = waitFor(a => true);
                    Assert.True(before.Active);
                    Assert.Equal(0, before.Status);
                    Assert.Equal(UserProfileTypes.BusinessUser, before.UserProfile);

                    string accounts = Path.Combine(server.DataFolder, "accounts.xml");
                    File.WriteAllText(accounts, File.ReadAllText(accounts).Replace("language=", "status='2' language="));
                    Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService").ExecuteCommand(ServiceCommands.WatchSettings);
                    IAccountInfo after = waitFor(a => a.Status == 2);

                    PropertyInfo cached = typeof(AccountEngine).GetProperty("Account");
                    object previous = cached.GetValue(AccountEngine.Instance);
                    cached.SetValue(AccountEngine.Instance, before);
                    using (OptionsTabView view = new OptionsTabView())
                    {
                        MethodInfo shouldReload = typeof(OptionsTabView).GetMethod("ShouldBeSettingsReloaded", BindingFlags.NonPublic | BindingFlags.Instance);
                        Assert.True((bool)shouldReload.Invoke(view, new object[] { after }));
                        Assert.False((bool)shouldReload.Invoke(view, new object[] { before }));
                    }
                    cached.SetValue(AccountEngine.Instance, previous);
                });
            }
        }
    }
}
