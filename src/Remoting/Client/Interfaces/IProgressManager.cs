using DalnoVan.Entities.Progress;

namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// The progress of the service's running job.
    /// </summary>
    public interface IProgressManager
    {
        /// <summary>
        /// The whole current progress; later reports are then read through NextProgress.
        /// </summary>
        ProgressData Progress { get; }

        /// <summary>
        /// The oldest report not read yet, or null when there is none.
        /// </summary>
        ProgressData NextProgress { get; }
    }
}
