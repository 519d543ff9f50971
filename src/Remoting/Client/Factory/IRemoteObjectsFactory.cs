/*
 * Read-only access to the service's objects by interface. RemoteObjectsFatoryImpl makes each
 * object on its first read and returns the same instance afterwards, so callers may read a
 * property repeatedly instead of keeping the object.
 */
using DalnoVan.Common;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Factory
{
    /// <summary>
    /// Hands out the backup service's objects.
    /// </summary>
    public interface IRemoteObjectsFactory
    {
        ISettingsManager SettingsManager { get; }

        ILogging Logging { get; }

        IBackuper Backuper { get; }

        IAppStatusManager AppStatusManager { get; }

        IAccountInfoManager AccountInfoManager { get; }

        IEMailService EMailService { get; }

        ISoftwareUpdater SoftwareUpdater { get; }
        IProgressManager ProgressManager { get; }

        IGuiServiceCommunication GuiServiceCommunication { get; }

        IClientCommunication ClientCommunication { get; }

        IReporting Reporting { get; }

        IMessageNotificationManager MessageNotificationManager { get; }

        ITasksManager TasksManager { get; }

        ITreeViewLoader TreeViewLoader { get; }
    }
}
