/*
 * Relays messages as both observer and subject: each Update adjusts the Processing flag, then
 * forwards the same mode and data to observers attached through Attach.
 */
using DalnoVan.Interfaces;

namespace DalnoVan.Backuper
{
    /// <summary>
    /// Passes the backup service's status messages on to the client's observers and tracks whether
    /// a backup or restore is running ("backup-started" to "backup-finished", same for restore).
    /// </summary>
    public class BackupService : IObserver, ISubject
    {
        /// <summary>
        /// The single shared instance; the private constructor leaves this field as the only one.
        /// </summary>
        private static readonly BackupService instance = new BackupService();
        private readonly Subject subject = new Subject("BackupService");

        private BackupService()
        {
        }

        public static BackupService Instance
        {
            get { return instance; }
        }

        public Subject Subject
        {
            get { return subject; }
        }

        public bool Processing { get; private set; }

        /// <summary>
        /// Reads Processing, which only Update changes.
        /// </summary>
        public bool IsProcessing
        {
            get { return Processing; }
        }

        public void Attach(IObserver observer)
        {
            subject.Attach(observer);
        }

        public void Detach(IObserver observer)
        {
            subject.Detach(observer);
        }

        /// <summary>
        /// Processing is set before Notify, so observers reading IsProcessing while handling
        /// "backup-finished" already see false.
        /// </summary>
        public void Update(ISubject source, string mode, object data)
        {
            switch (mode)
            {
                case "backup-started":
                case "restore-started":
                    Processing = true;
                    break;
                case "backup-finished":
                case "restore-finished":
                    Processing = false;
                    break;
            }
            // Every mode is forwarded, including ones the switch ignores.
            subject.Notify(mode, data);
        }
    }
}
