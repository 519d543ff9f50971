// Part of the stand-in for the local backup service: one restore. Takes the chosen version of each
// file below the task's server resources (never a newest version still pending upload), or of each
// file of an imported local backup the task names, and writes it to the task's location by the
// task's overwrite rule; the progress goes to the ProgressManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Common.Scheduler;
using DalnoVan.Entities.Progress;
using DalnoVan.ResourceModel;
using DalnoVan.Utils.Helpers.IO;
using DalnoVan.Utils.System;
using DalnoVan.WebService.BAService;

namespace OnlineBackupService
{
    internal class RestoreRun
    {
        private const string LineFormat = "{0}: {1}";
        private readonly Func<FileVersion, byte[]> fetch;
        private readonly Func<string, OverWriteState> ask;
        private readonly string userName;
        private readonly ProgressManager progress;
        private readonly ProcessedSizeProgressData data = new ProcessedSizeProgressData();
        private OverWriteState answerForAll;

        /// <param name="fetch">Data of a version stored on the server.</param>
        /// <param name="ask">Answer (Yes/No, for all or not) for an existing file when the rule is Ask.</param>
        /// <param name="userName">The account whose folder an imported local backup holds.</param>
        public RestoreRun(Func<FileVersion, byte[]> fetch, Func<string, OverWriteState> ask, string userName, ProgressManager progress)
        {
            this.fetch = fetch;
            this.ask = ask;
            this.userName = userName;
            this.progress = progress;
        }

