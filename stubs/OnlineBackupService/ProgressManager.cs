// Part of the stand-in for the local backup service: the progress of its running job, as the
// client's details view polls it.
using System.Collections.Generic;
using DalnoVan.Entities.Progress;
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    internal class ProgressManager : RemoteObject, IProgressManager
    {
        private const int MaxReports = 1000;
        private readonly Queue<ProgressData> reports = new Queue<ProgressData>();
        private ProgressData current = new ProgressData();

        public ProgressData Progress
        {
            get
            {
                lock (reports)
                {
                    reports.Clear();
                    return new ProgressData { Folder = current.Folder, File = current.File, Progress = current.Progress };
                }
            }
        }

        public ProgressData NextProgress
        {
            get
            {
                lock (reports)
                {
                    return reports.Count > 0 ? reports.Dequeue() : null;
                }
            }
        }

        /// <summary>
        /// Forgets the progress of the last job.
        /// </summary>
        public void Reset()
        {
            lock (reports)
            {
                reports.Clear();
                current = new ProgressData();
            }
        }

        /// <summary>
        /// Queues a report; its parts that are not null become the current ones. Unread reports
        /// beyond the last thousand are dropped.
        /// </summary>
        public void Report(ProgressData report)
        {
            lock (reports)
            {
                current.Folder = report.Folder ?? current.Folder;
                current.File = report.File ?? current.File;
                current.Progress = report.Progress ?? current.Progress;
                reports.Enqueue(report);
                if (reports.Count > MaxReports)
                {
                    reports.Dequeue();
                }
            }
        }
    }
}
