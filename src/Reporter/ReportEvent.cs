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
            get
            {
                switch (Status)
                {
                    case BackuperStateStatus.Error:
                        return ResourceStrings.GetString("REPORT_STATUS_FAILED");
                    case BackuperStateStatus.Warning:
                        return ResourceStrings.GetString("WARNING_LOG_TYPE");
                    case BackuperStateStatus.Cancelled:
                        return ResourceStrings.GetString("REPORT_STATUS_CANCELLED");
                    default:
                        return ResourceStrings.GetString("REPORT_STATUS_PASSED");
                }
            }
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
