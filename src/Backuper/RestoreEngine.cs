using System;
using DalnoVan.Common.Scheduler;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DalnoVan.Common;
using DalnoVan.ResourceModel;
using DalnoVan.Utils.System;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Backuper
{
    /// <summary>
    /// Runs a restore task: takes the chosen version of each file below the task's resources (never
    /// a newest version still pending upload), fetches its data and writes it to the task's location by the task's overwrite rule.
    /// </summary>
    public class RestoreEngine
    {
        private readonly Func<FileVersion, byte[]> fetch;
        private readonly Func<string, OverWriteState> ask;
        private OverWriteState answerForAll;

        /// <param name="fetch">Data of a stored version.</param>
        /// <param name="ask">Answer (Yes/No, for all or not) for an existing file when the rule is Ask.</param>
        public RestoreEngine(Func<FileVersion, byte[]> fetch, Func<string, OverWriteState> ask)
        {
            this.fetch = fetch;
            this.ask = ask;
        }

        /// <summary>
        /// An Exchange 2010 database: stored right in its server's folder ("\MSExchange\SERVER\db.edb"),
        /// where older versions keep a storage group folder between.
        /// </summary>
        public static bool IsExchange2010(Resource resource)
        {
            ServerFile file = resource as ServerFile;
            if (file == null)
            {
                return false;
            }
            string[] folders = file.Directory.Trim('\\').Split('\\');
            return folders.Length == 2 && folders[0] == "MSExchange";
        }

        /// <summary>Runs the pre-script, restores, runs the post-script; returns the paths written.</summary>
        public string[] Restore(RestoreTask task)
        {
            answerForAll = null;
            RunScript(task.preScript);
            ArrayList written = new ArrayList();
            foreach (ServerFile file in Files((ArrayList)task.Resources))
            {
                FileVersion version = SelectVersion(task, file.IsLastVersionPending ? file.Versions.Take(file.Versions.Length - 1).ToArray() : file.Versions);
                if (version == null)
                {
                    continue;
                }
                string target = TargetPath(task, file);
                if (!FilterItem.Takes(task.FilterType, task.Filter, target))
                {
                    continue;
                }
                string path = Write(target, fetch(version), task.Rules);
                if (path != null)
                {
                    written.Add(path);
                }
            }
            RunScript(task.postScript);
            return (string[])written.ToArray(typeof(string));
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
        /// LATEST: the newest; BYDATE: the newest changed at or before RestoreDate; VERSIONSPECIFIC:
        /// the one numbered as RestoreFileVersion. Null when none fits.
        /// </summary>
        internal static FileVersion SelectVersion(RestoreTask task, FileVersion[] versions)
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
        /// ORIGINAL: where the file came from ("\C_ROOT\Docs" is "C:\Docs"; without drive letters,
        /// as on Linux, "/Docs"); otherwise below LocationPath with the server folders kept.
        /// </summary>
        internal static string TargetPath(RestoreTask task, ServerFile file)
        {
            string[] parts = (file.Directory.Trim('\\') + @"\" + file.FileName).Trim('\\').Split('\\');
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
        internal string Write(string path, byte[] data, OverWriteStatus rule)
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
