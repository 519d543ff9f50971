// Part of the stand-in for the local backup service: its software updater. A newer client is an
// OnlineBackupClient.exe with a higher assembly version in the folder of the UpdateFolder setting
// (looked at 30 seconds after start and then each minute); the update downloads that folder's
// files into the updater's temp folder. Nothing is found when the folder holds no newer version.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Utils.Update;

namespace OnlineBackupService
{
    internal class SoftwareUpdater : RemoteObject, ISoftwareUpdater
    {
        private readonly object sync = new object();
        private readonly string skippedPath;
        private readonly Timer timer;
        private Version available;
        private Version announced;
        private bool inProgress;

        public SoftwareUpdater(string skippedPath)
        {
            this.skippedPath = skippedPath;
            timer = new Timer(delegate { Check(); }, null, TimeSpan.FromSeconds(30), TimeSpan.FromMinutes(1));
        }

        private static ServiceSettings Settings
        {
            get { return Singleton<ServiceSettingsEngine>.Instance.Settings; }
        }

        public bool IsUpdateAvailable
        {
            get { return Check() != null; }
        }

        public bool IsUpdateSkipped
        {
            get
            {
                Version version = Check();
                return version != null && File.Exists(skippedPath) && File.ReadAllText(skippedPath).Trim() == version.ToString();
            }
        }

        public bool IsUpdateInProgress
        {
            get { return inProgress; }
        }

        public string TempDirectory
        {
            get { return Path.Combine(Settings.TempDirectory, "Update"); }
        }

        public void SkipVersion(Version version)
        {
            File.WriteAllText(skippedPath, version.ToString());
        }

        public void StartUpdate()
        {
            lock (sync)
            {
                if (inProgress || Check() == null)
                {
                    return;
                }
                inProgress = true;
            }
            new Thread(Download) { IsBackground = true }.Start();
        }

        public event UpdateAvailableHandler UpdateAvailable;

        public event UpdateProcessChangedHandler UpdateProcessChanged;

        /// <summary>
        /// The newer version in the update folder, or null; raises UpdateAvailable once per version found.
        /// </summary>
        private Version Check()
        {
            string folder = Settings.UpdateFolder;
            string exe = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, "OnlineBackupClient.exe");
            Version found = null;
            try
            {
                if (exe != null && File.Exists(exe))
                {
                    Version version = AssemblyName.GetAssemblyName(exe).Version;
                    if (version > typeof(ServiceSettings).Assembly.GetName().Version)
                    {
                        found = version;
                    }
                }
            }
            catch (BadImageFormatException)
            {
            }
            bool announce;
            lock (sync)
            {
                available = found;
                announce = found != null && found != announced;
                if (announce)
                {
                    announced = found;
                }
            }
            UpdateAvailableHandler handler = UpdateAvailable;
            if (announce && handler != null)
            {
                handler(found);
            }
            return found;
        }

        private void Download()
        {
            try
            {
                string[] files = Directory.GetFiles(Settings.UpdateFolder);
                long total = 0, processed = 0;
                foreach (string file in files)
                {
                    total += new FileInfo(file).Length;
                }
                Directory.CreateDirectory(TempDirectory);
                byte[] buffer = new byte[81920];
                foreach (string file in files)
                {
                    using (FileStream source = File.OpenRead(file))
                    using (FileStream target = File.Create(Path.Combine(TempDirectory, Path.GetFileName(file))))
                    {
                        int read;
                        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            target.Write(buffer, 0, read);
                            processed += read;
                            Changed(UpdateStatus.Downloading, processed, total);
                        }
                    }
                }
                Changed(UpdateStatus.Done, processed, total);
            }
            finally
            {
                inProgress = false;
            }
        }

        private void Changed(UpdateStatus status, long processed, long total)
        {
            UpdateProcessChangedHandler handler = UpdateProcessChanged;
            if (handler != null)
            {
                handler(status, processed, total);
            }
        }
    }
}
