using System;
using DalnoVan.Utils.Update;

namespace DalnoVan.Remoting.Client.Interfaces
{
    public delegate void UpdateAvailableHandler(Version version);

    public delegate void UpdateProcessChangedHandler(UpdateStatus status, long processedBytes, long totalBytes);

    /// <summary>
    /// The service's search for, and download of, a newer version of the client.
    /// </summary>
    public interface ISoftwareUpdater
    {
        bool IsUpdateAvailable { get; }

        /// <summary>
        /// True when the available version is the one the user chose to skip.
        /// </summary>
        bool IsUpdateSkipped { get; }

        bool IsUpdateInProgress { get; }

        /// <summary>
        /// The folder the update is downloaded to.
        /// </summary>
        string TempDirectory { get; }

        /// <summary>
        /// Downloads the available version, raising UpdateProcessChanged as it goes and Done at the end.
        /// </summary>
        void StartUpdate();

        void SkipVersion(Version version);

        event UpdateAvailableHandler UpdateAvailable;

        event UpdateProcessChangedHandler UpdateProcessChanged;
    }
}
