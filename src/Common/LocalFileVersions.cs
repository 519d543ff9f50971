using System;
using System.Collections.Generic;

namespace DalnoVan.Common
{
    /// <summary>
    /// The versions of one file of an imported local backup.
    /// </summary>
    [Serializable]
    public class LocalFileVersions
    {
        public readonly List<LocalFileVersion> Versions;

        public LocalFileVersions(List<LocalFileVersion> versions)
        {
            Versions = versions;
        }
    }
}
