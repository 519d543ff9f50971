using DalnoVan.Interfaces;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;

namespace DalnoVan.Reporter
{
    /// <summary>
    /// Tells the client's observers of each report the service adds ("report-item-added", the
    /// report as data).
    /// </summary>
    public class ReporterService
    {
        private static readonly ReporterService instance = new ReporterService();
        private readonly Subject subject = new Subject("ReporterService");
        private readonly object sync = new object();
        private bool loaded;

        private ReporterService()
        {
        }

        public static ReporterService Instance
        {
            get { return instance; }
        }

        public Subject Subject
        {
            get { return subject; }
        }

        /// <summary>
        /// Subscribes to the service's reports, once ("reporter-service-reload", sent after each new
        /// report); the first time, the observers hear of the report that came before.
        /// </summary>
        public void Load()
        {
            lock (sync)
            {
                if (loaded)
                {
                    return;
                }
                Singleton<FactoryManager>.Instance.RemoteObjectsFactory.Reporting.ReportItemAdded += OnReportItemAdded;
                loaded = true;
            }
            subject.Notify("report-item-added", null);
        }

        private void OnReportItemAdded(ReportEvent report)
        {
            subject.Notify("report-item-added", report);
        }
    }
}
