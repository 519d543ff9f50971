using DalnoVan.Known.Objects.Framework;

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

        /// <summary>
        /// Asks the backup server at serviceUrl to mail the account's key reminder to its owner;
        /// KeyByEMailSent follows once it is sent.
        /// </summary>
        void SendKeyByEmail(string userName, string serviceUrl);

        /// <summary>
        /// As SendKeyByEmail, for the account's password; PasswordByEMailSent follows.
        /// </summary>
        void SendPasswordByEmail(string userName, string serviceUrl);

        /// <summary>The one handler run, after the event, when the key reminder was sent.</summary>
        Action KeyByEMailSentHandler { get; set; }

        /// <summary>The one handler run, after the event, when the password was sent.</summary>
        Action PasswordByEMailSentHandler { get; set; }

        event Action KeyByEMailSent;

        event Action PasswordByEMailSent;
    }
}
