using System;

namespace DalnoVan.Entities
{
    /// <summary>
    /// A message for the user from the provider's console, with an optional link ("" for none).
    /// </summary>
    [Serializable]
    public class ClientMessage
    {
        public string Message { get; set; } = string.Empty;

        public string Link { get; set; } = string.Empty;
    }
}
