/*
 * Connects the client to the backup Windows service and fans out its status notifications. The
 * first Attach creates a hidden form whose window handle is used for BeginInvoke, fetches the
 * remote ClientCommunication object and sponsors its lease. It also links this instance with
 * BackupService.Instance in both directions and starts a background thread running
 * ServicePollManager. That thread calls GetStatus about every 100 ms and posts each returned mode
 * and data pair to every observer's Update on the form's thread. Dispose raises the stop flag and
 * unlinks from BackupService; StartService and FindService locate the OnlineBackupService service
 * and start it.
 */
using System;
using System.Collections;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Windows.Forms;

using System.ServiceProcess;
using System.Net.Sockets;

using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Interfaces;
using DalnoVan.Exceptions;
using SeviceNotFoundException = DalnoVan.Exceptions.SeviceNotFoundException;
using DalnoVan.Utils.System;
using DalnoVan.Remoting.Client.Exceptions;
using DalnoVan.Common;
using DalnoVan.Backuper;
using DalnoVan.Remoting.Client.Factory;

using IClientCommunication = DalnoVan.Common.IClientCommunication;
using Thread = System.Threading.Thread;

namespace DalnoVan.Facade
{
    public class BAServiceClient : IDisposable, IObserver, ISubject
    {
        /// <summary>
        /// Matches the IObserver.Update signature so that observer callbacks can be queued with
        /// Control.BeginInvoke.
        /// </summary>
        private delegate void UpdateDelegate(ISubject subject, string mode, object data);

        #region Static
        private static readonly BAServiceClient instance = new BAServiceClient();
        /// <summary>
        /// Returns BackupService.Instance once the first Attach has run; before that it is null.
        /// </summary>
        public static ISubject Subject
        {
            get { return BAServiceClient.instance.observer; }
        }
        public static BAServiceClient Instance
        {
            get { return BAServiceClient.instance; }
        }
        #endregion

        /// <summary>
        /// Guards the one-time setup in Attach; the nested Attach of BackupService finds it already
        /// true and only adds to the list.
        /// </summary>
        private bool registered;

        private ISubject subject;
        private ISubject observer;
        //observers of BAService.
        private ArrayList observers = ArrayList.Synchronized(new ArrayList());
        /// <summary>
        /// Held as boxed bools and read through casts; Dispose sets stopServiceThread to true, and
        /// the poll loop ends after its current pass and sleep.
        /// </summary>
        private volatile object stopServiceThread = false;
        private volatile object stopServiceThreadForRestart = false;
        private volatile object serviceThreadStopped = false;
        /// <summary>
        /// Null until the first Attach; _BackupTask does nothing while it is null.
        /// </summary>
        private IClientCommunication service;
        /// <summary>
        /// Created by the first Attach on the calling thread; observer callbacks run through that
        /// thread's message loop.
        /// </summary>
        private Form invokeForm;

        private BAServiceClient()
        {
        }

