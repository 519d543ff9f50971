// Part of the stand-in for the local backup service: the messages for the user that the provider's
// console sends. Here a message is a text file dropped into the Messages folder of the data folder
// (first line the message, second line an optional link); each is passed on once, then deleted.
using System;
using System.IO;
using System.Threading;
using DalnoVan.Entities;
using DalnoVan.Remoting.Client;
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    internal class MessageNotificationManager : RemoteObject, IMessageNotificationManager
    {
        private readonly string folder;
        private readonly Timer timer;

        public MessageNotificationManager(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
            timer = new Timer(state => Poll(), null, 1000, 1000);
        }

        public event ReceiveClientMessageHandler ReceiveClientMessage;

        private void Poll()
        {
            foreach (string file in Directory.GetFiles(folder, "*.txt"))
            {
                string[] lines = File.ReadAllLines(file);
                File.Delete(file);
                ReceiveClientMessageHandler handler = ReceiveClientMessage;
                if (handler != null)
                {
                    handler(new ClientMessage
                    {
                        Message = lines.Length > 0 ? lines[0] : string.Empty,
                        Link = lines.Length > 1 ? lines[1] : string.Empty
                    });
                }
            }
        }
    }
}
