// Part of the stand-in for the local backup service: its scheduler. It starts each active task at
// its next time (ScheduleTask.NextStart), and offers the user, through the client, the tasks whose
// time passed while the service was not running. The time up to which it has started the tasks is
// kept in Scheduler.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DalnoVan.Common.Scheduler;
using DalnoVan.Entities;

namespace OnlineBackupService
{
    internal class Scheduler
    {
        private readonly AutoResetEvent reload = new AutoResetEvent(false);
        private readonly TasksManager tasks;
        private readonly Backuper backuper;
        private readonly GuiServiceCommunication gui;
        private readonly StatusMessages messages;
        private readonly string path;

        /// <param name="path">The Scheduler.txt file.</param>
        public Scheduler(TasksManager tasks, Backuper backuper, GuiServiceCommunication gui, StatusMessages messages, string path)
        {
            this.tasks = tasks;
            this.backuper = backuper;
            this.gui = gui;
            this.messages = messages;
            this.path = path;
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Reads the tasks' schedules again (the client's ScheduleReload command, tasks saved).
        /// </summary>
        public void Reload()
        {
            reload.Set();
        }

        private void Run()
        {
            while (!tasks.IsTasksLoaded())
            {
                Thread.Sleep(100);
            }
            DateTime checkedUntil = File.Exists(path)
                ? DateTime.Parse(File.ReadAllText(path), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : DateTime.Now;
            List<string> expired = Due(checkedUntil, DateTime.Now).Select(t => t.ID).ToList();
            bool reloaded = true;
            while (true)
            {
                if (reloaded)
                {
                    messages.Add("scheduler-tasks-loaded", string.Empty);
                }
                DateTime now = DateTime.Now;
                foreach (ScheduleTask task in Due(checkedUntil, now).Where(t => !expired.Contains(t.ID)))
                {
                    Start(task);
                }
                checkedUntil = now;
                File.WriteAllText(path, now.ToString("o", CultureInfo.InvariantCulture));
                foreach (string id in expired.ToArray())
                {
                    ScheduleTask task = tasks.GetAllTasks().Cast<ScheduleTask>().FirstOrDefault(t => t.ID == id);
                    BackupRunAnswers? answer = task == null ? BackupRunAnswers.Skip : gui.SchouldRunExpiredTask(task.TaskName);
                    if (answer == BackupRunAnswers.RunNow)
                    {
                        Start(task);
                    }
                    if (answer != null)
                    {
                        expired.Remove(id);
                    }
                }
                // The next time after the one checked, so that a time reached meanwhile is not lost.
                DateTime next = tasks.GetAllTasks().Cast<ScheduleTask>().Where(t => t.Active)
                    .Select(t => t.RealScheduler.GetNextStart(now)).DefaultIfEmpty(DateTime.MaxValue).Min();
                // Woken at least each minute, so that Scheduler.txt tells when the service stopped;
                // every 5 seconds while a missed task waits for a client to be asked.
                TimeSpan wait = TimeSpan.FromSeconds(expired.Count > 0 ? 5 : 60);
                if (next - DateTime.Now < wait)
                {
                    wait = next > DateTime.Now ? next - DateTime.Now : TimeSpan.Zero;
                }
                reloaded = reload.WaitOne(wait);
            }
        }

        /// <summary>
        /// The active tasks with a scheduled time after "after" and not after "until".
        /// </summary>
        private IEnumerable<ScheduleTask> Due(DateTime after, DateTime until)
        {
            return tasks.GetAllTasks().Cast<ScheduleTask>().Where(t => t.Active && t.RealScheduler.GetNextStart(after) <= until).ToList();
        }

        /// <summary>
        /// Starts the task's backup; a task scheduled once is then done.
        /// </summary>
        private void Start(ScheduleTask task)
        {
            Once once = task.RealScheduler as Once;
            if (once != null)
            {
                once.RunOnceDone = true;
                tasks.AddOrUpdateTask(task, string.Empty);
            }
            backuper.StartBackup(task.TaskName);
        }
    }
}
