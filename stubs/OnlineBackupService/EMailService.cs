// Part of the stand-in for the local backup service: mail to the backup provider. No mail server is
// reachable here, so each mail is left in the Outbox folder of the data folder, one file each; the
// key and password reminders the backup server would mail are left there as requests.
using System;
using System.IO;
using DalnoVan.Remoting.Client.Interfaces;
using Action = DalnoVan.Known.Objects.Framework.Action;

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

        public void SendKeyByEmail(string userName, string serviceUrl)
        {
            SendEMail("key-reminder", "Send the encryption key reminder of account " + userName + " on " + serviceUrl + " to its owner.");
            Raise(KeyByEMailSent, KeyByEMailSentHandler);
        }

        public void SendPasswordByEmail(string userName, string serviceUrl)
        {
            SendEMail("password-reminder", "Send the password of account " + userName + " on " + serviceUrl + " to its owner.");
            Raise(PasswordByEMailSent, PasswordByEMailSentHandler);
        }

        public Action KeyByEMailSentHandler { get; set; }

        public Action PasswordByEMailSentHandler { get; set; }

        public event Action KeyByEMailSent;

        public event Action PasswordByEMailSent;

        private static void Raise(Action sent, Action handler)
        {
            if (sent != null)
            {
                sent();
            }
            if (handler != null)
            {
                handler();
            }
        }
    }
}
