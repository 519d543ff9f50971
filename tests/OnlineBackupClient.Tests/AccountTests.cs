using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DalnoVan;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Dialogs;
using DalnoVan.Facade;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Views;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class AccountTests
    {
        /// <summary>
        /// An account of 1 KB on the server and 2 KB of data chosen in the backup wizard: once the
        /// service has counted the data, the warning says the account is too small; its "don't
        /// show again" is kept in ClientSettings.xml. The same data on an unlimited account (the
        /// server's quota taken away) brings no warning.
        /// </summary>
        [Fact]
        public void WizardWarnsWhenTheChosenDataExceedTheQuotaAndNeverOnAnUnlimitedAccount()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(
                "<accounts><account userName='anna' password='secret' accountType='1' userProfile='HomeUser' quota='0.001' language='EN' /></accounts>"))
            {
                string folder = OptionsTests.ServiceFolder(server, "secret", null);
                string data = Directory.CreateDirectory(Path.Combine(folder, "Data")).FullName;
                File.WriteAllBytes(Path.Combine(data, "report.doc"), new byte[2048]);
                Singleton<ClientSettingsEngine>.Instance.SettingsLocation = () => () => folder;
                Singleton<ClientSettingsEngine>.Instance.Load();
                ServiceController service = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
                try
                {
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                    FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                    RemoteServiceSettings.Load();
                    RemoteServiceSettings.Settings.PluginsReady = true;
                    RemoteServiceSettings.Update();
                    WaitFor(() => { AccountEngine.Instance.RefreshAccount(); return AccountEngine.Instance.Account != null; });

                    Assert.Equal(1, RunWizard(data));
                    XmlDocument client = new XmlDocument();
                    client.Load(Path.Combine(folder, "ClientSettings.xml"));
                    Assert.Equal("false", client.SelectSingleNode("/ClientSettings/ShowAcountTooSmallWarning").InnerText);

                    string accounts = Path.Combine(server.DataFolder, "accounts.xml");
                    File.WriteAllText(accounts, File.ReadAllText(accounts).Replace("quota='0.001'", string.Empty).Replace("quota=\"0.001\"", string.Empty));
                    service.ExecuteCommand(ServiceCommands.WatchSettings);
                    WaitFor(() => { AccountEngine.Instance.RefreshAccount(); return AccountEngine.Instance.IsUnlimited; });
                    ClientSettingsEngine.Instance.Settings.ShowAcountTooSmallWarning = true;
                    Assert.Equal(0, RunWizard(data));
                }
                finally
                {
                    Controller.ShutDown();
                    typeof(RemoteServiceSettings).GetField("serviceSettingsValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// Takes the folder in the wizard's data step and goes on to the schedule step, then waits
        /// until the wizard's task has its size; gives how often the warning came up (each one is
        /// closed with "don't show again" ticked).
        /// </summary>
        private static int RunWizard(string folder)
        {
            int warnings = 0;
            using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                closer.Tick += delegate
                {
                    AccountToSmallWarningDlg warning = Application.OpenForms.OfType<AccountToSmallWarningDlg>().FirstOrDefault();
                    if (warning != null)
                    {
                        warnings++;
                        ((CheckBox)warning.Controls.Find("checkBoxNeverShow", true)[0]).Checked = true;
                        ((Button)warning.Controls.Find("btnOK", true)[0]).PerformClick();
                    }
                };
                closer.Start();
                Controller.WizardForm.Show();
                Controller.GoTo("backup-start", "initialization", null);
                ((IWizardView)Controller.GetViewInstance("backup-start")).NextView();
                ((IWizardView)Controller.GetViewInstance("backup-profiles")).NextView();
                Control selectData = Controller.GetViewInstance("backup-data");
                LocalSystemView dataView = (LocalSystemView)selectData.GetType().GetField("dataView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(selectData);
                dataView.rslLocal.GoToFolder(folder);
                ((TreeView)dataView.rslLocal.Controls[0]).SelectedNode.Checked = true;
                ScheduleTask task = (ScheduleTask)Controller.State.Data;
                ((IWizardView)selectData).NextView();
                WaitFor(() => task.TotalSize >= 0);
                Application.DoEvents();
                Controller.ShutDown();
            }
            return warnings;
        }

        private static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }
    }
}
