// Part of the stand-in for the local backup service: reads the resource trees of imported local backups.
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.ResourceModel;

namespace OnlineBackupService
{
    internal class TreeViewLoader : RemoteObject, ITreeViewLoader
    {
        public ServerMAPIResources GetMapiResourcesLocal(string path, string localBackupRoot, string localBackupFile)
        {
            ServerMAPIResources resources = ServerMAPIResources.FromLocalBackup(path);
            resources.Refresh(Singleton<ServiceSettingsEngine>.Instance.Settings);
            return resources;
        }
    }
}
