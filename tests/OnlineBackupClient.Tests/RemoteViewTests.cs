using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Xml;
using DalnoVan;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Views;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class RemoteViewTests
    {
        private static string[] Listed(BASystemView view)
        {
            return view.FilesView.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t, StringComparer.Ordinal).ToArray();
        }

        /// <summary>Selects the row and double-clicks it, as the user does.</summary>
        private static void DoubleClick(BASystemView view, string row)
        {
            view.FilesView.Items.Cast<ListViewItem>().Single(i => i.Text == row).Selected = true;
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view.FilesView, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        private static void Click(Form main, string button)
        {
            ((ToolStrip)main.Controls.Find("BASystemToolStrip", true).Single()).Items[button].PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Online storage, opened from the main window, lists the account's computers; a double-click
        /// in the list opens a computer, its drive and a folder in the tree, and Back and Forward
        /// walk back and forth below the drive.
        /// </summary>
        [Fact]
        public void DoubleClickedRowsOpenInTheTreeAndBackAndForwardWalkBelowTheDrive()
        {
            using (BAWebServiceStandIn server = RestoreTests.Server())
            {
                string folder = SchedulerTests.NewFolder();
                XmlDocument xml = new XmlDocument();
                xml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceSettings.xml"));
                xml.SelectSingleNode("/ServiceSettings/ServicePort").InnerText = SchedulerTests.FreePort().ToString();
                xml.SelectSingleNode("/ServiceSettings/webref").InnerText = server.ServerUrl + "/DalnoVanServices/BAWebService.asmx";
                xml.SelectSingleNode("/ServiceSettings/Account").InnerXml = "<UserName>anna</UserName><Password>secret</Password>";
                xml.Save(Path.Combine(folder, "ServiceSettings.xml"));
                Environment.SetEnvironmentVariable("ONLINEBACKUP_DATA", folder);
                Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
                Singleton<ServiceSettingsEngine>.Instance.Load();
                ServiceController controller = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
                BAMainForm main = null;
                try
                {
                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                    FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                    RemoteServiceSettings.Load();
                    main = (BAMainForm)Controller.MainForm;
                    main.Show();
                    Controller.GoTo("remote");
                    BASystemView view = (BASystemView)Controller.GetViewInstance("remote");
                    SchedulerTests.WaitUntil(() =>
                    {
                        Application.DoEvents();
                        return view.FilesView.Items.Count > 0;
                    });
                    Assert.Equal(new[] { "ANNA-PC", "OLD-PC" }, Listed(view));

                    DoubleClick(view, "ANNA-PC");
                    Assert.Equal("ANNA-PC", view.RemoteTree.SelectedNode.Text);
                    Assert.Equal(new[] { "C_ROOT" }, Listed(view));
                    DoubleClick(view, "C_ROOT");
                    string drive = view.RemoteTree.SelectedNode.FullPath;
                    Assert.EndsWith(";ANNA-PC;C:", drive);
                    Assert.Equal(new[] { "Docs" }, Listed(view));
                    DoubleClick(view, "Docs");
                    Assert.Equal(drive + ";Docs", view.RemoteTree.SelectedNode.FullPath);
                    Assert.Equal(new[] { "Photos", "letter.txt" }, Listed(view));

                    Click(main, "sbBackButton");
                    Assert.Equal(drive, view.RemoteTree.SelectedNode.FullPath);
                    Click(main, "sbForwardButton");
                    Assert.Equal(drive + ";Docs", view.RemoteTree.SelectedNode.FullPath);
                }
                finally
                {
                    if (main != null)
                    {
                        Application.Idle -= main.OnIdle;
                    }
                    Controller.ShutDown();
                    typeof(RemoteServiceSettings).GetField("serviceSettingsValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    controller.Stop();
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
