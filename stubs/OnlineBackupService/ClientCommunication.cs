// Part of the stand-in for the local backup service: what the client's BAServiceClient polls.
using System.Collections;
using DalnoVan.Common;

namespace OnlineBackupService
{
    internal class ClientCommunication : RemoteObject, IClientCommunication
    {
        private readonly StatusMessages messages;
        private readonly Backuper backuper;

        public ClientCommunication(StatusMessages messages, Backuper backuper)
        {
            this.messages = messages;
            this.backuper = backuper;
        }

        public void GetStatus(ref string[] modes, ref ArrayList list, int count)
        {
            messages.Take(out modes, out list);
        }

        public string ServiceState
        {
            get { return backuper.IsRunning ? "backup" : "idle"; }
        }

        public void BackupTask(string task)
        {
            backuper.StartBackup(task);
        }
    }
}
