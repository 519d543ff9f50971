// Stand-in for System.ServiceProcess.ServiceBase (Windows service control manager, which Mono lacks
// on Linux): runs a service in its own process and takes the control requests that ServiceController
// sends over the .NET Remoting channel the service registers in OnStart.
using System.Runtime.Remoting;
using System.Threading;

namespace System.ServiceProcess
{
    /// <summary>
    /// Base of a service process.
    /// </summary>
    public class ServiceBase
    {
        internal const string ControlUri = "ServiceControl";

        private readonly ManualResetEvent stopRequested = new ManualResetEvent(false);

        public string ServiceName { get; set; }

        protected virtual void OnStart(string[] args)
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnCustomCommand(int command)
        {
        }

        /// <summary>
        /// Starts the service, answers control requests until it is asked to stop, then stops it
        /// and ends the process, as the service control manager does (connections that clients
        /// still hold open would otherwise keep it running).
        /// </summary>
        public static void Run(ServiceBase service)
        {
            string[] arguments = Environment.GetCommandLineArgs();
            string[] serviceArguments = new string[arguments.Length - 1];
            Array.Copy(arguments, 1, serviceArguments, 0, serviceArguments.Length);
            service.OnStart(serviceArguments);
            RemotingServices.Marshal(new ServiceControl(service), ControlUri);
            service.stopRequested.WaitOne();
            service.OnStop();
            // Mono's Environment.Exit can wait for ever on a thread held by a remoting call; the
            // process ends all the same, as the service control manager would end it.
            new Thread(delegate()
            {
                Thread.Sleep(5000);
                Diagnostics.Process.GetCurrentProcess().Kill();
            }) { IsBackground = true }.Start();
            Environment.Exit(0);
        }

        /// <summary>
        /// The remote end of ServiceController's requests.
        /// </summary>
        internal class ServiceControl : MarshalByRefObject
        {
            private readonly ServiceBase service;

            public ServiceControl(ServiceBase service)
            {
                this.service = service;
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }

            public string Ping()
            {
                return service.ServiceName;
            }

            public void Stop()
            {
                service.stopRequested.Set();
            }

            public void ExecuteCommand(int command)
            {
                service.OnCustomCommand(command);
            }
        }
    }
}
