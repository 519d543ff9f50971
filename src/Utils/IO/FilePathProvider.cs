using System.IO;
using DalnoVan.Utils.System;

namespace DalnoVan.Utils.IO
{
    /// <summary>
    /// Paths of the files kept in the client application data folder.
    /// </summary>
    public static class FilePathProvider
    {
        public static string LogsFilePath
        {
            get { return InDataFolder("Logs.xml"); }
        }

        /// <summary>
        /// The backup tasks and their schedules, as the service keeps them.
        /// </summary>
        public static string ShedulerFilePath
        {
            get { return InDataFolder("Tasks.dat"); }
        }

        public static string ServiceSettingsFilePath
        {
            get { return InDataFolder("ServiceSettings.xml"); }
        }

        public static string ClientSettingsFilePath
        {
            get { return InDataFolder("ClientSettings.xml"); }
        }

        /// <summary>
        /// The backup profiles that the backup wizard offers.
        /// </summary>
        public static string BackupProfilesFilePath
        {
            get { return InDataFolder("BackupProfiles.xml"); }
        }

        private static string InDataFolder(string fileName)
        {
            return Path.Combine(Win32.GetClientApplicationData(), fileName);
        }
    }
}
