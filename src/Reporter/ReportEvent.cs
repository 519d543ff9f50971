using System;
using DalnoVan.Backuper;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Reporter
{
    /// <summary>
    /// The report of one backup or restore run.
    /// </summary>
    [Serializable]
    public class ReportEvent
    {
        public DateTime EventDate { get; set; }

        public ReportType Type { get; set; }

        public string TaskId { get; set; }

        public string TaskName { get; set; }

        /// <summary>
        /// The report's text.
        /// </summary>
        public string Message { get; set; }

        public BackuperStateStatus Status { get; set; }

        /// <summary>
        /// The status as shown to the user.
        /// </summary>
        public string StatusCaption
        {
            get { return ResourceStrings.GetString(Status == BackuperStateStatus.Error ? "REPORT_STATUS_FAILED" : "REPORT_STATUS_PASSED"); }
        }

        /// <summary>
        /// The type as shown to the user.
        /// </summary>
        public string ReportType
        {
            get { return ResourceStrings.GetString(Type == Reporter.ReportType.Backup ? "BACKUPREPORT_DLGTITLE" : "RESTOREREPORT_DLGTITLE"); }
        }
    }
}
