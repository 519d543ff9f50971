// Part of the stand-in for the local backup service: what a backup task takes, its selected files
// and folders and the filter that its files must pass.
using System;
using System.Collections.Generic;

namespace OnlineBackupService
{
    internal class BackupSelection
    {
        public BackupSelection(IEnumerable<string> files, IEnumerable<string> folders, Func<string, bool> takes)
        {
            Files = new List<string>(files);
            Folders = new List<string>(folders);
            Takes = takes;
        }

        public List<string> Files { get; private set; }

        public List<string> Folders { get; private set; }

        /// <summary>True for a file path that the task's filter lets through.</summary>
        public Func<string, bool> Takes { get; private set; }
    }
}
