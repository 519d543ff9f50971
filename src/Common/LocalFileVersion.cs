using System;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Common
{
    /// <summary>
    /// A version of a file in an imported local backup.
    /// </summary>
    [Serializable]
    public class LocalFileVersion : FileVersion
    {
        public long Size;
        /// <summary>Days the version is kept; 0 keeps it permanently.</summary>
        public int RetentionValue;
    }
}
