using System;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A file that a backup task takes, by its path on this computer.
    /// </summary>
    [Serializable]
    public class ClientFile
    {
        public ClientFile(string originalName)
        {
            OriginalName = originalName;
        }

        public string OriginalName { get; private set; }

        /// <summary>The path as the local view shows and ticks it.</summary>
        public string Name
        {
            get { return OriginalName; }
        }
    }
}
