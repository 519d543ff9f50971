/*
 * Stands for one stored folder of a computer and loads what is below it only when asked. Reading
 * Folders or Files builds that list and loads it from the server on first access. Unload drops
 * both lists, so the next read loads them anew. Delete either removes the whole folder through the
 * communication service or passes the criteria down to every file and subfolder.
 */
using System;
using System.Collections;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A folder stored for a computer; Path is below the computer, e.g. "C_ROOT\Docs".
    /// </summary>
    [Serializable]
    public class ServerFolder : Resource
    {
        public string computerName;
        public string Path;
        private ServerFolders folders;
        private ServerFiles files;

        public ServerFolder(string computerName, string path)
        {
            this.computerName = computerName;
            // Backslashes are trimmed off both ends, e.g. "\C_ROOT\Docs\" becomes Path
            // "C_ROOT\Docs" with Name "Docs".
            Path = path.Trim('\\');
            Name = LastPart(Path);
        }

        /// <summary>A folder from its full server name, e.g. "PC\MAPI\".</summary>
        public ServerFolder(string fullName)
            : this(fullName.Trim('\\').Split('\\')[0], fullName.Trim('\\').Substring(fullName.Trim('\\').Split('\\')[0].Length))
        {
        }

        public ServerFolders Folders
        {
            get
            {
                // The list is built and loaded only once; later reads return the same list until
                // Unload clears it.
                if (folders == null)
                {
                    folders = new ServerFolders(computerName, Path);
                    folders.Refresh();
                }
                return folders;
            }
        }

        public ServerFiles Files
        {
            get
            {
                if (files == null)
                {
                    files = new ServerFiles(computerName, Path);
                    files.Refresh();
                }
                return files;
            }
        }

        internal override void Unload()
        {
            // Resources.Refresh calls this on a folder it keeps, so the kept object reloads its
            // contents on the next read.
            folders = null;
            files = null;
        }

        /// <summary>Loads the folders and files anew.</summary>
        public void Refresh()
        {
            Folders.Refresh();
            Files.Refresh();
        }

        /// <summary>
        /// Deleting every version removes the folder at once; otherwise each file below deletes
        /// the versions the criteria select.
        /// </summary>
        public override void Delete(DeleteCriteria criteria)
        {
            if (criteria.DeleteAllBefore == DateTime.MaxValue && !criteria.KeepLatestVersion)
            {
                // If the service returns no folder object, nothing is deleted and nothing below is
                // visited.
                RemoteMap folder = CommunicationService.Service.GetFolderObject(Path, computerName);
                if (folder != null)
                {
                    CommunicationService.Service.DeleteFolder(folder, computerName);
                }
                return;
            }
            // Files are handled first, each applying the criteria to its own versions; subfolders
            // then recurse the same way.
            foreach (ServerFile file in (ArrayList)Files)
            {
                file.Delete(criteria);
            }
            foreach (ServerFolder folder in (ArrayList)Folders)
            {
                folder.Delete(criteria);
            }
        }
    }
}
