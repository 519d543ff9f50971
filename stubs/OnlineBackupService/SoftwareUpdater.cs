// Part of the stand-in for the local backup service: its software updater. A newer client is an
// OnlineBackupClient.exe in the folder of the UpdateFolder setting with a higher assembly version
// than the client's, or than the one it installed last (looked at 30 seconds after start, 5 seconds
// after a client subscribes and then each minute, and announced once to the clients subscribed by
// then); the update downloads that folder's files into the updater's temp folder, then installs
// them in place of the client's files and signals Global\ClientStarterEvent, on which the client's
// ClientStarter waits to start it again. Nothing is found when the folder holds no newer version.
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
        private Version announced;
        private Version installed;
        private bool inProgress;

        public SoftwareUpdater(string skippedPath)
        {
            this.skippedPath = skippedPath;
            timer = new Timer(delegate { Announce(); }, null, TimeSpan.FromSeconds(30), TimeSpan.FromMinutes(1));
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

        /// <summary>
        /// A client that subscribes hears of the newer version at the next look, a few seconds on
        /// (once it has attached its handlers).
        /// </summary>
        public override void Subscribe(IRemoteEventSink sink)
        {
            base.Subscribe(sink);
            lock (sync)
            {
                announced = null;
            }
            timer.Change(TimeSpan.FromSeconds(5), TimeSpan.FromMinutes(1));
        }

        public event UpdateAvailableHandler UpdateAvailable;

        public event UpdateProcessChangedHandler UpdateProcessChanged;

        /// <summary>
        /// The version of the client's exe in the folder, or null when it has none.
        /// </summary>
        private static Version ClientVersion(string folder)
        {
            string exe = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, "OnlineBackupClient.exe");
            try
            {
                return exe != null && File.Exists(exe) ? AssemblyName.GetAssemblyName(exe).Version : null;
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// The version in the update folder when it is newer than the client's, or null.
        /// </summary>
        private Version Check()
        {
            Version found = ClientVersion(Settings.UpdateFolder);
            return found != null && found > (installed ?? typeof(ServiceSettings).Assembly.GetName().Version) ? found : null;
        }

        /// <summary>
        /// Raises UpdateAvailable for a newer version not yet announced to the subscribed clients.
        /// </summary>
        private void Announce()
        {
            Version found = Check();
            bool announce;
            lock (sync)
            {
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
                Install();
            }
            finally
            {
                inProgress = false;
            }
        }

        /// <summary>
        /// Puts the downloaded files in place of the client's (a client still running keeps the
        /// file it started from), then lets the client's ClientStarter start the new client.
        /// </summary>
        private void Install()
        {
            installed = ClientVersion(TempDirectory);
            foreach (string file in Directory.GetFiles(TempDirectory))
            {
                string target = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(file));
                File.Delete(target);
                File.Copy(file, target);
            }
            using (EventWaitHandle installedEvent = new EventWaitHandle(false, EventResetMode.ManualReset, @"Global\ClientStarterEvent"))
            {
                installedEvent.Set();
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
