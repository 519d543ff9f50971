// Part of the stand-in for the local backup service: a task's local (offline) backup at its
// location, in the layout the client's import reads: USER\COMPUTER\C_ROOT\...\ folders, each holding
// a stored version of a file NAME as "NAME.N" and a metadata.xml that lists the versions of its files
// (read by BackupHelper.ReadMetadata). With compression the same tree is kept in TASK.zip there.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Common.Scheduler;

namespace OnlineBackupService
{
    internal class LocalBackup : IDisposable
    {
        private static readonly XmlSerializer Metadata = new XmlSerializer(typeof(LocalFileVersion[]));
        private readonly string location;
        private readonly string root;
        private readonly int retention;
        private readonly ZipArchive zip;
        private readonly Dictionary<string, List<LocalFileVersion>> folders = new Dictionary<string, List<LocalFileVersion>>();

        public LocalBackup(ScheduleTask task, string userName, string computerName)
        {
            location = task.LocalBackupLocation;
            root = userName + @"\" + computerName + @"\";
            retention = task.RetentionValue;
            Directory.CreateDirectory(location);
            if (task.CompressionEnabled)
            {
                zip = ZipFile.Open(Path.Combine(location, task.TaskName + ".zip"), ZipArchiveMode.Update);
            }
        }

        /// <summary>The file holding a stored version of the file of that (full) name.</summary>
        public static string DataFileName(string fullName, int versionNumber)
        {
            return fullName.Substring(fullName.LastIndexOf('\\') + 1) + "." + versionNumber;
        }

        /// <summary>The file is not stored yet, or differs in time or size from its last stored version.</summary>
        public bool IsChanged(FileInfo file)
        {
            LocalFileVersion last = Versions(file).LastOrDefault();
            return last == null || last.Size != file.Length || last.dateChanged.ToUniversalTime() != file.LastWriteTimeUtc;
        }

        /// <summary>Stores the file as its next version; progress gets the bytes written so far.</summary>
        public void Store(FileInfo file, Action<long> progress)
        {
            List<LocalFileVersion> versions = Versions(file);
            LocalFileVersion version = new LocalFileVersion
            {
                fullName = file.Name,
                versionNumber = versions.Count == 0 ? 1 : versions.Max(v => v.versionNumber) + 1,
                dateCreated = file.CreationTimeUtc,
                dateChanged = file.LastWriteTimeUtc,
                Size = file.Length,
                SizeOnServer = file.Length,
                RetentionValue = retention
            };
            using (FileStream input = file.OpenRead())
            using (Stream output = Create(Folder(file) + DataFileName(file.Name, version.versionNumber)))
            {
                ServerFiles.Copy(input, output, progress);
            }
            FolderVersions(Folder(file)).Add(version);
        }

        /// <summary>Writes the metadata of the folders the run went through and closes the zip.</summary>
        public void Dispose()
        {
            foreach (KeyValuePair<string, List<LocalFileVersion>> folder in folders)
            {
                using (Stream output = Create(folder.Key + BackupHelper.MetadataFileName))
                {
                    Metadata.Serialize(output, folder.Value.ToArray());
                }
            }
            if (zip != null)
            {
                zip.Dispose();
            }
        }

        /// <summary>The backup folder of the file, "USER\COMPUTER\C_ROOT\...\".</summary>
        private string Folder(FileInfo file)
        {
            string serverPath = ServerFiles.ServerPath(file.FullName);
            return root + serverPath.Substring(0, serverPath.LastIndexOf('\\') + 1);
        }

        /// <summary>The stored versions of the file, oldest first.</summary>
        private List<LocalFileVersion> Versions(FileInfo file)
        {
            return FolderVersions(Folder(file)).Where(v => v.fullName == file.Name).OrderBy(v => v.versionNumber).ToList();
        }

        /// <summary>The versions of the files of the folder, read from its metadata on first use.</summary>
        private List<LocalFileVersion> FolderVersions(string folder)
        {
            List<LocalFileVersion> versions;
            if (!folders.TryGetValue(folder, out versions))
            {
                using (Stream input = OpenRead(folder + BackupHelper.MetadataFileName))
                {
                    versions = input == null ? new List<LocalFileVersion>() : ((LocalFileVersion[])Metadata.Deserialize(input)).ToList();
                }
                folders[folder] = versions;
            }
            return versions;
        }

        private Stream OpenRead(string path)
        {
            if (zip != null)
            {
                ZipArchiveEntry entry = zip.GetEntry(path.Replace('\\', '/'));
                return entry == null ? null : entry.Open();
            }
            string file = Path.Combine(location, path.Replace('\\', Path.DirectorySeparatorChar));
            return File.Exists(file) ? File.OpenRead(file) : null;
        }

        /// <summary>A new file (or zip entry) of that path, in place of one there.</summary>
        private Stream Create(string path)
        {
            if (zip != null)
            {
                string name = path.Replace('\\', '/');
                ZipArchiveEntry old = zip.GetEntry(name);
                if (old != null)
                {
                    old.Delete();
                }
                return zip.CreateEntry(name).Open();
            }
            string file = Path.Combine(location, path.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            return File.Create(file);
        }
    }
}
