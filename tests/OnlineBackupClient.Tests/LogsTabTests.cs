using System;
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
        private static bool announced;

        /// <summary>
        /// An event logged while the Reports tab shows is listed when the Logs tab is first opened;
        /// Send report with the event selected, answered Yes, sends it to the provider.
        /// </summary>
        [Fact]
        public void EventLoggedBeforeTheLogsTabIsFirstShownIsListedThereAndSentWhenSelected()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, MainWindow.NewFolder(), new ScheduleTasks(), SendingTheLoggedEvent(
                    // The notice that the report went out.
                    data => CloseNotice(),
                    data =>
                    {
                        Assert.Contains("disk full", File.ReadAllText(Directory.GetFiles(Path.Combine(data, "Outbox"), "*-logs.txt").Single()));
                        return true;
                    }));
            }
        }

        /// <summary>
        /// A report that the service fails to send (its outbox is a file) is not announced as sent;
        /// the failure is listed among the logs.
        /// </summary>
        [Fact]
        public void ReportThatFailsToSendIsListedAsAnErrorAndNotAnnouncedAsSent()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                string folder = MainWindow.NewFolder();
                File.WriteAllText(Path.Combine(folder, "Outbox"), string.Empty);
                MainWindow.Run(server, folder, new ScheduleTasks(), SendingTheLoggedEvent(
                    data =>
                    {
                        announced |= CloseNotice();
                        ListView list = MainWindow.Find<ListView>("TasksView");
                        return list.Items.Cast<ListViewItem>().Any(i => i.SubItems[3].Text == "Error while sending the logs report");
                    },
                    data =>
                    {
                        Assert.False(announced);
                        return true;
                    }));
            }
        }

        /// <summary>
        /// Closes the message box that the client shows, if any; whether one was shown.
        /// </summary>
        private static bool CloseNotice()
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
            if (box != null)
            {
                MainWindow.Controls(box).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            }
            return box != null;
        }

        /// <summary>
        /// Logs an event, selects it in the Logs tab and sends it, answering Yes; then the steps.
        /// </summary>
        private static Func<string, bool>[] SendingTheLoggedEvent(params Func<string, bool>[] steps)
        {
            return new Func<string, bool>[]
            {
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
                }
            }.Concat(steps).ToArray();
        }
    }
}
