using System;

namespace DalnoVan.MAPIPluginInteropLib
{
    /// <summary>
    /// One stored version of a mailbox item.
    /// </summary>
    [Serializable]
    public class VERSION
    {
        public uint Number;
        public DateTime Created;
        public DateTime Modified;
        public long Size;
        /// <summary>Days the version is kept; 0 keeps it permanently.</summary>
        public int RetentionValue;
    }
}
