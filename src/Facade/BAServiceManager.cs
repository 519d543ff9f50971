/*
 * Controls the OnlineBackupService Windows service through a ServiceController: start, restart,
 * stop, custom commands and status text. The singleton attaches itself to BackupService's subject
 * when constructed, and Update turns backup and restore start or finish notifications into custom
 * service commands. Start, Restart, Stop and ExecuteCommandInThread call Refresh first. A null
 * controller means the service is not installed; then those operations do nothing and the status
 * strings are empty.
 */
using System;
using System.Threading;
using System.ServiceProcess;
using System.Diagnostics;

using DalnoVan.Backuper;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Interfaces;
using DalnoVan.Utils.System;
using DalnoVan.Exceptions;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Known.Objects.Framework;
using Exception = System.Exception;

//Contains DalnoVan service control manager.
//Starts, stops and other operations.
namespace DalnoVan.Facade
{
    public class BAServiceManager : IObserver, IDisposable
    {
        #region Static
        /// <summary>
        /// Built during type initialization, so the first access runs the service lookup and the
        /// observer Attach.
        /// </summary>
        private static BAServiceManager instance = new BAServiceManager();
        public static BAServiceManager Instance
        {
            get { return instance; }
        }
        #endregion

        /// <summary>
        /// Null when no installed service matches; replaced on each Refresh.
        /// </summary>
        private ServiceController baService;

        private BAServiceManager()
        {
            // Absence is logged only on the NT family; the instance still works, with every
            // service operation skipped.
            baService = FindBAService();
            if (baService == null)
            {
                if (Win32.IsWinNTFamily())
                    Logging.Instance.LogInformation(Resources.Constants.Language.ResourceStrings.GetString("SERVICE_NOT_REGISTERED"));
            }

            ((ISubject)BackupService.Instance.Subject).Attach(this);
        }

        #region IDisposable
        public void Dispose()
        {
            ((ISubject)BackupService.Instance.Subject).Detach(this);
        }
        #endregion

