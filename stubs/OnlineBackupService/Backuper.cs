// Part of the stand-in for the local backup service: its backup engine. One job at a time runs on
// its own thread; the service's status, the client's status messages and the progress follow it,
// and its report is kept when it ends.
using System;
using System.Threading;
using DalnoVan.Backuper;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Entities;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Reporter;

namespace OnlineBackupService
{
    internal class Backuper : RemoteObject, IBackuper
    {
        private readonly object sync = new object();
        private readonly TasksManager tasks;
        private readonly string statePath;
        private readonly ProgressManager progress;
        private readonly StatusMessages messages;
        private readonly AppStatusManager appStatus;
        private readonly GuiServiceCommunication gui;
        private readonly ILogging logging;
        private readonly Reporting reporting;
        private BackupRun running;

        /// <param name="statePath">The BackupState.xml file.</param>
        public Backuper(TasksManager tasks, string statePath, ProgressManager progress, StatusMessages messages,
            AppStatusManager appStatus, GuiServiceCommunication gui, ILogging logging, Reporting reporting)
        {
            this.tasks = tasks;
            this.statePath = statePath;
            this.progress = progress;
            this.messages = messages;
            this.appStatus = appStatus;
            this.gui = gui;
            this.logging = logging;
            this.reporting = reporting;
        }

        public bool IsRunning
        {
            get
            {
                lock (sync)
                {
                    return running != null;
                }
            }
        }

        public void StartBackup(string taskName)
        {
            ScheduleTask task = tasks.GetTaskByName(taskName);
            if (task == null)
            {
                logging.LogError("There is no backup task " + taskName + ".", null);
                return;
            }
            ServiceSettings settings = Singleton<ServiceSettingsEngine>.Instance.Settings;
            ServerFiles server = new ServerFiles(settings.webref, settings.Account.UserName, settings.Account.Password, Environment.MachineName);
            BackupRun run = new BackupRun(task, server, new BackupState(statePath), progress, logging);
            lock (sync)
            {
                if (running != null)
                {
                    logging.LogWarning("The backup of task " + taskName + " did not start: another job is running.", null);
                    return;
                }
                running = run;
                tasks.CurrentTaskName = taskName;
            }
            appStatus.Set(new AppStatus { IsProcessingBackupOrRestore = true, IsBackuping = true });
            messages.Add("backup-started", taskName);
            Thread thread = new Thread(() => Run(run, task));
            thread.IsBackground = true;
            thread.Start();
        }

        public void CancelProcess(BackuperCancelReason reason)
        {
            lock (sync)
            {
                if (running != null)
                {
                    running.Cancel();
                    logging.LogInformation("The running job is cancelled (" + reason + ").");
                }
            }
        }

        private void Run(BackupRun run, ScheduleTask task)
        {
            string taskName = task.TaskName;
            string summary;
            try
            {
                summary = run.Run();
            }
            catch (Exception ex)
            {
                summary = "The backup of task " + taskName + " failed: " + ex.Message;
                logging.LogError(summary, ex);
            }
            reporting.Add(new ReportEvent { EventDate = DateTime.Now, Type = ReportType.Backup, TaskId = task.ID, TaskName = taskName, Message = summary });
            lock (sync)
            {
                running = null;
                tasks.CurrentTaskName = null;
            }
            appStatus.Set(new AppStatus());
            messages.Add("backup-finished", taskName);
            if (task.IsShutDownComputerChecked || gui.IsShutdownChecked())
            {
                // This stand-in does not turn the computer off; it notes the request.
                logging.LogInformation("The user asked to shut the computer down after the backup of task " + taskName + ".");
            }
        }
    }
}
