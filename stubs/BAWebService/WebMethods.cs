// Stand-in for the online backup web service: the web methods, one per method of the client proxy
// BAWebService2 (same name and parameters), run for the signed-in account while the store is locked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using DalnoVan.WebService.BAService;

namespace BAWebService
{
    public class WebMethods
    {
        private readonly DataStore store;
        private readonly XElement account;

        public WebMethods(DataStore store, XElement account)
        {
            this.store = store;
            this.account = account;
        }

        private string UserName
        {
            get { return (string)account.Attribute("userName"); }
        }

        public bool CheckServer(string clientVersion)
        {
            // A product version may carry build metadata after '+', e.g. "1.0.0+4f2a9c1".
            Version version;
            return Version.TryParse(clientVersion.Split('+')[0], out version);
        }

        public string GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public AccountInfo GetAccountInfo(string userName)
        {
            if (!DataStore.SameName(userName, UserName))
            {
                throw new SoapFault("No access to the account " + userName);
            }
            return GetAccountInfo(true);
        }

        /// <summary>hasEncryptionKey is filled only when checkEncryptionKey is set.</summary>
        public AccountInfo GetAccountInfo(bool checkEncryptionKey)
        {
            AccountInfo info = new AccountInfo();
            info.accountType = (int)account.Attribute("accountType");
            info.userProfile = (UserProfileTypes)Enum.Parse(typeof(UserProfileTypes), (string)account.Attribute("userProfile"));
            info.hasEncryptionKey = checkEncryptionKey && !string.IsNullOrEmpty((string)account.Attribute("keyHash"));
            info.active = (bool?)account.Attribute("active") ?? true;
            info.status = (int?)account.Attribute("status") ?? 0;
            info.maxSize = (double?)account.Attribute("quota") ?? -1;
            return info;
        }

        /// <summary>Registers the computer with the account; returns its id, the same one for a known name.</summary>
        public int AddComputer(string computerName)
        {
            XElement computer = FindComputer(computerName);
            if (computer == null)
            {
                int id = account.Elements("computer").Select(c => (int)c.Attribute("id")).DefaultIfEmpty(0).Max() + 1;
                computer = new XElement("computer", new XAttribute("id", id), new XAttribute("name", computerName));
                account.Add(computer);
                store.SaveAccounts();
            }
            return (int)computer.Attribute("id");
        }

        public void ChangeDefaultLaungage(ClientLanguageType language)
        {
            account.SetAttributeValue("language", language.ToString());
            store.SaveAccounts();
        }

        /// <summary>The request was signed in with the current password; the new one replaces it.</summary>
        public void ChangePassword(string newPassword)
        {
            account.SetAttributeValue("password", newPassword);
            store.SaveAccounts();
        }

        public void StoreEncryptionKey(string keyHash)
        {
            account.SetAttributeValue("keyHash", keyHash);
            store.SaveAccounts();
        }

        public void StoreEncryptionKeyReminder(string reminder)
        {
            account.SetAttributeValue("keyReminder", reminder);
            store.SaveAccounts();
        }

        public DigiNotarKeyVerification VerifyEncryptionKey(string keyHash)
        {
            string stored = (string)account.Attribute("keyHash");
            if (string.IsNullOrEmpty(stored))
            {
                return DigiNotarKeyVerification.NotStored;
            }
            return stored == keyHash ? DigiNotarKeyVerification.Correct : DigiNotarKeyVerification.NotCorrect;
        }

        /// <summary>The folder when the computer has files stored under it, otherwise null.</summary>
        public RemoteMap GetFolderObject(string folderPath, string computerName)
        {
            RequireComputer(computerName);
            string path = Normalize(folderPath);
            if (!FilesUnder(store.LoadFiles(account, computerName), path).Any())
            {
                return null;
            }
            RemoteMap map = new RemoteMap();
            map.path = path;
            return map;
        }

        public void DeleteFolder(RemoteMap folder, string computerName)
        {
            RequireComputer(computerName);
            XDocument files = store.LoadFiles(account, computerName);
            FilesUnder(files, Normalize(folder.path)).ToList().ForEach(f => f.Remove());
            store.SaveFiles(account, computerName, files);
        }

        /// <summary>
        /// Deletes the computer's versions that the criteria select and the files left without
        /// versions; a computer left without files is removed from the account.
        /// </summary>
        public void RetentionDeleteComputer(string computerName, DeleteCriteria criteria)
        {
            XElement computer = RequireComputer(computerName);
            XDocument files = store.LoadFiles(account, computerName);
            foreach (XElement file in files.Root.Elements("file").ToList())
            {
                int latest = file.Elements("version").Select(v => (int)v.Attribute("number")).DefaultIfEmpty(0).Max();
                foreach (XElement version in file.Elements("version").ToList())
                {
                    bool keep = criteria.KeepLatestVersion && (int)version.Attribute("number") == latest;
                    bool old = criteria.DeleteAllBefore == DateTime.MaxValue
                        || ((DateTime)version.Attribute("dateChanged")).ToUniversalTime() < criteria.DeleteAllBefore.ToUniversalTime();
                    if (old && !keep)
                    {
                        version.Remove();
                    }
                }
                if (!file.Elements("version").Any())
                {
                    file.Remove();
                }
            }
            if (files.Root.Elements("file").Any())
            {
                store.SaveFiles(account, computerName, files);
            }
            else
            {
                store.DeleteFiles(account, computerName);
                computer.Remove();
                store.SaveAccounts();
            }
        }

