using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DalnoVan.Common.Scheduler;
using DalnoVan.ResourceModel;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Common
{
    using Resources = DalnoVan.ResourceModel.Resources;

    /// <summary>
    /// What to restore (server resources, or items of an imported local backup), which versions,
    /// where to and with which overwrite rule; handed to the service's Backuper.StartRestore.
    /// </summary>
    [Serializable]
    public class RestoreTask
    {
        public readonly Resources Resources = new Resources();
        public Location LocationType = Location.DEFAULT;
        public string LocationPath = string.Empty;
        public OverWriteStatus Rules = OverWriteStatus.Ask;
        public bool CalculateSize;
        public RestoreMethod RestoreType = RestoreMethod.LATEST;
        public DateTime RestoreDate = DateTime.MinValue;
        public FileVersion RestoreFileVersion;
        public PluginRestoreMethod PluginRestoreType = PluginRestoreMethod.NOTHING;
        public string NewDatabaseName = string.Empty;
        public string SqlServer;
        /// <summary>The restore leaves out the files this filter does not take.</summary>
        public DataFilterType FilterType = DataFilterType.None;
        public List<FilterItem> Filter = new List<FilterItem>();
        public string preScript;
        public string postScript;

        public bool isLocalRestore;
        public LocalRestoreSource localRestoreSource;
        public string localBackupFileFullName;
        public string localBackupRootFullName;
        public DirectoryInfo[] localFolders;
        public string[] localFolderRealNames;
        public LocalFileVersions[] localFilesVersions;
        public string[] localFilePaths;
        public string[] localFileOriginalPaths;
        public ServerFile[] localMAPIResources;

        public void AddResources(Resources resources)
        {
            Resources.AddRange((ArrayList)resources);
        }
    }
}
