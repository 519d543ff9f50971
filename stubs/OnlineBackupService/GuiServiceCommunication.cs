// Part of the stand-in for the local backup service: the questions it asks the user through the
// client that registered its answering object. Without a client the answer is "no".
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Entities;
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    internal class GuiServiceCommunication : RemoteObject, IGuiServiceCommunicationHost
    {
        private volatile IGuiServiceCallbacks client;

        public void RegisterClient(IGuiServiceCallbacks callbacks)
        {
            client = callbacks;
        }

        public BackupRunAnswers SchouldRunExpiredTask(string taskName)
        {
            IGuiServiceCallbacks current = client;
            return current == null ? BackupRunAnswers.None : current.SchouldRunExpiredTask(taskName);
        }

        public OverWriteState SelectOverwriteState(string fileName, ResourceFileType resourceFileType)
        {
            IGuiServiceCallbacks current = client;
            return current == null ? new OverWriteState(OverWriteStatus.No, false) : current.SelectOverwriteState(fileName, resourceFileType);
        }

        public bool ShouldTurnOffComputer()
        {
            IGuiServiceCallbacks current = client;
            return current != null && current.ShouldTurnOffComputer();
        }
    }
}
