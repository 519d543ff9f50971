using System;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A folder that a backup task takes with all it holds, by its path on this computer.
    /// </summary>
    [Serializable]
    public class ClientFolder
    {
        public ClientFolder(string originalName)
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
