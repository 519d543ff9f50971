namespace DalnoVan.Remoting.Client.Interfaces
{
    /// <summary>
    /// Mail from the client to the backup provider, sent by the backup service.
    /// </summary>
    public interface IEMailService
    {
        /// <summary>
        /// Sends a text of the given kind, such as "logs" or "error".
        /// </summary>
        void SendEMail(string kind, string text);
    }
}
