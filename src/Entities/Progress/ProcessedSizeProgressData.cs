using System;

namespace DalnoVan.Entities.Progress
{
    /// <summary>
    /// Counts and sizes of a running job: files sent whole (Full), as a patch (Patch), unchanged
    /// (NoNeed) and skipped; -1 while unknown.
    /// </summary>
    [Serializable]
    public class ProcessedSizeProgressData
    {
        public DateTime StartTime { get; set; }

        public int CurrentProgress { get; set; }

        public int CurrentFileRetries { get; set; }

        public int TotalFileRetries { get; set; }

        public long CurrentFileProcessedBytes { get; set; }

        public long TotalFiles { get; set; }

        public long TotalBytes { get; set; }

        public long TotalProcessedFiles { get; set; }

        public long TotalProcessedBytes { get; set; }

        public long TotalSendBytes { get; set; }

        public long FullFileProcessedFiles { get; set; }

        public long FullFileProcessedBytes { get; set; }

        public long FullFileSendBytes { get; set; }

        public long PatchFileProcessedFiles { get; set; }

        public long PatchFileProcessedBytes { get; set; }

        public long PatchFileSendBytes { get; set; }

        public long NoNeedFileProcessedFiles { get; set; }

        public long NoNeedFileProcessedBytes { get; set; }

        public long SkippedFileProcessedFiles { get; set; }

        public long SkippedFileProcessedBytes { get; set; }

        public long TotalRestoreFiles { get; set; }

        public long TotalRestoreBytes { get; set; }

        /// <summary>Average speed as shown, e.g. "1.2 MB/s".</summary>
        public string CurrentSpeed { get; set; }

        /// <summary>Percent saved by compression of the bytes sent.</summary>
        public long Compression { get; set; }
    }
}
