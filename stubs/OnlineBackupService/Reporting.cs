// Part of the stand-in for the local backup service: the reports of its backup and restore runs,
// kept in Reports.xml.
using System.IO;
using System.Xml.Serialization;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Reporter;

namespace OnlineBackupService
{
    internal class Reporting : RemoteObject, IReporting
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ReportEvents), new XmlRootAttribute("Reports"));
        private readonly string path;
        private readonly ReportEvents reports;

        public Reporting(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    reports = (ReportEvents)serializer.Deserialize(stream);
                }
            }
            else
            {
                reports = new ReportEvents();
            }
        }

        public event ReportItemAddedHandler ReportItemAdded;

        public ReportEvents GetItems()
        {
            lock (reports)
            {
                ReportEvents copy = new ReportEvents();
                copy.AddRange(reports);
                return copy;
            }
        }

        /// <summary>
        /// Keeps the report of a finished backup or restore run and tells the clients.
        /// </summary>
        public void Add(ReportEvent report)
        {
            lock (reports)
            {
                reports.Add(report);
                using (FileStream stream = File.Create(path))
                {
                    serializer.Serialize(stream, reports);
                }
            }
            ReportItemAddedHandler handler = ReportItemAdded;
            if (handler != null)
            {
                handler(report);
            }
        }
    }
}
