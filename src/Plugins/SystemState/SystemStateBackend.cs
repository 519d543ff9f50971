using System;
using System.Collections.Generic;
using System.IO;

namespace DalnoVan.Plugins.SystemState
{
    /// <summary>
    /// System State backup: the Windows components below that this machine has.
    /// </summary>
    public class SystemStateBackend
    {
        private SystemStateConfig config;

        public void Initialize(SystemStateConfig systemStateConfig)
        {
            config = systemStateConfig;
            Directory.CreateDirectory(config.TempDir);
        }

        /// <summary>
        /// The registry hives, the COM+ registration database and the boot files present here;
        /// none on a machine without Windows.
        /// </summary>
        public List<string> GetBackupItems()
        {
            List<string> items = new List<string>();
            string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            if (string.IsNullOrEmpty(windows))
            {
                return items;
            }
            string systemDrive = Path.GetPathRoot(windows);
            foreach (string path in new[]
                {
                    Path.Combine(windows, @"System32\config"),
                    Path.Combine(windows, "Registration"),
                    Path.Combine(systemDrive, "bootmgr"),
                    Path.Combine(systemDrive, "ntldr"),
                    Path.Combine(systemDrive, "boot.ini")
                })
            {
                if (Directory.Exists(path) || File.Exists(path))
                {
                    items.Add(path);
                }
            }
            return items;
        }
    }
}
