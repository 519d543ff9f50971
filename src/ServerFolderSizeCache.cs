namespace DalnoVan
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using DalnoVan.Diagnostics.Interfaces;
    using DalnoVan.Known.Objects.Framework;
    using DalnoVan.Service.Communication;
    using DalnoVan.WebService.BAService;

    /// <summary>
    /// ServerFolderSizeCache.
    /// </summary>
    public class ServerFolderSizeCache : Singleton<ServerFolderSizeCache>
    {
        /// <summary>
        /// The cashed folders sizes.
        /// </summary>
        private readonly Dictionary<string, long> cachedFoldersSize = new Dictionary<string, long>();
        /// <summary>
        /// Held by the timer callback so that a poll which overlaps the five second period is
        /// skipped rather than run twice at once.
        /// </summary>
        private readonly object syncRoot = new object();
        private Timer calculationResultTimer;

        private ServerFolderSizeCache()
            : base()
        {
        }

        /// <summary>
        /// Occurs when [folder size calculation finish].
        /// </summary>
        public event EventHandler FolderSizeCalculationFinished;

        /// <summary>
        /// Occurs when [cache resetted].
        /// </summary>
        public event EventHandler CacheResetted;

        /// <summary>
        /// Gets the <see cref="System.Int64"/> with the specified key.
        /// </summary>
        /// <value></value>
        public long this[string key]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown key; check ContainsKey first.
                lock (cachedFoldersSize)
                {
                    return cachedFoldersSize[key];
                }
            }
        }

        /// <summary>
        /// Removes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public void Remove(string key)
        {
            lock (cachedFoldersSize)
            {
                cachedFoldersSize.Remove(key);
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Subscribers are told after the cache is emptied, so a handler that reads the cache
            // sees it empty.
            lock (cachedFoldersSize)
            {
                this.cachedFoldersSize.Clear();
            }
            if (CacheResetted != null)
            {
                CacheResetted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Determines whether [contains key] [the specified key].
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// 	<c>true</c> if [contains key] [the specified key]; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsKey(string key)
        {
            lock (cachedFoldersSize)
            {
                return cachedFoldersSize.ContainsKey(key);
            }
        }

        /// <summary>
        /// Calculates the folder size.
        /// 
        /// The calculation of the folder size is started on the service and can take a while.
        /// The result is polled periodically from the service; once the calculation
        /// is finished, the calculated folder sizes are added to the cache.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="computerName">Name of the computer.</param>
        public void CalculateFolderSize(string folderPath, string computerName)
        {
            CommunicationService.Service.StartFolderSizeCalculation(folderPath, computerName);

            // Only one poll timer exists at a time; starting a new calculation drops the polling
            // of the previous one.
            if (calculationResultTimer != null)
            {
                calculationResultTimer.Dispose();
            }

            TimerCallback timerCallback = new TimerCallback(GetFolderSizeCalculationResult);
            // First poll runs at once on a pool thread, then every 5000 ms, with the computer name
            // passed as the callback state; events and cache writes therefore happen off the UI
            // thread.
            calculationResultTimer = new Timer(timerCallback, computerName, 0, 5000);
        }

        /// <summary>
        /// Stops the folder size calculation.
        /// </summary>
        /// <param name="computerName">Name of the computer. (ClientComputerName)</param>
        public void StopFolderSizeCalculation(string computerName)
        {
            CommunicationService.Service.StopFolderSizeCalculation(computerName);

            // Listeners get the finished event on a stop as well, so they can leave their waiting
            // state even without results.
            if (FolderSizeCalculationFinished != null)
            {
                FolderSizeCalculationFinished(this, EventArgs.Empty);
            }

            FinalizeCalculation();
        }

        /// <summary>
        /// Cleans the cache for folder and parent folders.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        public void CleanCacheForFolderAndParentFolders(string folderPath)
        {
            // Removes the folder and each ancestor in turn, e.g. "C:\a\b", then "C:\a", then "C:";
            // the walk stops at null or an empty string.
            lock (cachedFoldersSize)
            {
                while (!string.IsNullOrEmpty(folderPath))
                {
                    this.cachedFoldersSize.Remove(folderPath);
                    folderPath = GetParentFolderOrRemoveLastSlash(folderPath);
                }
            }
        }

        /// <summary>
        /// Gets the parent folder or remove last slash.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <returns></returns>
        private string GetParentFolderOrRemoveLastSlash(string folderPath)
        {
            // A path with no backslash has no parent, and null ends the walk in
            // CleanCacheForFolderAndParentFolders.
            if (folderPath.IndexOf(@"\") == -1)
            {
                return null;
            }

            // Cuts at the last backslash, so "C:\a\b" gives "C:\a" and "C:\a\" gives "C:\a".
            return folderPath.Remove(folderPath.LastIndexOf(@"\"));
        }

        /// <summary>
        /// Adds the folder size calculation results to the cache.
        /// </summary>
        /// <param name="calcualationResult">The calculation result.</param>
        private void AddCalculationResults(SerializableKeyValuePairOfStringInt64[] calcualationResult)
        {
            // An empty result leaves the cache untouched.
            if (calcualationResult.Length > 0)
            {
                // Last item in array should be root folders of the results
                string rootFolder = GetParentFolderOrRemoveLastSlash(
                    calcualationResult[calcualationResult.Length - 1].Key);

                lock (cachedFoldersSize)
                {
                    CleanCacheForFolderAndParentFolders(rootFolder);

                    foreach (SerializableKeyValuePairOfStringInt64 skp in calcualationResult)
                    {
                        // Each result key is stored under its parent folder, so the cache maps a
                        // folder to the size reported for the entry below it.
                        string key = GetParentFolderOrRemoveLastSlash(skp.Key);
                        if (cachedFoldersSize.ContainsKey(key))
                        {
                            cachedFoldersSize[key] = skp.Value;
                        }
                        else
                        {
                            cachedFoldersSize.Add(key, skp.Value);
                        }
                    }
                }
            }
        }

        private void FinalizeCalculation()
        {
            if (calculationResultTimer != null)
            {
                calculationResultTimer.Dispose();
            }

            calculationResultTimer = null;
        }

        private void GetFolderSizeCalculationResult(Object computerName)
        {
            // TryEnter returns at once when a previous tick still holds the lock, so slow service
            // calls never pile up.
            if (Monitor.TryEnter(syncRoot))
            {
                FolderSizeCalculationResult calculationResult = new FolderSizeCalculationResult();
                try
                {
                    calculationResult  = CommunicationService.Service.GetFolderSizeCalculationResult(computerName.ToString());
                    if (calculationResult.State == FolderSizeCalculationJobState.Finished)
                    {
                        AddCalculationResults(calculationResult.Result);
                        if (FolderSizeCalculationFinished != null)
                        {
                            FolderSizeCalculationFinished(this, EventArgs.Empty);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Error, new object[0], ex);
                }
                finally
                {
                    // Any state other than Running, finished or not, stops polling; if the service
                    // call throws, the default result object decides this instead.
                    if (calculationResult.State != FolderSizeCalculationJobState.Running)
                    {
                        FinalizeCalculation();
                    }
                    Monitor.Exit(syncRoot);
                }
            }
        }
    }
}
