using System;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Known.Objects
{
    /// <summary>
    /// One event of the backup service's log.
    /// </summary>
    [Serializable]
    public class LogEvent
    {
        public DateTime EventDate { get; set; }

        public Severity Severity { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The text of the exception that came with the event, if any.
        /// </summary>
        public string Exception { get; set; }

        public string SeverityText
        {
            get
            {
                switch (Severity)
                {
                    case Severity.Error:
                        return ResourceStrings.GetString("ERROR_LOG_TYPE");
                    case Severity.Warning:
                        return ResourceStrings.GetString("WARNING_LOG_TYPE");
                    default:
                        return ResourceStrings.GetString("INFORMATION");
                }
            }
        }

        /// <summary>
        /// The message with the exception's text, as sent to the provider.
        /// </summary>
        public string MessageForServer
        {
            get { return string.IsNullOrEmpty(Exception) ? Message : Message + "\r\n" + Exception; }
        }
    }
}
