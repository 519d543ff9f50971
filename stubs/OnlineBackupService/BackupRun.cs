// Part of the stand-in for the local backup service: one backup of a task. Each file the task takes
// that changed since its last stored version, or whose version the server no longer holds, is sent to
// the server as a new version kept for the task's retention, or, for a task
// with local backup, stored as one in its local backup, between the task's pre- and post-script; the
// progress goes to the ProgressManager.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DalnoVan.Backuper;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Entities.Progress;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.ResourceModel;
using DalnoVan.Service.Communication;
using DalnoVan.Utils.Text;

namespace OnlineBackupService
{
    internal class BackupRun
    {
        private const string LineFormat = "{0}: {1}";
        private readonly ScheduleTask task;
        private readonly ServerFiles server;
        private readonly BackupState state;
        private readonly ProgressManager progress;
        private readonly ILogging logging;
        private readonly ProcessedSizeProgressData data = new ProcessedSizeProgressData();
        private LocalBackup local;
        private volatile bool cancelled;

        public BackupRun(ScheduleTask task, ServerFiles server, BackupState state, ProgressManager progress, ILogging logging)
        {
            this.task = task;
            this.server = server;
            this.state = state;
            this.progress = progress;
            this.logging = logging;
        }

        public void Cancel()
        {
            cancelled = true;
        }

        /// <summary>
        /// How the run ended: cancelled, with files skipped (not stored), or passed.
        /// </summary>
        public BackuperStateStatus Status
        {
            get
            {
                return cancelled ? BackuperStateStatus.Cancelled
                    : data.SkippedFileProcessedFiles > 0 ? BackuperStateStatus.Warning : BackuperStateStatus.Passed;
            }
        }

        /// <summary>
        /// Runs the backup; returns its summary, which also goes to the log.
        /// </summary>
        public string Run()
        {
            data.StartTime = DateTime.Now;
            data.CurrentSpeed = "-";
            progress.Reset();
            progress.Report(new ProgressData { Folder = new ProgressText("BACKUP_PERFORM_TASK", task.TaskName), Progress = Snapshot(data) });

            if (!RunScript(task.PreScript, SharedAction.PreScriptRunning) && !task.ContinueExecuting)
            {
                throw new InvalidOperationException("The pre-script " + task.PreScript + " failed.");
            }
            List<FileInfo> files = TakenFiles();
            data.TotalFiles = files.Count;
            data.TotalBytes = files.Sum(f => f.Length);
            string folder = null;
            local = task.LocalBackupActive ? new LocalBackup(task, Singleton<ServiceSettingsEngine>.Instance.Settings.Account.UserName, Environment.MachineName) : null;
            foreach (FileInfo file in files)
            {
                if (cancelled)
                {
                    break;
                }
                if (file.DirectoryName != folder)
                {
                    folder = file.DirectoryName;
                    progress.Report(new ProgressData { Folder = new ProgressText(LineFormat, folder) });
                }
                progress.Report(new ProgressData { File = new FileProgressText(LineFormat, file.FullName, SharedAction.Start) });
                data.CurrentProgress = 0;
                data.CurrentFileProcessedBytes = 0;
                Backup(file);
                data.TotalProcessedFiles++;
                data.TotalProcessedBytes += file.Length;
                data.CurrentFileProcessedBytes = 0;
                progress.Report(new ProgressData { Progress = Snapshot(data) });
            }
            if (local != null)
            {
                local.Dispose();
            }
            state.Save();
            RunScript(task.PostScript, SharedAction.PostScriptRunning);
            string summary = string.Format("Backup of task {0}: {1} files stored, {2} unchanged, {3} skipped{4}.", task.TaskName,
                data.FullFileProcessedFiles, data.NoNeedFileProcessedFiles, data.SkippedFileProcessedFiles, cancelled ? ", cancelled" : string.Empty);
            if (data.SkippedFileProcessedFiles > 0)
            {
                logging.LogWarning(summary, null);
            }
            else
            {
                logging.LogInformation(summary);
            }
            return summary;
        }

