using System;

namespace DalnoVan.Entities.Progress
{
    /// <summary>
    /// One progress report of the service; a part that did not change is null.
    /// </summary>
    [Serializable]
    public class ProgressData
    {
        public ProgressText Folder { get; set; }

        public FileProgressText File { get; set; }

        public ProcessedSizeProgressData Progress { get; set; }
    }
}
