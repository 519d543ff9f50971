using System;

namespace MAPIPlugin.Helpers
{
    /// <summary>
    /// The MAPI setup is wrong for backup (account, profile or server settings).
    /// BAMessage is the product's own explanation, empty when there is none.
    /// </summary>
    public class BAMAPIConfigurationException : Exception
    {
        public BAMAPIConfigurationException(string message, string baMessage)
            : base(message)
        {
            BAMessage = baMessage ?? string.Empty;
        }

        public string BAMessage { get; private set; }
    }
}
