/*
 * Tests the next-start calculation and validation of the schedule types from a fixed Wednesday
 * noon, and the task editor's hidden-folder listing. It also covers three main-window runs: a
 * missed task offered at start-up, a task that runs by itself a minute ahead, and a new task
 * refused an existing name. Each window run gets a new data folder and task from Task and goes
 * through its steps against a BAWebServiceStandIn.
 */
using System;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.StateConstants;
using DalnoVan.Common.Utils;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Proxy;
using DalnoVan.Views;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class SchedulerTests
    {
        // A Wednesday.
        private static readonly DateTime Now = new DateTime(2026, 12, 16, 12, 0, 0);

        [Fact]
        public void OnceRunsOnItsDateUntilDoneOrPast()
        {
            // Two days ahead at 8:30. After 9:00 on that day the time has passed and the result is
            // DateTime.MaxValue, as it also is once RunOnceDone is set.
            Once once = new Once { RunOnceDate = Now.Date.AddDays(2), StartHour = 8, StartMinute = 30 };
            Assert.Equal(new DateTime(2026, 12, 18, 8, 30, 0), once.GetNextStart(Now));
            Assert.Equal(DateTime.MaxValue, once.GetNextStart(new DateTime(2026, 12, 18, 9, 0, 0)));
            once.RunOnceDone = true;
            Assert.Equal(DateTime.MaxValue, once.GetNextStart(Now));
        }

        [Fact]
        public void WeeklyRunsOnTheNextCheckedDayCountingMondayAsOne()
        {
            Weekly weekly = new Weekly { StartHour = 10, StartMinute = 0 };
            weekly.StartDays.Clear();
            // Days count Monday as 1 and Sunday as 7; from Wednesday, the next checked day is
            // Sunday, four days on.
            weekly.StartDays.AddRange(new[] { 1, 7 });
            Assert.Equal(new DateTime(2026, 12, 20, 10, 0, 0), weekly.GetNextStart(Now));
            weekly.StartDays.Remove(7);
            // Without Sunday, the next checked day is Monday, five days on.
            Assert.Equal(new DateTime(2026, 12, 21, 10, 0, 0), weekly.GetNextStart(Now));
            weekly.StartDays.Add(3);
            weekly.StartHour = 13;
            // Wednesday itself at 13:00 is still ahead of noon, so it is taken on the same day.
            Assert.Equal(new DateTime(2026, 12, 16, 13, 0, 0), weekly.GetNextStart(Now));
        }

        [Fact]
        public void MonthlyRunsOnTheWeekdayOfTheChosenWeekOrNextMonth()
        {
            // Second Tuesday: 8 December has passed, so 12 January.
            Monthly monthly = new Monthly { StartWeek = 1, StartDay = 2, StartHour = 6, StartMinute = 15 };
            // StartWeek counts from 0 (1 is the second week) and StartDay counts Sunday as 0 (2 is
            // Tuesday), unlike Weekly, which counts Monday as 1.
            Assert.Equal(new DateTime(2027, 1, 12, 6, 15, 0), monthly.GetNextStart(Now));
            // Fourth Sunday of December is still ahead.
            monthly.StartWeek = 3;
            monthly.StartDay = 0;
            // StartWeek 3 with StartDay 0 is the fourth Sunday, which is still ahead in the
            // current month.
            Assert.Equal(new DateTime(2026, 12, 27, 6, 15, 0), monthly.GetNextStart(Now));
        }

        [Fact]
        public void MultipleDailyTakesTheEarliestTimeStillAheadElseTomorrows()
        {
            MultipleDaily daily = new MultipleDaily();
            daily.MultiTimes.Add(new Time(Now.Date.AddHours(9)));
            daily.MultiTimes.Add(new Time(Now.Date.AddHours(18).AddMinutes(45)));
            // The times are added out of order; the earliest still ahead of noon is 14:00, not the
            // next one in the list.
            daily.MultiTimes.Add(new Time(Now.Date.AddHours(14)));
            Assert.Equal(new DateTime(2026, 12, 16, 14, 0, 0), daily.GetNextStart(Now));
            // At 19:00 all three times have passed, so the result is the earliest, 9:00, on the
            // next day.
            Assert.Equal(new DateTime(2026, 12, 17, 9, 0, 0), daily.GetNextStart(Now.Date.AddHours(19)));
        }

        [Fact]
        public void ValidationNamesWhatIsMissing()
        {
            Weekly weekly = new Weekly();
            // A new Weekly is already valid, so it starts with days chosen.
            Assert.Equal(TaskValidationStatus.Correct, weekly.IsValid);
            weekly.StartDays.Clear();
            Assert.Equal(TaskValidationStatus.NoWeeklyDaySelected, weekly.IsValid);
            Assert.Equal(TaskValidationStatus.NoTimeSelected, new MultipleDaily().IsValid);
            // StartWeek 4 and StartDay 7 are refused, each with its own status.
            Assert.Equal(TaskValidationStatus.NoMonthlyWeekSelected, new Monthly { StartWeek = 4 }.IsValid);
            Assert.Equal(TaskValidationStatus.NoMonthlySelected, new Monthly { StartDay = 7 }.IsValid);
            // Once is judged against today's date: yesterday is in the past, and tomorrow is
            // correct.
            Assert.Equal(TaskValidationStatus.RunOnceInPast, new Once { RunOnceDate = DateTime.Today.AddDays(-1) }.IsValid);
            Assert.Equal(TaskValidationStatus.Correct, new Once { RunOnceDate = DateTime.Today.AddDays(1) }.IsValid);
        }

        [Fact]
        public void HiddenFoldersAreListedOnlyWhenTheEditedTaskShowsThem()
        {
            string folder = MainWindow.NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "docs"));
            Directory.CreateDirectory(Path.Combine(folder, ".hidden"));
            ScheduleTask task = new ScheduleTask();
            try
            {
                // GetFolderItems reads ShowHiddenFiles from the task in Controller.State.Data, so
                // the edited task is put there. ".hidden" is left out until the flag is on.
                Controller.State.Data = new ScheduleTaskStateData(task, null);
                Assert.Single(CheckedFSHelper2.GetFolderItems(folder));
                task.ShowHiddenFiles = true;
                Assert.Equal(2, CheckedFSHelper2.GetFolderItems(folder).Count);
            }
            finally
            {
                // The static state is cleared and the folder removed even when an assertion fails.
                Controller.State.Data = null;
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A task whose time passed while the service was stopped is offered when the main window
        /// comes up; Yes runs it, Home shows its run, and as its box "shut down" is ticked, the
        /// shut-down question follows, whose OK the service notes.
        /// </summary>
        [Fact]
        public void MissedTaskIsOfferedAtTheNextStartYesRunsItAndTheShutDownIsAsked()
        {
            DateTime missed = DateTime.Now.AddMinutes(-1);
            string folder;
            // A Once task at the minute just passed, with shut-down checked.
            ScheduleTask task = Task("missed", new Once { RunOnceDate = missed.Date, StartHour = missed.Hour, StartMinute = missed.Minute }, out folder);
            task.IsShutDownComputerChecked = true;
            // Scheduler.txt holds a time ten minutes back, in round-trip format, before the task's
            // minute. The task's time therefore falls in the time the service was not running.
            File.WriteAllText(Path.Combine(folder, "Scheduler.txt"), DateTime.Now.AddMinutes(-10).ToString("o", CultureInfo.InvariantCulture));
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, folder, new ScheduleTasks { task },
                    data =>
                    {
                        // Both answers are registered before Home shows: OK on the start dialog
                        // runs the task, and OK on the timed message confirms the shut-down.
                        MainWindow.Answer("StartBackupDlg", "OK");
                        MainWindow.Answer("MessageDialogWithTimer", "OK");
                        return MainWindow.Show("home");
                    },
                    data => MainWindow.Find<ListView>("listViewTasks").Items.Cast<ListViewItem>().Any(i => i.Text == "missed" && i.SubItems[2].Text == "Passed"),
                    data => File.ReadAllText(Path.Combine(data, "Logs.xml")).Contains("would be shut down"));
            }
        }

        /// <summary>
        /// A task scheduled for the coming minute runs by itself in that minute, and Home shows its run.
        /// </summary>
        [Fact]
        public void TaskScheduledAheadRunsByItselfAndHomeShowsIt()
        {
            // At least 15 seconds ahead, so that the service is up before.
            DateTime next = DateTime.Now.AddSeconds(75);
            string folder;
            ScheduleTask task = Task("soon", new Once { RunOnceDate = next.Date, StartHour = next.Hour, StartMinute = next.Minute }, out folder);
            // The report's time starts with that minute (the steps run in the client's AppDomain).
            File.WriteAllText(Path.Combine(folder, "minute.txt"), next.ToString("yyyy-MM-ddTHH:mm", CultureInfo.InvariantCulture));
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                // The first step also needs an empty task list on Home, so the task has not run
                // yet. The last step waits until the task shows Passed and Reports.xml contains
                // the minute from minute.txt.
                MainWindow.Run(server, folder, new ScheduleTasks { task },
                    data => MainWindow.Show("home") && MainWindow.Find<ListView>("listViewTasks").Items.Count == 0,
                    data => MainWindow.Find<ListView>("listViewTasks").Items.Cast<ListViewItem>().Any(i => i.Text == "soon" && i.SubItems[2].Text == "Passed")
                        && File.ReadAllText(Path.Combine(data, "Reports.xml")).Contains(File.ReadAllText(Path.Combine(data, "minute.txt"))));
            }
        }

        /// <summary>
        /// The task dialog keeps OK off while a new task has an existing task's name.
        /// </summary>
        [Fact]
        public void NewTaskCannotTakeAnExistingTasksName()
        {
            string folder;
            ScheduleTask task = Task("docs", new Weekly(), out folder);
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, folder, new ScheduleTasks { task },
                    data => MainWindow.Show("schedule") && MainWindow.Find<ListView>("TasksView").Items.Count == 1,
                    data =>
                    {
                        // The name is set to the existing "docs". If OK is still on, the name
                        // stays "docs" and the final list check fails; otherwise it is renamed to
                        // "mail" before OK is clicked.
                        MainWindow.Answer("BackupTabView", dialog =>
                        {
                            TextBox name = MainWindow.Controls(dialog).OfType<TextBox>().Single(t => t.Name == "TaskName");
                            name.Text = "docs";
                            name.Text = ((Button)dialog.AcceptButton).Enabled ? "docs" : "mail";
                            ((Button)dialog.AcceptButton).PerformClick();
                        });
                        // Opens the new-task dialog that is answered above.
                        return MainWindow.Click("NewTaskButton");
                    },
                    data => MainWindow.Find<ListView>("TasksView").Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t).SequenceEqual(new[] { "docs", "mail" }));
            }
        }

        /// <summary>
        /// A task that takes the file a.txt of a new folder.
        /// </summary>
        private static ScheduleTask Task(string name, BaseScheduler scheduler, out string folder)
        {
            // Each task gets its own data folder with a.txt holding the task name, the only file
            // the task backs up.
            folder = MainWindow.NewFolder();
            string file = Path.Combine(folder, "a.txt");
            File.WriteAllText(file, name);
            ScheduleTask task = new ScheduleTask { TaskName = name, RealScheduler = scheduler };
            task.Files.Add(file);
            return task;
        }
    }
}
