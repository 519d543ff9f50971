using System;
using System.ServiceProcess;
using System.Threading;

namespace DalnoVan.Common
{
    public static class ServiceHelper
    {
        /// <summary>
        /// Checks up to count times, interval milliseconds apart, whether the backup service runs
        /// (answers); true as soon as it does.
        /// </summary>
        public static bool WaitServiceForStart(int count, int interval)
        {
            ServiceController controller = Array.Find(ServiceController.GetServices(), c => c.DisplayName == "OnlineBackupService");
            for (int i = 0; controller != null && i < count; i++)
            {
                controller.Refresh();
                if (controller.Status == ServiceControllerStatus.Running)
                {
                    return true;
                }
                Thread.Sleep(interval);
            }
            return false;
        }
    }
}
