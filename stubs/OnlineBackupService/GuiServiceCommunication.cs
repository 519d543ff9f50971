// Part of the stand-in for the local backup service: the questions it asks the client's user
// interface, answered by the handlers the client keeps in its GuiServiceCommunicationProxy.
using System;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Entities;

namespace OnlineBackupService
{
    internal class GuiServiceCommunication : RemoteObject
    {
        /// <summary>
        /// Whether the user checked "shut down when done"; false without a client.
        /// </summary>
        public bool IsShutdownChecked()
        {
            return (bool)Ask("IsShutdownCheckedHandler", TimeSpan.FromSeconds(10), false);
        }

        /// <summary>
        /// Whether to run the task whose start was missed; None when the user gave no answer, null
        /// when no client could ask the user (none listens, or it has no handler yet).
        /// </summary>
        public BackupRunAnswers? SchouldRunExpiredTask(string taskName)
        {
            return (BackupRunAnswers?)Ask("SchouldRunExpiredTaskHandler", TimeSpan.FromMinutes(10), null, taskName);
        }

        /// <summary>
        /// Whether the file may be overwritten; "no" without a client or an answer.
        /// </summary>
        public OverWriteState SelectOverwriteState(string fileName, ResourceFileType resourceFileType)
        {
            return (OverWriteState)Ask("SelectedOverwriteStateByUserHandler", TimeSpan.FromMinutes(10),
                new OverWriteState(OverWriteStatus.No, false), fileName, resourceFileType);
        }

        /// <summary>
        /// Whether the user confirmed turning the computer off; false without a client or an answer.
        /// </summary>
        public bool ShouldTurnOffComputer()
        {
            return (bool)Ask("ShouldTurnOffComputerHandler", TimeSpan.FromMinutes(2), false);
        }
    }
}