        /// <summary>
        /// Runs the script as the restore does (the file itself, waited for); false when it could
        /// not start or ended with an error code.
        /// </summary>
        private bool RunScript(string script, SharedAction action)
        {
            if (string.IsNullOrEmpty(script))
            {
                return true;
            }
            progress.Report(new ProgressData { File = new FileProgressText(LineFormat, script, action) });
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo(script) { UseShellExecute = false }))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Win32Exception ex)
            {
                logging.LogWarning("Could not run " + script, ex);
                return false;
            }
        }

        private void Backup(FileInfo file)
        {
            string serverPath = ServerFiles.ServerPath(file.FullName);
            progress.Report(new ProgressData { File = new FileProgressText(LineFormat, file.FullName, SharedAction.None), Progress = Snapshot(data) });
            if (local != null ? !local.IsChanged(file) : !state.IsChanged(serverPath, file) && server.Holds(file))
            {
                data.NoNeedFileProcessedFiles++;
                data.NoNeedFileProcessedBytes += file.Length;
                data.CurrentProgress = 100;
                return;
            }
            try
            {
                DateTime lastReport = DateTime.MinValue;
                Action<long> sending = sent =>
                {
                    data.CurrentFileProcessedBytes = sent;
                    data.CurrentProgress = file.Length == 0 ? 100 : (int)(sent * 100 / file.Length);
                    if ((DateTime.Now - lastReport).TotalMilliseconds >= 200)
                    {
                        lastReport = DateTime.Now;
                        progress.Report(new ProgressData { Progress = Snapshot(data) });
                    }
                };
                if (local != null)
                {
                    local.Store(file, sending);
                }
                else
                {
                    server.Store(file, sending);
                    CommunicationService.Service.SetRetention(Environment.MachineName + @"\" + serverPath, task.RetentionValue);
                    state.Stored(serverPath, file);
                }
                data.CurrentProgress = 100;
                data.FullFileProcessedFiles++;
                data.FullFileProcessedBytes += file.Length;
                data.FullFileSendBytes += file.Length;
                data.TotalSendBytes += file.Length;
            }
            catch (Exception ex)
            {
                data.SkippedFileProcessedFiles++;
                data.SkippedFileProcessedBytes += file.Length;
                logging.LogWarning("Could not store " + file.FullName, ex);
            }
        }

        /// <summary>
        /// The task's files and the files under its folders that its filter and hidden-files
        /// setting take, each once, in path order.
        /// </summary>
        private List<FileInfo> TakenFiles()
        {
            List<string> taken = new List<string>();
            Stack<string> pending = new Stack<string>(task.Files.Cast<ClientFile>().Select(f => f.OriginalName)
                .Concat(task.Folders.Cast<ClientFolder>().Select(f => f.OriginalName)));
            while (pending.Count > 0)
            {
                string item = pending.Pop();
                try
                {
                    if (Directory.Exists(item))
                    {
                        foreach (string entry in Directory.GetFileSystemEntries(item))
                        {
                            if (task.ShowHiddenFiles || (File.GetAttributes(entry) & FileAttributes.Hidden) == 0)
                            {
                                pending.Push(entry);
                            }
                        }
                    }
                    else if (File.Exists(item) && TasksManager.Takes(task, item))
                    {
                        taken.Add(Path.GetFullPath(item));
                    }
                }
                catch (Exception ex)
                {
                    if (!(ex is IOException || ex is UnauthorizedAccessException))
                    {
                        throw;
                    }
                    logging.LogWarning("Could not read " + item, ex);
                }
            }
            return taken.Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(p => p, StringComparer.Ordinal).Select(p => new FileInfo(p)).ToList();
        }

        /// <summary>
        /// A copy of the counters, with the average speed of the bytes sent.
        /// </summary>
        internal static ProcessedSizeProgressData Snapshot(ProcessedSizeProgressData data)
        {
            double seconds = (DateTime.Now - data.StartTime).TotalSeconds;
            long sent = data.TotalSendBytes + data.CurrentFileProcessedBytes;
            if (seconds > 0)
            {
                data.CurrentSpeed = StringUtils.BytesToStr((long)(sent / seconds)) + " MB/s";
            }
            return new ProcessedSizeProgressData
            {
                StartTime = data.StartTime,
                CurrentProgress = data.CurrentProgress,
                CurrentFileProcessedBytes = data.CurrentFileProcessedBytes,
                TotalFiles = data.TotalFiles,
                TotalBytes = data.TotalBytes,
                TotalProcessedFiles = data.TotalProcessedFiles,
                TotalProcessedBytes = data.TotalProcessedBytes,
                TotalSendBytes = data.TotalSendBytes,
                FullFileProcessedFiles = data.FullFileProcessedFiles,
                FullFileProcessedBytes = data.FullFileProcessedBytes,
                FullFileSendBytes = data.FullFileSendBytes,
                NoNeedFileProcessedFiles = data.NoNeedFileProcessedFiles,
                NoNeedFileProcessedBytes = data.NoNeedFileProcessedBytes,
                SkippedFileProcessedFiles = data.SkippedFileProcessedFiles,
                SkippedFileProcessedBytes = data.SkippedFileProcessedBytes,
                TotalRestoreFiles = data.TotalRestoreFiles,
                TotalRestoreBytes = data.TotalRestoreBytes,
                CurrentSpeed = data.CurrentSpeed
            };
        }
    }
}
