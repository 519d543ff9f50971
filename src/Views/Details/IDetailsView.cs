/*
 * Declares what a job-progress panel exposes to the code driving it: visibility of its sections,
 * setters for texts and enabled states, and calls that clear, zero or fill its progress.
 */
using DalnoVan.Common;
using DalnoVan.Entities.Progress;

namespace DalnoVan.Views.Details
{
    /// <summary>
    /// The panel showing the progress of the service's running job.
    /// </summary>
    public interface IDetailsView
    {
        IViewUpdater ViewUpdater { get; }

        ActionType ActionType { set; }

        bool RestoreDetailsVisible { get; set; }

        bool BackupDetailsVisible { get; set; }

        bool CommonInfoVisible { get; set; }

        bool TotalProgressVisible { get; set; }

        bool FileProgressVisible { get; set; }

        bool CancelBackupEnabled { set; }

        bool ShowDetailsEnable { set; }

        /// <summary>
        /// Read-only here: the panel reports the shutdown choice, and the driving code cannot set
        /// it.
        /// </summary>
        bool IsShutdownChecked { get; }

        FileProgressText FileProgressText { set; }

        ProgressText FolderProgressText { set; }

        void ClearProgress();

        void ZeroizeFileProgress();

        void ShowSizeProgress(ProcessedSizeProgressData data, ActionType action);
    }
}