        public void DeleteVersionEx(FileVersion version, bool deleteFileWithLastVersion)
        {
            DeleteVersion(version, deleteFileWithLastVersion);
        }

        public void DeleteExchangeStoreVersion(FileVersion version)
        {
            string[] parts = Normalize(version.fullName).Split('\\');
            if (parts.Length < 2 || parts[1] != "MSExchange")
            {
                throw new SoapFault("Not an Exchange store: " + version.fullName);
            }
            DeleteVersion(version, true);
        }

        public string[] GetComputers()
        {
            return account.Elements("computer").Select(c => (string)c.Attribute("name")).ToArray();
        }

        /// <summary>Names of the folders right below the folder ("" for the computer's top).</summary>
        public string[] GetFolders(string folderPath, string computerName)
        {
            RequireComputer(computerName);
            string path = Normalize(folderPath);
            int skip = path.Length == 0 ? 0 : path.Length + 1;
            return FilesUnder(store.LoadFiles(account, computerName), path)
                .Select(f => ((string)f.Attribute("path")).Substring(skip))
                .Where(rest => rest.IndexOf('\\') > 0)
                .Select(rest => rest.Substring(0, rest.IndexOf('\\')))
                .Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>The files right in the folder, each with its versions.</summary>
        public RemoteFile[] GetFiles(string folderPath, string computerName)
        {
            RequireComputer(computerName);
            string path = Normalize(folderPath);
            int skip = path.Length == 0 ? 0 : path.Length + 1;
            return FilesUnder(store.LoadFiles(account, computerName), path)
                .Where(f => ((string)f.Attribute("path")).IndexOf('\\', skip) < 0)
                .Select(f => ToRemoteFile(f, computerName)).ToArray();
        }

        /// <summary>The stored data of one version.</summary>
        public byte[] GetFileVersionData(FileVersion version)
        {
            string computerName, path;
            XElement file = FindFile(version.fullName, out computerName, out path);
            if (file == null || !file.Elements("version").Any(v => (int)v.Attribute("number") == version.versionNumber))
            {
                throw new SoapFault("No version " + version.versionNumber + " of " + version.fullName);
            }
            string content = store.ContentPath(account, computerName, path, version.versionNumber);
            if (!System.IO.File.Exists(content))
            {
                throw new SoapFault("The data of version " + version.versionNumber + " of " + version.fullName + " is not uploaded");
            }
            return System.IO.File.ReadAllBytes(content);
        }

        /// <summary>Sets the retention days of the file, or of every file below the folder, of that full name.</summary>
        public void SetRetention(string fullName, int retentionValue)
        {
            fullName = Normalize(fullName);
            int split = fullName.IndexOf('\\');
            string computerName = split < 0 ? fullName : fullName.Substring(0, split);
            string path = split < 0 ? string.Empty : fullName.Substring(split + 1);
            RequireComputer(computerName);
            XDocument files = store.LoadFiles(account, computerName);
            foreach (XElement file in files.Root.Elements("file").Where(f => DataStore.SameName((string)f.Attribute("path"), path)).Concat(FilesUnder(files, path)))
            {
                file.SetAttributeValue("retention", retentionValue);
            }
            store.SaveFiles(account, computerName, files);
        }

        private static RemoteFile ToRemoteFile(XElement file, string computerName)
        {
            string fullName = computerName + @"\" + (string)file.Attribute("path");
            FileVersion[] versions = file.Elements("version").OrderBy(v => (int)v.Attribute("number")).Select(v => new FileVersion
            {
                fullName = fullName,
                versionNumber = (int)v.Attribute("number"),
                dateCreated = (DateTime)v.Attribute("dateCreated"),
                dateChanged = (DateTime)v.Attribute("dateChanged"),
                SizeOnServer = (long)v.Attribute("size")
            }).ToArray();
            XElement last = file.Elements("version").OrderBy(v => (int)v.Attribute("number")).LastOrDefault();
            return new RemoteFile
            {
                fullName = fullName,
                retentionValue = (int?)file.Attribute("retention") ?? 0,
                lastVersionPending = last != null && ((bool?)last.Attribute("pending") ?? false),
                versions = versions
            };
        }

        private XElement FindFile(string fullName, out string computerName, out string path)
        {
            fullName = Normalize(fullName);
            int split = fullName.IndexOf('\\');
            computerName = split < 0 ? fullName : fullName.Substring(0, split);
            path = split < 0 ? string.Empty : fullName.Substring(split + 1);
            RequireComputer(computerName);
            string filePath = path;
            return store.LoadFiles(account, computerName).Root.Elements("file").FirstOrDefault(f => DataStore.SameName((string)f.Attribute("path"), filePath));
        }

        /// <summary>Sizes are summed from the stored versions on a worker thread; poll for the result.</summary>
        public void StartFolderSizeCalculation(string folderPath, string computerName)
        {
            RequireComputer(computerName);
            string key = JobKey(computerName);
            FolderSizeCalculationResult job = new FolderSizeCalculationResult();
            job.State = FolderSizeCalculationJobState.Running;
            store.SizeJobs[key] = job;
            string root = Normalize(folderPath);
            ThreadPool.QueueUserWorkItem(delegate
            {
                lock (store)
                {
                    job.Result = CalculateFolderSizes(store.LoadFiles(account, computerName), root);
                    job.State = FolderSizeCalculationJobState.Finished;
                }
            });
        }

        public void StopFolderSizeCalculation(string computerName)
        {
            store.SizeJobs.Remove(JobKey(computerName));
        }

        public FolderSizeCalculationResult GetFolderSizeCalculationResult(string computerName)
        {
            FolderSizeCalculationResult job;
            if (!store.SizeJobs.TryGetValue(JobKey(computerName), out job))
            {
                job = new FolderSizeCalculationResult();
                job.State = FolderSizeCalculationJobState.NotStarted;
            }
            return job;
        }

        /// <summary>
        /// Size of the root and of every folder below it, each key ending in "\", deepest folders
        /// first and the root last.
        /// </summary>
        private static SerializableKeyValuePairOfStringInt64[] CalculateFolderSizes(XDocument files, string root)
        {
            Dictionary<string, long> sizes = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
            sizes[root] = 0;
            foreach (XElement file in FilesUnder(files, root))
            {
                long size = file.Elements("version").Sum(v => (long)v.Attribute("size"));
                string folder = (string)file.Attribute("path");
                do
                {
                    folder = folder.Substring(0, Math.Max(folder.LastIndexOf('\\'), 0));
                    long total;
                    sizes.TryGetValue(folder, out total);
                    sizes[folder] = total + size;
                }
                while (!DataStore.SameName(folder, root));
            }
            return sizes.Keys.Where(k => !DataStore.SameName(k, root))
                .OrderByDescending(k => k.Count(c => c == '\\')).ThenBy(k => k, StringComparer.OrdinalIgnoreCase)
                .Concat(new[] { root })
                .Select(k => new SerializableKeyValuePairOfStringInt64 { Key = k + @"\", Value = sizes[k] })
                .ToArray();
        }

        private void DeleteVersion(FileVersion version, bool deleteFileWithLastVersion)
        {
            string fullName = Normalize(version.fullName);
            int split = fullName.IndexOf('\\');
            string computerName = split < 0 ? fullName : fullName.Substring(0, split);
            string path = split < 0 ? string.Empty : fullName.Substring(split + 1);
            RequireComputer(computerName);
            XDocument files = store.LoadFiles(account, computerName);
            XElement file = files.Root.Elements("file").FirstOrDefault(f => DataStore.SameName((string)f.Attribute("path"), path));
            XElement stored = file == null ? null
                : file.Elements("version").FirstOrDefault(v => (int)v.Attribute("number") == version.versionNumber);
            if (stored == null)
            {
                throw new SoapFault("No version " + version.versionNumber + " of " + version.fullName);
            }
            stored.Remove();
            if (deleteFileWithLastVersion && !file.Elements("version").Any())
            {
                file.Remove();
            }
            store.SaveFiles(account, computerName, files);
        }

        private static IEnumerable<XElement> FilesUnder(XDocument files, string folder)
        {
            return files.Root.Elements("file").Where(f => folder.Length == 0
                || ((string)f.Attribute("path")).StartsWith(folder + @"\", StringComparison.OrdinalIgnoreCase));
        }

        private static string Normalize(string path)
        {
            return path.Replace(@"\\", @"\").Trim('\\');
        }

        private XElement FindComputer(string computerName)
        {
            return account.Elements("computer").FirstOrDefault(c => DataStore.SameName((string)c.Attribute("name"), computerName));
        }

        private XElement RequireComputer(string computerName)
        {
            XElement computer = FindComputer(computerName);
            if (computer == null)
            {
                throw new SoapFault("Unknown computer " + computerName);
            }
            return computer;
        }

        private string JobKey(string computerName)
        {
            return (UserName + "|" + computerName).ToUpperInvariant();
        }
    }
}
