using System;
using System.Linq;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A file stored for a computer with its versions, oldest first.
    /// </summary>
    [Serializable]
    public class ServerFile : Resource
    {
        /// <summary>Computer name.</summary>
        public string Computer;
        /// <summary>Folder below the computer with a leading "\", e.g. "\C_ROOT\Docs".</summary>
        public string Directory;
        public string FileName;
        public FileVersion[] Versions;
        public int RetentionValue;
        public bool IsLastVersionPending;
        /// <summary>The mailbox item this file stands for, if any.</summary>
        public MAPIBaseNode MAPI;
        private readonly long size;

        /// <summary>A file from its full server name, e.g. "PC\C_ROOT\Docs\a.txt".</summary>
        public ServerFile(string fullName, long size, FileVersion[] versions)
        {
            string[] parts = fullName.Replace(@"\\", @"\").Trim('\\').Split('\\');
            Computer = parts[0];
            FileName = parts[parts.Length - 1];
            Directory = @"\" + string.Join(@"\", parts, 1, Math.Max(parts.Length - 2, 0));
            Name = FileName;
            this.size = size;
            Versions = versions ?? new FileVersion[0];
        }

        /// <summary>A stored mailbox item as a file of its stored folder, carrying the item.</summary>
        public ServerFile(MAPIBaseNode mapi, FileVersion[] versions)
            : this(Describe(mapi), 0, versions)
        {
            MAPI = mapi;
        }

        private static string Describe(MAPIBaseNode mapi)
        {
            ServerMAPIResources.ServerItemFolderDescription folder;
            ServerMAPIResources.MapiObjectsDescription.TryGetValue(mapi.ID ?? string.Empty, out folder);
            return folder == null ? mapi.Text : folder.Computer + @"\" + folder.ServerFolder + @"\Folders\" + folder.FileName;
        }

        internal ServerFile(RemoteFile file)
            : this(file.fullName, 0, file.versions)
        {
            RetentionValue = file.retentionValue;
            IsLastVersionPending = file.lastVersionPending;
        }

        /// <summary>Full server name, e.g. "PC\C_ROOT\Docs\a.txt".</summary>
        public string FullName
        {
            get { return Computer + Directory + @"\" + FileName; }
        }

        /// <summary>Size of the newest version, or the size given when there are no versions.</summary>
        public long Size
        {
            get { return Versions.Length == 0 ? size : Versions[Versions.Length - 1].SizeOnServer; }
        }

        public int NumberOfVersions
        {
            get { return Versions.Length; }
        }

        /// <summary>The extension with its dot, e.g. ".txt"; empty when there is none.</summary>
        public string Extension
        {
            get
            {
                int dot = FileName.LastIndexOf('.');
                return dot < 0 ? string.Empty : FileName.Substring(dot);
            }
        }

        /// <summary>
        /// Deletes the versions changed before DeleteAllBefore (all for DateTime.MaxValue), keeping
        /// the newest one when KeepLatestVersion is set; the file goes with its last version.
        /// </summary>
        public override void Delete(DeleteCriteria criteria)
        {
            int latest = Versions.Select(v => v.versionNumber).DefaultIfEmpty(0).Max();
            foreach (FileVersion version in Versions)
            {
                bool old = criteria.DeleteAllBefore == DateTime.MaxValue
                    || version.dateChanged.ToUniversalTime() < criteria.DeleteAllBefore.ToUniversalTime();
                if (old && !(criteria.KeepLatestVersion && version.versionNumber == latest))
                {
                    CommunicationService.Service.DeleteVersionEx(version, true);
                }
            }
        }
    }
}
