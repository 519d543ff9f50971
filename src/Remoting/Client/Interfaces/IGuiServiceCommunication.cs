using DalnoVan.Backuper;
using DalnoVan.Common;
using DalnoVan.Entities;

namespace DalnoVan.Remoting.Client.Interfaces
{
    public delegate bool IsShutdownCheckedHandler();

    public delegate BackupRunAnswers SchouldRunExpiredTaskHandler(string taskName);

    public delegate OverWriteState SelectedOverwriteStateByUserHandler(string fileName, ResourceFileType resourceFileType);

    public delegate bool ShouldTurnOffComputerHandler();

    /// <summary>
    /// Questions the service asks the client's user interface; each is answered by the handler
    /// the client sets, in the client's process.
    /// </summary>
    public interface IGuiServiceCommunication
    {
        /// <summary>
        /// Tells whether the user asked to shut the computer down when the running job ends.
        /// </summary>
        IsShutdownCheckedHandler IsShutdownCheckedHandler { get; set; }

        /// <summary>
        /// Asks whether to run a task whose scheduled start was missed.
        /// </summary>
        SchouldRunExpiredTaskHandler SchouldRunExpiredTaskHandler { get; set; }

        /// <summary>
        /// Asks whether a restored file may overwrite the one in place.
        /// </summary>
        SelectedOverwriteStateByUserHandler SelectedOverwriteStateByUserHandler { get; set; }

        /// <summary>
        /// Asks the user to confirm turning the computer off now.
        /// </summary>
        ShouldTurnOffComputerHandler ShouldTurnOffComputerHandler { get; set; }
    }
}
