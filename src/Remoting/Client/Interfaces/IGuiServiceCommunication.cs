namespace DalnoVan.Remoting.Client.Interfaces
{
    public delegate bool IsShutdownCheckedHandler();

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
    }
}
