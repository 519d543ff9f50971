using System;

namespace DalnoVan.Common.Entities.Settings
{
    /// <summary>
    /// Compression of backed-up files: on or off, the file extensions, and the file size range in
    /// bytes (a maximum of 0 means no maximum).
    /// </summary>
    [Serializable]
    public class CompressionSettings
    {
        public CompressionSettings()
        {
            Enabled = true;
            Extensions = string.Empty;
        }

        public bool Enabled { get; set; }

        public string Extensions { get; set; }

        public long MinimumSize { get; set; }

        public long MaximumSize { get; set; }
    }
}