        /// <summary>
        /// count rises by one each pass and is handed to GetStatus. A failure of either remote call
        /// is only logged at Low level, so the loop keeps polling through outages. The ServiceState
        /// read is a probe whose value is discarded.
        /// </summary>
        private void ServicePollManager(IClientCommunication service)
        {
            int count = 0;
            do
            {
                count++;
                string[] modes = null;
                ArrayList list = null;
                lock (stopServiceThreadForRestart)
                {
                    lock (stopServiceThread)
                    {
                        if (!(bool)stopServiceThread && !(bool)stopServiceThreadForRestart)
                        {

                            try
                            {
                                service.GetStatus(ref modes, ref list, count);
                            }
                            catch (Exception ex)
                            {
                                DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                                    DiagnosticLevel.Low, new object[] { }, "GetStatus " + count, ex.Message, ex.StackTrace);
                            }

                            try
                            {
                                var xxx = service.ServiceState;
                            }
                            catch (Exception ex)
                            {
                                DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                                    DiagnosticLevel.Low, new object[] {}, "ServiceBusy", ex.Message, ex.StackTrace);
                            }
                        }
                    }
                }
                // Both arrays are filled only by a GetStatus call that succeeded in this pass.
                // Modes and data are paired by index and cut to the shorter array: 3 modes with 2
                // data items give 2 notifications.
                if (modes != null && list != null)
                {
                    int port;
                    int counter = modes.Length;
                    if (counter > list.Count)
                        counter = list.Count;

                    for (port = 0; port < counter; port++)
                    {
                        this.SendNotifications(modes[port], list[port]);
                    }
                }
                //here we sleep 100 millisec, because backup service have to get yours notifications.
                //else then we send next GetStatus, notifications will be lost
                Thread.Sleep(100);
            } while (!(bool)stopServiceThread && !(bool)stopServiceThreadForRestart);
        }

        private void _BackupTask(string task)
        {
            if (service != null)
            {
                service.BackupTask(task);
            }
        }

        /// <summary>
        /// Waits for the observer lock in 2-second tries with 50 ms pauses and no upper limit. Each
        /// Update is queued with BeginInvoke and not awaited, so a slow observer does not stall the
        /// poll thread. The subject passed is this instance, and failures are logged with the mode
        /// and the data's type.
        /// </summary>
        private void SendNotifications(string mode, object info)
        {
            DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                DiagnosticLevel.Medium, new object[] { mode, info }, ""
                );
            try
            {
                bool lockTaken = false;

                while (!lockTaken)
                {
                    if (!Monitor.TryEnter(observers, TimeSpan.FromSeconds(2)))
                    {
                        Thread.Sleep(50);
                    }
                    else
                    {
                        lockTaken = true;
                    }
                }

                try
                {
                    foreach (IObserver observer in observers)
                    {
                        invokeForm.BeginInvoke(new UpdateDelegate(observer.Update), new object[] { subject, mode, info });
                    }
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(observers);
                }
            }
            catch (Exception ex)
            {
                Logging.Instance.
                    LogError("Error sending notifications from windows service." +
                    "\r\nMode: " + mode +
                    "\r\nData type: " + info.GetType().ToString(), ex
                    );
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Before Attach, observer is null, so only the stop flag is set. After Attach,
        /// BackupService and this instance drop each other, and errors while unlinking are ignored.
        /// </summary>
        public void Dispose()
        {
            stopServiceThread = true;
            if (observer is IObserver)
            {
                try
                {
                    subject.Detach((IObserver)observer);
                    observer.Detach(this);
                }
                catch
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// FindService throws SeviceNotFoundException when the service is absent. A start failure
        /// is only logged, and the 60-second wait still runs with any timeout swallowed; after
        /// Refresh, Running returns. Any other exception is kept and becomes the inner exception of
        /// ServiceStartException. Example: a Paused service skips the loop and gets
        /// ServiceStartException with a null inner exception, while a service already Running skips
        /// the loop and returns.
        /// </summary>
        public void StartService()
        {
            ServiceController controller = FindService();
            Exception ex = null;
            if (controller != null)
            {
                // With one retry, the loop body runs at most once, and only while the service is
                // Stopped or StartPending.
                int iMaxRetries = 1;

                for (
                    int i = 0;
                    (controller.Status == ServiceControllerStatus.Stopped || controller.Status == ServiceControllerStatus.StartPending) && (i < iMaxRetries);
                    ++i
                    )
                {
                    try
                    {
                        if (controller.Status == ServiceControllerStatus.Stopped)
                        {
                            try
                            {
                                controller.Start();
                            }
                            catch (Exception startexception)
                            {
                                DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                                    DiagnosticLevel.Medium,
                                    new object[] { },
                                    "Thread name: " + Thread.CurrentThread.Name,
                                    startexception.ToString(),
                                    startexception.StackTrace
                                    );
                            }
                        }
                        try
                        {
                            controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                        }
                        catch (System.ServiceProcess.TimeoutException) { }
                        controller.Refresh();
                        if (controller.Status == ServiceControllerStatus.Running)
                            return;
                    }
                    catch (Exception e)
                    {
                        ex = e;
                    }
                }
            }

            // Reached when the loop did not return, including when the service was neither Stopped
            // nor StartPending to begin with.
            controller.Refresh();
            if (controller.Status != ServiceControllerStatus.Running)
                throw new ServiceStartException(ex);
        }

        /// <summary>
        /// Returns the first service whose display name is exactly "OnlineBackupService".
        /// </summary>
        private ServiceController FindService()
        {
            foreach (ServiceController controller in ServiceController.GetServices())
                if (controller.DisplayName == "OnlineBackupService")
                    return controller;
            throw new SeviceNotFoundException();
        }

        #region IObserver Members
        /// <summary>
        /// Logs the notification only; both listed modes fall through with no action.
        /// </summary>
        public void Update(ISubject subject, string mode, object data)
        {
            DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                    DiagnosticLevel.Low, new object[] { this.GetType().ToString(), mode }, ""
                    );
            switch (mode)
            {
                case "backup-started":
                    break;
                case "backup-finished":
                    break;
            }
        }
        #endregion

        #region ISubject Members
        public static void DetachServer()
        {
            instance.Dispose();
        }
        /// <summary>
        /// SocketException shows a localized error, and other exceptions reach the caller; before
        /// the first Attach the call does nothing.
        /// </summary>
        public static void BackupTask(string task)
        {
            DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                DiagnosticLevel.Source, new object[] { task }, "");
            try
            {
                instance._BackupTask(task);

            }
            catch (SocketException)
            {
                MessageDialogs.ShowErrorMessage(Resources.Constants.Language.ResourceStrings.GetString("CANT_START_SERVICE"));
            }
        }

        /// <summary>
        /// Reading Handle forces the hidden window to be created, which BeginInvoke needs. A
        /// non-null lifetime service means the remote object has a lease, and the sponsor keeps
        /// that lease renewed. The poll thread is a background thread, so it does not keep the
        /// process alive.
        /// </summary>
        public void Attach(IObserver observer)
        {
            if (invokeForm == null)
            {
                invokeForm = new Form();
                invokeForm.CreateControl();
                var handle = invokeForm.Handle;
            }
            if (!registered)
            {
                registered = true;
                service = FactoryManager.Instance.RemoteObjectsFactory.ClientCommunication;
                if (RemotingServices.GetLifetimeService((MarshalByRefObject)service) != null)
                {
                    BAClientSponsor.Register((MarshalByRefObject)service);
                }
                subject = this;
                this.observer = BackupService.Instance;
                // Calls Attach again; registered is already true, so this only adds
                // BackupService.Instance to observers.
                Attach((IObserver)this.observer);
                this.observer.Attach(this);
                Thread pollThread = new Thread(delegate() { ServicePollManager(service); });
                pollThread.IsBackground = true;
                pollThread.Name = "ServicePollManager";
                pollThread.Start();
            }
            // Uses the same unbounded 2-second retry as SendNotifications; an observer attached
            // twice is listed twice and gets each notification twice.
            bool lockTaken = false;

            while (!lockTaken)
            {
                if (!Monitor.TryEnter(observers, TimeSpan.FromSeconds(2)))
                {
                    Thread.Sleep(50);
                }
                else
                {
                    lockTaken = true;
                }
            }

            try
            {
                observers.Add(observer);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(observers);
            }
        }

        /// <summary>
        /// Removing an observer that is not in the list changes nothing; the lock is taken the same
        /// way as in Attach.
        /// </summary>
        public void Detach(IObserver observer)
        {
            DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                    DiagnosticLevel.Medium, new object[] { "Subject: " + this.GetType().ToString(), "Observer: " + observer.GetType() }, "Thread name: " + Thread.CurrentThread.Name
                    );

            bool lockTaken = false;

            while (!lockTaken)
            {
                if (!Monitor.TryEnter(observers, TimeSpan.FromSeconds(2)))
                {
                    Thread.Sleep(50);
                }
                else
                {
                    lockTaken = true;
                }
            }

            try
            {
                observers.Remove(observer);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(observers);
            }
        }
        #endregion

        /// <summary>
        /// Lease sponsor: it renews with the full initial lease time while BAApplication.Exited is
        /// unset, checked without blocking, and after exit returns only the current lease time.
        /// </summary>
        private class BAClientSponsor : MarshalByRefObject, ISponsor
        {
            /// <summary>
            /// One shared sponsor instance serves every registered object.
            /// </summary>
            static ISponsor sponsor = new BAClientSponsor();

            #region ISponsor Members
            TimeSpan ISponsor.Renewal(ILease lease)
            {
                TimeSpan result = lease.CurrentLeaseTime;
                if (!BAApplication.Exited.WaitOne(0, true))
                {
                    result = lease.InitialLeaseTime;
                }
                return result;
            }
            #endregion

            /// <summary>
            /// The caller must pass an object whose lifetime service is non-null; Attach checks
            /// this first.
            /// </summary>
            internal static void Register(MarshalByRefObject obj)
            {
                ILease lease = (ILease)RemotingServices.GetLifetimeService(obj);
                lease.Register(sponsor);
            }
        }
    }
}
