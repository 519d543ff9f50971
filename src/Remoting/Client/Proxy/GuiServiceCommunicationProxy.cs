using System;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Entities;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Remoting.Client.Proxy
{
    /// <summary>
    /// Keeps the handlers here and registers an answering object with the service, which calls it;
    /// a question without a handler gets the answer "no".
    /// </summary>
    public class GuiServiceCommunicationProxy : IGuiServiceCommunication
    {
        private readonly Callbacks callbacks;

        public GuiServiceCommunicationProxy(string url)
        {
            callbacks = new Callbacks(this);
            ((IGuiServiceCommunicationHost)Activator.GetObject(typeof(IGuiServiceCommunicationHost), url)).RegisterClient(callbacks);
        }

        public Func<string, BackupRunAnswers> SchouldRunExpiredTaskHandler { get; set; }

        public Func<string, ResourceFileType, OverWriteState> SelectedOverwriteStateByUserHandler { get; set; }

        public Func<bool> ShouldTurnOffComputerHandler { get; set; }

        private class Callbacks : MarshalByRefObject, IGuiServiceCallbacks
        {
            private readonly GuiServiceCommunicationProxy owner;

            public Callbacks(GuiServiceCommunicationProxy owner)
            {
                this.owner = owner;
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }

            public BackupRunAnswers SchouldRunExpiredTask(string taskName)
            {
                Func<string, BackupRunAnswers> handler = owner.SchouldRunExpiredTaskHandler;
                return handler == null ? BackupRunAnswers.None : handler(taskName);
            }

            public OverWriteState SelectOverwriteState(string fileName, ResourceFileType resourceFileType)
            {
                Func<string, ResourceFileType, OverWriteState> handler = owner.SelectedOverwriteStateByUserHandler;
                return handler == null ? new OverWriteState(OverWriteStatus.No, false) : handler(fileName, resourceFileType);
            }

            public bool ShouldTurnOffComputer()
            {
                Func<bool> handler = owner.ShouldTurnOffComputerHandler;
                return handler != null && handler();
            }
        }
    }
}
