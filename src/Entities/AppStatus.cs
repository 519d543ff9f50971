using System;

namespace DalnoVan.Entities
{
    /// <summary>
    /// The backup service's status as it sends it.
    /// </summary>
    [Serializable]
    public class AppStatus : IAppStatus
    {
        public bool IsProcessingBackupOrRestore { get; set; }

        public bool IsBackuping { get; set; }

        public bool IsDeleting { get; set; }

        public bool IsStatusOnline { get; set; }
    }
}
