using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Remoting.Client.Factory
{
    /// <summary>
    /// The client's status and its text for the status bar and the tray.
    /// </summary>
    public static class ClientApplicationStatus
    {
        public static ApplicationStatus Status
        {
            get { return ApplicationStatus.Instance; }
        }

        /// <summary>
        /// The running work (backup, restore, deletion) if any, else online or offline.
        /// </summary>
        public static string RenderStatus()
        {
            ApplicationStatus status = Status;
            if (status.IsBackuping)
            {
                return ResourceStrings.GetString("APPSTATE_BACKUP");
            }
            if (status.IsRestoring)
            {
                return ResourceStrings.GetString("APPSTATE_RESTORE");
            }
            if (status.IsDeleting)
            {
                return ResourceStrings.GetString("APPSTATE_DELETE");
            }
            return ResourceStrings.GetString(status.IsStatusOnline ? "APPSTATE_ONLINE" : "APPSTATE_OFFLINE");
        }
    }
}
