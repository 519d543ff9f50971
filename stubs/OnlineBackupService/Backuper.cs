// Part of the stand-in for the local backup service: its backup engine. Restores, retention deletes
// and retention changes run on a worker thread against the server stand-in and are logged.
using System;
using System.Collections;
using System.Threading;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.ResourceModel;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;

namespace OnlineBackupService
{
    using Resources = DalnoVan.ResourceModel.Resources;

    internal class Backuper : RemoteObject, IBackuper
    {
        private readonly ILogging logging;

        public Backuper(ILogging logging)
        {
            this.logging = logging;
        }

        /// <summary>
        /// Nobody can be asked from here yet, so an existing file under the Ask rule gets the answer
        /// the client gives when it cannot prompt: No.
        /// </summary>
        public void StartRestore(RestoreTask task, string rootNodeName)
        {
            Run("Restore", delegate
            {
                RestoreEngine engine = new RestoreEngine(v => CommunicationService.Service.GetFileVersionData(v),
                    path => new OverWriteState(OverWriteStatus.No, false));
                return engine.Restore(task).Length + " file(s) restored";
            });
        }

        public void StartDelete(Resources resources, string rootNodeName, DeleteCriteria criteria)
        {
            Run("Delete", delegate
            {
                foreach (Resource resource in (ArrayList)resources)
                {
                    resource.Delete(criteria);
                }
                return ((ArrayList)resources).Count + " item(s) deleted";
            });
        }

        public void StartAlterRetention(Resources resources, string rootNodeName, int retentionValue)
        {
            Run("Retention change", delegate
            {
                foreach (Resource resource in (ArrayList)resources)
                {
                    CommunicationService.Service.SetRetention(FullName(resource), retentionValue);
                }
                return "retention of " + ((ArrayList)resources).Count + " item(s) set to " + retentionValue;
            });
        }

        private static string FullName(Resource resource)
        {
            ServerFile file = resource as ServerFile;
            ServerFolder folder = resource as ServerFolder;
            return file != null ? file.FullName : folder != null ? folder.computerName + @"\" + folder.Path : resource.Name;
        }

        /// <summary>Signs in to the server with the settings' account and runs the job on a worker thread.</summary>
        private void Run(string job, Func<string> work)
        {
            ServiceSettings settings = Singleton<ServiceSettingsEngine>.Instance.Settings;
            CommunicationService.InitCommunicationService(settings.Account.UserName, settings.Account.Password,
                settings.ServiceTimeOut, settings.webref, settings.TrackLogsFolder, settings.TrackServerResponse);
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    logging.LogInformation(job + ": " + work());
                }
                catch (Exception ex)
                {
                    logging.LogError(job + " failed", ex);
                }
            });
        }
    }
}
