/*
 * Client-side ISoftwareUpdater: every property and method forwards to the remote updater at the
 * url, so each flag is the service's state at the moment it is read. The service's UpdateAvailable
 * and UpdateProcessChanged events come in through OnRemoteEvent and are raised here, with their
 * arguments cast back to Version, UpdateStatus and two longs.
 */
using System;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Utils.Update;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Forwards to the service's software updater and raises its events here.
    /// </summary>
    public class SoftwareUpdaterProxy : RemoteProxy, ISoftwareUpdater
    {
        private readonly ISoftwareUpdater remote;

        public SoftwareUpdaterProxy(string url) : base(url)
        {
            remote = (ISoftwareUpdater)Activator.GetObject(typeof(ISoftwareUpdater), url);
        }

        /// <summary>
        /// Each of these reads is its own remote call, so two reads in a row can see different
        /// states while an update runs.
        /// </summary>
        public bool IsUpdateAvailable { get { return remote.IsUpdateAvailable; } }

        public bool IsUpdateSkipped { get { return remote.IsUpdateSkipped; } }

        public bool IsUpdateInProgress { get { return remote.IsUpdateInProgress; } }

        public string TempDirectory { get { return remote.TempDirectory; } }

        public void StartUpdate()
        {
            remote.StartUpdate();
        }

        public void SkipVersion(Version version)
        {
            remote.SkipVersion(version);
        }

        public event UpdateAvailableHandler UpdateAvailable;

        public event UpdateProcessChangedHandler UpdateProcessChanged;

        protected override void OnRemoteEvent(string eventName, object[] arguments)
        {
            UpdateAvailableHandler available = UpdateAvailable;
            UpdateProcessChangedHandler changed = UpdateProcessChanged;
            // A name matches at most one branch; an event with no subscriber is dropped.
            if (eventName == "UpdateAvailable" && available != null)
            {
                available((Version)arguments[0]);
            }
            else if (eventName == "UpdateProcessChanged" && changed != null)
            {
                changed((UpdateStatus)arguments[0], (long)arguments[1], (long)arguments[2]);
            }
        }
    }
}
