// Part of the stand-in for the local backup service: its backup engine. A backup runs on its own
// thread, one at a time; the service's status, the client's status messages and the progress follow
// it, and its report is kept when it ends. Restores and retention changes run on a worker thread
// against the server stand-in, deletes before the call returns; all are logged.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Entities;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Reporter;
using DalnoVan.ResourceModel;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;

namespace OnlineBackupService
{
    using Resources = DalnoVan.ResourceModel.Resources;

    internal class Backuper : RemoteObject, IBackuper
    {
        private readonly object sync = new object();
        private readonly TasksManager tasks;
        private readonly string statePath;
        private readonly string runningPath;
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
            runningPath = Path.Combine(Path.GetDirectoryName(statePath), "RunningTask.txt");
            this.progress = progress;
            this.messages = messages;
            this.appStatus = appStatus;
            this.gui = gui;
            this.logging = logging;
            this.reporting = reporting;
        }

        /// <summary>
        /// Raised when a backup has ended; what the server holds has changed.
        /// </summary>
        internal event System.Action BackupFinished;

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
            StartBackup(task);
        }

        /// <summary>
        /// Starts the task's backup unless a job is running. The task's name stays in the
        /// RunningTask.txt file while the backup runs.
        /// </summary>
        internal void StartBackup(ScheduleTask task)
        {
            string taskName = task.TaskName;
            ServiceSettings settings = Singleton<ServiceSettingsEngine>.Instance.Settings;
            SignIn();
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
            tasks.Started(task);
            File.WriteAllText(runningPath, task.ID);
            appStatus.Set(new AppStatus { IsProcessingBackupOrRestore = true, IsBackuping = true });
            messages.Add("backup-started", taskName);
            Thread thread = new Thread(() => RunBackup(run, task));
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

        private void RunBackup(BackupRun run, ScheduleTask task)
        {
            string taskName = task.TaskName;
            string summary;
            BackuperStateStatus status;
            try
            {
                summary = run.Run();
                status = run.Status;
            }
            catch (Exception ex)
            {
                summary = "The backup of task " + taskName + " failed: " + ex.Message;
                status = BackuperStateStatus.Error;
                logging.LogError(summary, ex);
            }
            reporting.Add(new ReportEvent { EventDate = DateTime.Now, Type = ReportType.Backup, TaskId = task.ID, TaskName = taskName, Message = summary, Status = status });
            lock (sync)
            {
                running = null;
                tasks.CurrentTaskName = null;
                File.Delete(runningPath);
            }
            appStatus.Set(new AppStatus());
            messages.Add("backup-finished", taskName);
            System.Action finished = BackupFinished;
            if (finished != null)
            {
                finished();
            }
            if ((task.IsShutDownComputerChecked || gui.IsShutdownChecked()) && gui.ShouldTurnOffComputer())
            {
                // This stand-in does not turn the computer off; it notes that it would.
                logging.LogInformation("The computer would be shut down now, after the backup of task " + taskName + ".");
            }
        }

        /// <summary>
        /// AllowBackupProcess: a backup that the service's stop broke off (its task is still in
        /// RunningTask.txt) starts again unless a job runs.
        /// </summary>
        internal void AllowBackupProcess()
        {
            string id = File.Exists(runningPath) ? File.ReadAllText(runningPath) : null;
            ScheduleTask task = tasks.GetAllTasks().Cast<ScheduleTask>().FirstOrDefault(t => t.ID == id);
            if (task != null && !IsRunning)
            {
                StartBackup(task);
            }
        }

        /// <summary>
        /// BackupCompleted: the client saw the job end; a backup broken off is not started again.
        /// </summary>
        internal void BackupCompleted()
        {
            lock (sync)
            {
                if (running == null)
                {
                    File.Delete(runningPath);
                }
            }
        }

        /// <summary>
        /// The client hears "restore-started" and "restore-finished" and the restore is reported.
        /// An existing file under the Ask rule is put to the client's user, whose answer "to all"
        /// holds for the rest of the restore; without a client or an answer it is No.
        /// </summary>
        public void StartRestore(RestoreTask task, string rootNodeName)
        {
            appStatus.Set(new AppStatus { IsProcessingBackupOrRestore = true });
            messages.Add("restore-started", rootNodeName);
            Run("Restore", delegate
            {
                try
                {
                    RestoreRun restore = new RestoreRun(v => CommunicationService.Service.GetFileVersionData(v),
                        path => gui.SelectOverwriteState(path, ResourceFileType.File), Singleton<ServiceSettingsEngine>.Instance.Settings.Account.UserName, progress);
                    string summary = restore.Restore(task).Length + " file(s) restored";
                    reporting.Add(new ReportEvent { EventDate = DateTime.Now, Type = ReportType.Restore, TaskName = rootNodeName, Message = summary });
                    return summary;
                }
                finally
                {
                    appStatus.Set(new AppStatus());
                    messages.Add("restore-finished", rootNodeName);
                }
            });
        }

        /// <summary>
        /// Deletes before it returns, so that the client's refresh right after no longer shows what was deleted.
        /// </summary>
        public void StartDelete(Resources resources, string rootNodeName, DeleteCriteria criteria)
        {
            SignIn();
            Execute("Delete", delegate
            {
                foreach (Resource resource in (ArrayList)resources)
                {
                    resource.Delete(criteria);
                }
                return ((ArrayList)resources).Count + " item(s) deleted";
            });
        }

        public void StartAlterRetention(Resources resources, string rootNodeName, int retentionValue)
        {
            Run("Retention change", delegate
            {
                foreach (Resource resource in (ArrayList)resources)
                {
                    CommunicationService.Service.SetRetention(FullName(resource), retentionValue);
                }
                return "retention of " + ((ArrayList)resources).Count + " item(s) set to " + retentionValue;
            });
        }

        private static string FullName(Resource resource)
        {
            ServerFile file = resource as ServerFile;
            ServerFolder folder = resource as ServerFolder;
            return file != null ? file.FullName : folder != null ? folder.computerName + @"\" + folder.Path : resource.Name;
        }

        /// <summary>Signs in to the server with the settings' account and runs the job on a worker thread.</summary>
        private void Run(string job, Func<string> work)
        {
            SignIn();
            ThreadPool.QueueUserWorkItem(delegate { Execute(job, work); });
        }

        private static void SignIn()
        {
            ServiceSettings settings = Singleton<ServiceSettingsEngine>.Instance.Settings;
            CommunicationService.InitCommunicationService(settings.Account.UserName, settings.Account.Password,
                settings.ServiceTimeOut, settings.webref, settings.TrackLogsFolder, settings.TrackServerResponse);
        }

        /// <summary>Runs the job and logs its outcome.</summary>
        private void Execute(string job, Func<string> work)
        {
            try
            {
                logging.LogInformation(job + ": " + work());
            }
            catch (Exception ex)
            {
                logging.LogError(job + " failed", ex);
            }
        }
    }
}
