using System;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A network share mapped to a drive letter that a task's paths use.
    /// </summary>
    [Serializable]
    public class MapDriveInfo
    {
        public MapDriveInfo(string drive, string networkPath)
        {
            Drive = drive;
            NetworkPath = networkPath;
        }

        public string Drive { get; private set; }

        public string NetworkPath { get; private set; }
    }
}