        /// <summary>
        /// Runs the pre-script, restores, runs the post-script; returns the paths written. The
        /// progress counts the chosen versions up front and reports each file as it is written.
        /// </summary>
        public string[] Restore(RestoreTask task)
        {
            answerForAll = null;
            data.StartTime = DateTime.Now;
            data.CurrentSpeed = "-";
            progress.Reset();
            RunScript(task.preScript);
            List<KeyValuePair<string, Func<byte[]>>> chosen = new List<KeyValuePair<string, Func<byte[]>>>();
            foreach (ServerFile file in Files((ArrayList)task.Resources))
            {
                Choose(task, file.IsLastVersionPending ? file.Versions.Take(file.Versions.Length - 1).ToArray() : file.Versions,
                    file.Directory + @"\" + file.FileName, fetch, chosen);
            }
            if (task.isLocalRestore)
            {
                foreach (KeyValuePair<string, List<LocalFileVersion>> file in LocalFiles(task))
                {
                    string folder = file.Key;
                    string fullName = file.Value[0].fullName;
                    Choose(task, file.Value.ToArray(), fullName.Substring(fullName.IndexOf('\\') + 1),
                        v => File.ReadAllBytes(Path.Combine(folder, LocalBackup.DataFileName(fullName, v.versionNumber))), chosen);
                }
            }
            data.TotalRestoreFiles = chosen.Count;
            List<string> written = new List<string>();
            foreach (KeyValuePair<string, Func<byte[]>> file in chosen)
            {
                data.CurrentProgress = 0;
                progress.Report(new ProgressData { Folder = new ProgressText(LineFormat, Path.GetDirectoryName(file.Key)),
                    File = new FileProgressText(LineFormat, file.Key, SharedAction.None), Progress = BackupRun.Snapshot(data) });
                byte[] bytes = file.Value();
                string result = Write(file.Key, bytes, task.Rules);
                if (result != null)
                {
                    written.Add(result);
                    data.FullFileProcessedFiles++;
                    data.FullFileProcessedBytes += bytes.Length;
                    data.FullFileSendBytes += bytes.Length;
                    data.TotalSendBytes += bytes.Length;
                }
                else
                {
                    data.SkippedFileProcessedFiles++;
                    data.SkippedFileProcessedBytes += bytes.Length;
                }
                data.TotalProcessedFiles++;
                data.CurrentProgress = 100;
                progress.Report(new ProgressData { Progress = BackupRun.Snapshot(data) });
            }
            RunScript(task.postScript);
            return written.ToArray();
        }

        /// <summary>Adds the file's chosen version, if any and the filter takes it, with its target path.</summary>
        /// <param name="path">The file's path below its computer, "C_ROOT\Docs\a.txt".</param>
        private void Choose(RestoreTask task, FileVersion[] versions, string path, Func<FileVersion, byte[]> read, List<KeyValuePair<string, Func<byte[]>>> chosen)
        {
            FileVersion version = SelectVersion(task, versions);
            if (version == null)
            {
                return;
            }
            string target = TargetPath(task, path);
            if (!FilterItem.Takes(task.FilterType, task.Filter, target))
            {
                return;
            }
            data.TotalRestoreBytes += version.SizeOnServer;
            chosen.Add(new KeyValuePair<string, Func<byte[]>>(target, () => read(version)));
        }

        private static IEnumerable Files(ArrayList resources)
        {
            foreach (Resource resource in resources)
            {
                ServerFolder folder = resource as ServerFolder;
                Computer computer = resource as Computer;
                if (resource is ServerFile)
                {
                    yield return resource;
                }
                else if (folder != null || computer != null)
                {
                    ArrayList children = new ArrayList();
                    if (folder != null)
                    {
                        children.AddRange(folder.Files);
                    }
                    children.AddRange(folder != null ? folder.Folders : computer.Folders);
                    foreach (object file in Files(children))
                    {
                        yield return file;
                    }
                }
            }
        }

        /// <summary>
        /// The files of the imported local backup that the task names: each chosen file with the
        /// backup folder holding it, and every file below each chosen folder, read from the
        /// folders' metadata.
        /// </summary>
        private IEnumerable<KeyValuePair<string, List<LocalFileVersion>>> LocalFiles(RestoreTask task)
        {
            for (int i = 0; task.localFilesVersions != null && i < task.localFilesVersions.Length; i++)
            {
                yield return new KeyValuePair<string, List<LocalFileVersion>>(DirectoryHelper.Normalize(task.localFilePaths[i]), task.localFilesVersions[i].Versions);
            }
            Stack<string> folders = new Stack<string>((task.localFolders ?? new DirectoryInfo[0]).Select(f => DirectoryHelper.Normalize(f.FullName)));
            while (folders.Count > 0)
            {
                string folder = folders.Pop();
                foreach (List<LocalFileVersion> versions in BackupHelper.ReadMetadata(folder, task.localBackupRootFullName, userName).Values)
                {
                    yield return new KeyValuePair<string, List<LocalFileVersion>>(folder, versions);
                }
                foreach (string child in Directory.GetDirectories(folder))
                {
                    folders.Push(child);
                }
            }
        }

        /// <summary>
        /// LATEST: the newest; BYDATE: the newest changed at or before RestoreDate; VERSIONSPECIFIC:
        /// the one numbered as RestoreFileVersion. Null when none fits.
        /// </summary>
        private static FileVersion SelectVersion(RestoreTask task, FileVersion[] versions)
        {
            IOrderedEnumerable<FileVersion> newestFirst = versions.OrderByDescending(v => v.versionNumber);
            switch (task.RestoreType)
            {
                case RestoreMethod.BYDATE:
                    return newestFirst.FirstOrDefault(v => v.dateChanged.ToUniversalTime() <= task.RestoreDate.ToUniversalTime());
                case RestoreMethod.VERSIONSPECIFIC:
                    return newestFirst.FirstOrDefault(v => v.versionNumber == task.RestoreFileVersion.versionNumber);
                default:
                    return newestFirst.FirstOrDefault();
            }
        }

        /// <summary>
        /// ORIGINAL: where the file came from ("C_ROOT\Docs" is "C:\Docs"; without drive letters,
        /// as on Linux, "/Docs"); otherwise below LocationPath with the server folders kept.
        /// </summary>
        private static string TargetPath(RestoreTask task, string path)
        {
            string[] parts = path.Trim('\\').Split('\\');
            if (task.LocationType != Location.ORIGINAL)
            {
                return Win32.MapPath(task.LocationPath, string.Join(Path.DirectorySeparatorChar.ToString(), parts));
            }
            if (parts[0].EndsWith("_ROOT", StringComparison.OrdinalIgnoreCase))
            {
                parts[0] = Path.DirectorySeparatorChar == '\\' ? parts[0].Substring(0, parts[0].Length - "_ROOT".Length) + ":" : string.Empty;
            }
            return string.Join(Path.DirectorySeparatorChar.ToString(), parts);
        }

        /// <summary>
        /// Writes the data; an existing file is skipped (Skip, No), replaced (Overwrite, Yes), kept
        /// beside a new "name (n).ext" (Rename), or the user is asked (Ask) unless an earlier answer
        /// holds for all. Returns the path written, or null when skipped.
        /// </summary>
        private string Write(string path, byte[] data, OverWriteStatus rule)
        {
            if (File.Exists(path))
            {
                if (rule == OverWriteStatus.Ask)
                {
                    OverWriteState answer = answerForAll ?? ask(path);
                    if (answer.ApplyToAll)
                    {
                        answerForAll = answer;
                    }
                    rule = answer.Status;
                }
                if (rule == OverWriteStatus.Skip || rule == OverWriteStatus.No)
                {
                    return null;
                }
                if (rule == OverWriteStatus.Rename)
                {
                    path = FreeName(path);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            return path;
        }

        private static string FreeName(string path)
        {
            string stem = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
            string candidate = path;
            for (int n = 1; File.Exists(candidate); n++)
            {
                candidate = string.Format("{0} ({1}){2}", stem, n, Path.GetExtension(path));
            }
            return candidate;
        }

        private static void RunScript(string script)
        {
            if (string.IsNullOrEmpty(script))
            {
                return;
            }
            using (Process process = Process.Start(new ProcessStartInfo(script) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }
    }
}
