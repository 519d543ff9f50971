// Part of the stand-in for the local backup service: mail to the backup provider. No mail server is
// reachable here, so each mail is left in the Outbox folder of the data folder, one file each.
using System;
using System.IO;
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    internal class EMailService : RemoteObject, IEMailService
    {
        private readonly string outbox;

        public EMailService(string outbox)
        {
            this.outbox = outbox;
        }

        public void SendEMail(string kind, string text)
        {
            Directory.CreateDirectory(outbox);
            File.WriteAllText(Path.Combine(outbox, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + kind + ".txt"), text);
        }
    }
}
