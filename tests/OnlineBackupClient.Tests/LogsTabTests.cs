using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Views;
using DalnoVan.XPTaskBar.XPTab;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class LogsTabTests
    {
        /// <summary>An event logged while the Reports tab shows is listed when the Logs tab is first opened.</summary>
        [Fact]
        public void EventLoggedBeforeTheLogsTabIsFirstShownIsListedThere()
        {
            string folder = SchedulerTests.NewFolder();
            Process service = SchedulerTests.StartService(folder, SchedulerTests.FreePort());
            try
            {
                Singleton<ServiceSettingsEngine>.Instance.SettingsLocation = () => () => folder;
                Singleton<ServiceSettingsEngine>.Instance.Load();
                FactoryManager.Instance.RemoteObjectsFactory = new RemoteObjectsFatoryImpl();
                ILogging logging = null;
                SchedulerTests.WaitUntil(() =>
                {
                    try
                    {
                        logging = FactoryManager.Instance.RemoteObjectsFactory.Logging;
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                });
                using (Form host = new Form())
                using (LogsAndReports view = new LogsAndReports())
                {
                    host.Controls.Add(view.MainPanel);
                    host.Show();
                    Application.DoEvents();
                    bool logged = false;
                    logging.LogQueueChanged += () => logged = true;
                    logging.LogError("disk full", null);
                    SchedulerTests.WaitUntil(() =>
                    {
                        Application.DoEvents();
                        return logged;
                    });

                    ((YaTabControl)host.Controls.Find("tabControlReportLogs", true).Single()).SelectedIndex = 1;
                    Application.DoEvents();
                    ListView list = (ListView)host.Controls.Find("TasksView", true).Single();
                    Assert.Equal(new[] { "disk full" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text));
                }
            }
            finally
            {
                service.Kill();
                service.WaitForExit();
                Directory.Delete(folder, true);
            }
        }
    }
}