        /// <summary>
        /// Any failure while enumerating services is swallowed and gives null, the same as not
        /// found.
        /// </summary>
        private ServiceController FindBAService()
        {
            //Make sure that Windows 98/Me won't hunt for these controllers that don't exist
            try
            {
                foreach (ServiceController controller in ServiceController.GetServices())
                    if (controller.DisplayName == "OnlineBackupService")
                        return controller;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Reloads information about backup service.
        /// </summary>
        public void Refresh()
        {
            baService = FindBAService();
        }

        /// <summary>
        /// Start is skipped when the service is already StartPending or Running, then the method
        /// waits up to one minute; a failure shows a dialog and logs a warning. The
        /// AllowBackupProcess command is still sent afterwards when BackupService reports
        /// processing, and its errors are ignored.
        /// </summary>
        public void Start()
        {
            Refresh();

            if (this.ServiceAvailable())
            {
                try
                {
                    if (baService.Status != ServiceControllerStatus.StartPending && baService.Status != ServiceControllerStatus.Running)
                        baService.Start();
                    baService.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 1, 0));
                }
                catch (Exception ex)
                {
                    MessageDialogs.ShowErrorMessage(Resources.Constants.Language.ResourceStrings.GetString("SERVICE_START_FAILED"));
                    Logging.Instance.LogWarning(Resources.Constants.Language.ResourceStrings.GetString("SERVICE_START_FAILED"), ex);
                }

                //starting backup processing if it was stoped
                try
                {
                    if (BackupService.Instance.IsProcessing)
                    {
                        BackupCommands cmd = BackupCommands.AllowBackupProcess;
                        ExecuteCommand((int)cmd);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Each phase has its own catch, so a failed stop still leads to a start, and a failed
        /// start still leads to the AllowBackupProcess step.
        /// </summary>
        public void Restart()
        {
            Refresh();

            if (this.ServiceAvailable())
            {
                try
                {
                    //stopping service
                    baService.Stop();
                    baService.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));

                    // WaitForExit has no timeout, so this blocks until every process with that
                    // name has exited.
                    Process[] processList = System.Diagnostics.Process.GetProcessesByName("OnlineBackupService");
                    foreach (Process CurrentProcess in processList)
                    {
                        CurrentProcess.WaitForExit();
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticsService.GetDiagnosticsService().Log(
                        DiagnosticLevel.Medium,
                        String.Format("{0} \n {1}", Resources.Constants.Language.ResourceStrings.GetString("SERVICE_START_FAILED"), ex));
                }

                try
                {
                    this.LocalStart();

                    {//waiting for service
                        // Gives the service 2 seconds to come up, then retries registration of the
                        // remote client objects every 2 seconds until it succeeds or 60 seconds
                        // have passed, after which the last error is thrown.
                        Thread.Sleep(2000);
                        bool isavailable = false;
                        // The deadline starts after the 2-second sleep, so registration is retried
                        // for about 62 seconds after the start.
                        DateTime deadline = DateTime.Now + TimeSpan.FromSeconds(60);
                        while (!isavailable)
                        {
                            try
                            {

                                Singleton<FactoryManager>.Instance.CFManager.RegistrateRemoteClientObjectsOnServer();
                                isavailable = true;
                            }
                            catch
                            {
                                if (DateTime.Now > deadline)
                                    throw;
                                Thread.Sleep(2000);
                            }

                        }
                    }
                    // Runs only after registration succeeded; a timeout throws past these calls to
                    // the catch below.
                    Singleton<AccountEngine>.Instance.RefreshAccount();
                    Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AppStatusManager.Refresh();
                }
                catch (Exception ex)
                {
                    DiagnosticsService.GetDiagnosticsService().Log(
                        DiagnosticLevel.Medium,
                        String.Format("{0} \n {1}", Resources.Constants.Language.ResourceStrings.GetString("SERVICE_START_FAILED"), ex));
                }

                //starting backup processing if it was stoped
                try
                {
                    if (BackupService.Instance.IsProcessing)
                    {
                        BackupCommands cmd = BackupCommands.AllowBackupProcess;
                        ExecuteCommand((int)cmd);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Instance.LogError("DenyBackupProcessCommand failed", ex);
                }
            }
        }

        /// <summary>
        /// Calls Start unconditionally and waits only 10 seconds; a missing service or one that is
        /// not stopped throws, and Restart's catch logs it.
        /// </summary>
        private void LocalStart()
        {
            Refresh();
            baService.Start();
            baService.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
        }

        /// <summary>
        /// A failure to stop within 10 seconds is logged as a warning and not shown to the user.
        /// </summary>
        public void Stop()
        {
            Refresh();

            if (this.ServiceAvailable())
            {
                try
                {
                    baService.Stop();
                    baService.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));
                }
                catch (Exception ex)
                {
                    Logging.Instance.LogWarning(Resources.Constants.Language.ResourceStrings.GetString("SERVICE_STOP_FAILED"), ex);
                }
            }
        }

        //execute command on baservice.
        public void ExecuteCommandInThread(int command)
        {
            try
            {
                this.Refresh();

                if (this.ServiceAvailable())
                {
                    if (baService.Status == ServiceControllerStatus.Running)
                    {
                        ServiceControllerPermission serviceControllerPermission =
                            new ServiceControllerPermission(ServiceControllerPermissionAccess.Control, System.Environment.MachineName, "OnlineBackupService");

                        baService.ExecuteCommand(command);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Instance.LogError("Windows service failed to execute command " + command, ex);
            }
        }

        /// <summary>
        /// ExecuteCommandInThread is named here by a string, so renaming that method means updating
        /// this call.
        /// </summary>
        public void ExecuteCommand(int command)
        {
            DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                   DiagnosticLevel.Low, new object[] { command }, string.Empty);

            ThreadCaller.CallThreadedMethod(this, "ExecuteCommandInThread", command);
        }

        /// <summary>
        /// Reads the controller found by the last Refresh without refreshing it; returns the enum
        /// name, e.g. "StartPending".
        /// </summary>
        public string ServiceStatus()
        {
            if (!this.ServiceAvailable()) return string.Empty;
            return baService.Status.ToString();
        }

        /// <summary>
        /// Only Stopped and Running get localized text; other states return the enum name, such as
        /// "Paused".
        /// </summary>
        public string ServiceStatusText()
        {
            if (!this.ServiceAvailable()) return string.Empty;
            switch (baService.Status)
            {
                case ServiceControllerStatus.Stopped:
                    return Resources.Constants.Language.ResourceStrings.GetString("SERVICE_STOPPED");
                case ServiceControllerStatus.Running:
                    return Resources.Constants.Language.ResourceStrings.GetString("SERVICE_RUNNING");
            }
            return baService.Status.ToString();
        }

        /// <summary>
        /// Returns false when the service is not installed, as ServiceStopped does.
        /// </summary>
        public bool ServiceStarted()
        {
            return this.ServiceAvailable() && baService.Status == ServiceControllerStatus.Running;
        }

        public bool ServiceStopped()
        {
            return this.ServiceAvailable() && baService.Status == ServiceControllerStatus.Stopped;
        }

        public bool ServiceAvailable()
        {
            return baService != null;
        }

        /// <summary>
        /// Other modes are only logged; restore notifications send the same commands as backup
        /// ones.
        /// </summary>
        public void Update(ISubject subject, string mode, object data)
        {
            DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                DiagnosticLevel.Low, new object[] { this.GetType().ToString(), mode }, ""
                );
            switch (mode)
            {
                case "backup-started":
                case "restore-started":
                    this.ExecuteCommand((int)BackupCommands.AllowBackupProcess);
                    break;
                case "backup-finished":
                case "restore-finished":
                    this.ExecuteCommand((int)BackupCommands.BackupCompleted);
                    break;
            }
        }
    }
}
