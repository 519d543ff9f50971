using System;

namespace MAPIPlugin.Helpers
{
    /// <summary>
    /// A MAPI call failed (no MAPI subsystem, no profile, no store, ...).
    /// BAMessage is the product's own explanation, empty when there is none.
    /// </summary>
    public class BAMAPIException : Exception
    {
        public BAMAPIException(string message, string baMessage)
            : base(message)
        {
            BAMessage = baMessage ?? string.Empty;
        }

        public string BAMessage { get; private set; }
    }
}
