using System;
using System.Diagnostics;
using System.Reflection;
using DalnoVan.Facade;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;

namespace DalnoVan.Common
{
    /// <summary>
    /// Keeps the client connected to the backup service.
    /// </summary>
    public class ApplicationManager
    {
        private ApplicationManager()
        {
        }

        /// <summary>
        /// Starts the service when it stopped, waits for it, and registers the client's event sinks
        /// with it again.
        /// </summary>
        public void ReconnecToService()
        {
            BAServiceManager.Instance.Start();
            ServiceHelper.WaitServiceForStart(60, 1000);
            Singleton<FactoryManager>.Instance.CFManager.RegistrateRemoteClientObjectsOnServer();
        }

        /// <summary>
        /// Starts the client again as a new process (with mono when running under Mono).
        /// </summary>
        public void RelaunchClient()
        {
            string path = Assembly.GetEntryAssembly().Location;
            if (Type.GetType("Mono.Runtime") != null)
            {
                Process.Start(new ProcessStartInfo("mono", "\"" + path + "\"") { UseShellExecute = false });
            }
            else
            {
                Process.Start(path);
            }
        }
    }
}
