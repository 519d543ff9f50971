using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalnoVan.Common.Scheduler;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.XPTaskBar.XPTab;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class LogsTabTests
    {
        private static bool logged;

        /// <summary>
        /// An event logged while the Reports tab shows is listed when the Logs tab is first opened;
        /// Send report with the event selected, answered Yes, sends it to the provider.
        /// </summary>
        [Fact]
        public void EventLoggedBeforeTheLogsTabIsFirstShownIsListedThereAndSentWhenSelected()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, MainWindow.NewFolder(), new ScheduleTasks(),
                    data =>
                    {
                        FactoryManager.Instance.RemoteObjectsFactory.Logging.LogQueueChanged += () => logged = true;
                        FactoryManager.Instance.RemoteObjectsFactory.Logging.LogError("disk full", null);
                        return MainWindow.Show("logs-reports");
                    },
                    data => logged && (MainWindow.Find<YaTabControl>("tabControlReportLogs").SelectedIndex = 1) == 1,
                    data =>
                    {
                        ListView list = MainWindow.Find<ListView>("TasksView");
                        Assert.Equal(new[] { "disk full" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text));
                        list.Focus();
                        return list.Items[0].Selected = true;
                    },
                    data =>
                    {
                        MainWindow.Answer("MessageBoxForm", "Yes");
                        return MainWindow.Click("SendReportButton");
                    },
                    data =>
                    {
                        // The notice that the report went out.
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                        if (box != null)
                        {
                            MainWindow.Controls(box).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                        }
                        return box != null;
                    },
                    data =>
                    {
                        Assert.Contains("disk full", File.ReadAllText(Directory.GetFiles(Path.Combine(data, "Outbox"), "*-logs.txt").Single()));
                        return true;
                    });
            }
        }
    }
}
