using System;
using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Entities;

namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// The questions the service asks the user through the client: whether to run a task whose
    /// start was missed, whether to overwrite a file, whether to turn the computer off.
    /// </summary>
    public interface IGuiServiceCommunication
    {
        Func<string, BackupRunAnswers> SchouldRunExpiredTaskHandler { get; set; }

        Func<string, ResourceFileType, OverWriteState> SelectedOverwriteStateByUserHandler { get; set; }

        Func<bool> ShouldTurnOffComputerHandler { get; set; }
    }

    /// <summary>
    /// The client's answering object, called by the service (it lives in the client process).
    /// </summary>
    public interface IGuiServiceCallbacks
    {
        BackupRunAnswers SchouldRunExpiredTask(string taskName);

        OverWriteState SelectOverwriteState(string fileName, ResourceFileType resourceFileType);

        bool ShouldTurnOffComputer();
    }

    /// <summary>
    /// The service side: takes the client's answering object.
    /// </summary>
    public interface IGuiServiceCommunicationHost
    {
        void RegisterClient(IGuiServiceCallbacks callbacks);
    }
}
